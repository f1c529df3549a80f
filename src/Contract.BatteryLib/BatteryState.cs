namespace Contract.BatteryLib
{
    /// <summary>
    /// Whether a battery is being charged.
    /// </summary>
    public enum BatteryState
    {
        Unknown,
        Charging,
        Discharging
    }
}
