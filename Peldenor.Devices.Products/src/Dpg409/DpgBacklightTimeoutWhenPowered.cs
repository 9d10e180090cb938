namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines how the backlight will behave when the <see cref="T:DPG409"/> is powered.
    /// </summary>
    /// <remarks>This setting controls how the backlight behaves when the
    /// instrument is operating on AC power or an external source.</remarks>
    public enum DpgBacklightTimeoutWhenPowered
    {
        /// <summary>
        /// Backlight is off.
        /// </summary>
        Off = 0,
        /// <summary>
        /// Backlight is on after any key is pressed and remains on for 1 min.
        /// </summary>
        OneMinute,
        /// <summary>
        /// Backlight is on after any key is pressed and remains on for 5 min.
        /// </summary>
        FiveMinutes,
        /// <summary>
        /// Backlight is on when the instrument is operating on external power.
        /// </summary>
        Never
    }
}
