namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Specifies the driver type used for communication with an FTD device.
    /// </summary>
    public enum FTDriverType : byte
    {
        /// <summary>
        /// Indicates the driver uses a D2XX driver for communication with the FTD device.
        /// </summary>
        D2XX = 0x00,

        /// <summary>
        /// Indicates the driver uses a VCP driver for communication with the FTD device.
        /// </summary>
        Vcp = 0x01
    }
}
