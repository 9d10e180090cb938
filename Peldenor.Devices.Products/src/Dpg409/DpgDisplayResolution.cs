namespace Peldenor.Devices.Products.Dpg409
{
    /// <summary>
    /// Defines the allowed display resolutions on the <see cref="DPG409"/> digital pressure gage.
    /// </summary>
    public enum DpgDisplayResolution
    {
        /// <summary>
        /// The value is an integer with no trailing decimal or fractional part.
        /// </summary>
        NoDecimal = 0,
        /// <summary>
        /// The value is a float with one decimal place.
        /// </summary>
        OneDecimal = 1,
        /// <summary>
        /// The value is a float with two decimal places.
        /// </summary>
        TwoDecimal = 2,
        /// <summary>
        /// The value is a float with the decimal either moved to achieve five digits, or to show all decimal places enabled on the instrument.
        /// </summary>
        AutoFloat = 3
    }
}
