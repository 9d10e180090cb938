namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines the allowed pressure display units on the <see cref="DPG409"/> digital pressure
    /// gage.
    /// </summary>
    public enum DpgDisplayUnit
    {
        /// <summary>
        /// The measurements will be displayed in pounds per square inch.
        /// </summary>
        Psi = 0,
        /// <summary>
        /// The measurements will be displayed in inches of water.
        /// </summary>
        InchesOfWater = 1,
        /// <summary>
        /// The measurements will be displayed in inches of mercury.
        /// </summary>
        InchesOfMercury = 2,
        /// <summary>
        /// The measurements will be displayed in hectopascals.
        /// </summary>
        Hectopascal = 3,
        /// <summary>
        /// The measurements will be displayed in bars.
        /// </summary>
        Bar = 4,
        /// <summary>
        /// The measurements will be displayed in millibars.
        /// </summary>
        Millibar = 5
    }
}
