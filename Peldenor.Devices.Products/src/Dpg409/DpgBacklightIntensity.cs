namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines the available backlight intensities.
    /// </summary>
    /// <remarks>This setting controls the intensity of the backlight.
    /// Higher intensity settings decrease the battery life of the device.</remarks>
    public enum DpgBacklightIntensity
    {
        /// <summary>
        /// Backlight is off.
        /// </summary>
        Off,
        /// <summary>
        /// Backlight is operating at 25% intensity.
        /// </summary>
        Quarter,
        /// <summary>
        /// Backlight is operating at 50% intensity.
        /// </summary>
        Half,
        
        /// <summary>
        /// Backlight is operating at 75% intensity.
        /// </summary>
        ThreeQuarters,
        /// <summary>
        /// Backlight is operating at full intensity.
        /// </summary>
        Full
    }
}
