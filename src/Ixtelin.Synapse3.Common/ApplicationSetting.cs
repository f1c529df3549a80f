namespace Ixtelin.Synapse3.Common
{
    /// <summary>
    /// The application's settings, one instance shared by all.
    /// </summary>
    public class ApplicationSetting
    {
        private static readonly ApplicationSetting instance = new ApplicationSetting();

        /// <summary>
        /// The device that the host has selected.
        /// </summary>
        public object CurrentDevice { get; set; }

        public static ApplicationSetting GetApplicationSettingInstance()
        {
            return instance;
        }
    }
}
