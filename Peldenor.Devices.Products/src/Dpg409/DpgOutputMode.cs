namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines the output modes on the DPG409.
    /// </summary>
    public enum DpgOutputMode
    {
        /// <summary>
        /// Current is the output mode.
        /// </summary>
        Current = 0,
        /// <summary>
        /// Five volts is the output mode.
        /// </summary>
        FiveVolts = 1,
        /// <summary>
        /// Ten volts is the output mode.
        /// </summary>
        TenVolts = 2
    }
}
