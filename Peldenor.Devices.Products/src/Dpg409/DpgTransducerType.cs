namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines the transducer measurement types on the <see cref="DPG409"/> digital pressure gage.
    /// </summary>
    public enum DpgTransducerType
    {
        /// <summary>
        /// Gage 
        /// </summary>
        Gage = 0,
        /// <summary>
        /// Absolute
        /// </summary>
        Absolute = 1,
        /// <summary>
        /// Differential
        /// </summary>
        Differential = 2,
        /// <summary>
        /// Vacuum
        /// </summary>
        Vacuum = 3
    }
}
