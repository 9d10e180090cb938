namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines how the backlight will behave when the <see cref="T:DPG409"/> is not powered.
    /// </summary>
    /// <remarks>This setting controls how the backlight behaves when the
    /// instrument is operating under battery power.</remarks>
    public enum DpgBacklightTimeoutWhenNotPowered
    {
        /// <summary>
        /// Backlight is off.
        /// </summary>
        Off,
        /// <summary>
        /// Backlight is on after any key is pressed and remains on for 10 s.
        /// </summary>
        TenSeconds,
        /// <summary>
        /// Backlight is on after any key is pressed and remains on for 30 s.
        /// </summary>
        ThirtySeconds,
    }
}
