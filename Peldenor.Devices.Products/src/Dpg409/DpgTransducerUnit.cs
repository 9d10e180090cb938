namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines the allowed transducers measurement units on the <see cref="DPG409"/> digital pressure
    /// gage.
    /// </summary>
    public enum DpgTransducerUnit
    {
        /// <summary>
        /// The measurements will be displayed in pounds per square inch.
        /// </summary>
        PSI = 0,
        /// <summary>
        /// The measurements will be displayed in inches of water.
        /// </summary>
        inH20
    }
}
