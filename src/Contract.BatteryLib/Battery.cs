namespace Contract.BatteryLib
{
    /// <summary>
    /// A reading of a device's battery.
    /// </summary>
    public class Battery
    {
        /// <summary>
        /// The level, from 0 to 100.
        /// </summary>
        public uint BatteryPercentage { get; set; }

        public BatteryState BatteryState { get; set; }
    }
}
