namespace Contract.Common
{
    /// <summary>
    /// A device that the application can select.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// The handle by which the services know the device.
        /// </summary>
        public uint Handle { get; set; }
    }
}
