namespace Peldenor.Devices.IO.Ftd2xx
{
    using System.Linq.Expressions;

    /// <summary>
    /// Specifies an FTD device type.
    /// </summary>
    public enum FTDeviceType
    {
        /// <summary>
        /// Indicates an FTDI BM device type.
        /// </summary>
        Bm,

        /// <summary>
        /// Indicates an FTDI AM device type.
        /// </summary>
        Am,

        /// <summary>
        /// Indicates an FTDI 100AX device type.
        /// </summary>
        Device100AX,

        /// <summary>
        /// Indicates an unknown device type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates an FTDI 2232C device type.
        /// </summary>
        Device2232C,

        /// <summary>
        /// Indicates an FTDI 232R device type.
        /// </summary>
        Device232R,

        /// <summary>
        /// Indicates an FTDI 2232H device type.
        /// </summary>
        Device2232H,

        /// <summary>
        /// Indicates an FTDI 4232H device type.
        /// </summary>
        Device4232H,

        /// <summary>
        /// Indicates an FTDI 232H device type.
        /// </summary>
        Device232H,

        /// <summary>
        /// Indicates an FTDI X series device type.
        /// </summary>
        XSeries
    }
}
