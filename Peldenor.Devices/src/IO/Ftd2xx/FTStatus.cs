namespace Peldenor.Devices.IO.Ftd2xx
{
    using System.IO.Ports;

    using Peldenor.Devices;

    /// <summary>
    /// Defines FTD status codes used with port interface functions.
    /// </summary>
    internal enum FTStatus : int
    {
        /// <summary>
        /// Indicates that an error has not occurred.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// Indicates that the FTD device handle is invalid.
        /// </summary>
        InvalidHandle,

        /// <summary>
        /// Indicates that the FTD device was not found.
        /// </summary>
        DeviceNotFound,

        /// <summary>
        /// Indicates that the FTD device was not opened.
        /// </summary>
        DeviceNotOpened,

        /// <summary>
        /// Indicates that the FTD port interface encountered an IO error.
        /// </summary>
        IoError,

        /// <summary>
        /// Indicates that the FTD port interface failed to insufficient resources.
        /// </summary>
        InsufficientResources,

        /// <summary>
        /// Indicates that the FTD port interface failed due to an invalid parameter.
        /// </summary>
        InvalidParameter,

        /// <summary>
        /// Indicates that the FTD port interface failed due to invalid baud rate.
        /// </summary>
        InvalidBaudRate,

        /// <summary>
        /// Indicates that the FTD port interface failed due to a device not being open for erase.
        /// </summary>
        DeviceNotOpenedForErase,

        /// <summary>
        /// Indicates that the FTD port interface failed due to a device not being open for write.
        /// </summary>
        DeviceNotOpenedForWrite,

        /// <summary>
        /// Indicates that the FTD port interface failed to write to the FTD device.
        /// </summary>
        FailedToWriteDevice,

        /// <summary>
        /// Indicates that the FTD port interface failed to read the EEPROM.
        /// </summary>
        EepromReadFailed,

        /// <summary>
        /// Indicates that the FTD port interface failed to write the EEPROM.
        /// </summary>
        EepromWriteFailed,

        /// <summary>
        /// Indicates that the FTD port interface failed to erase the EEPROM.
        /// </summary>
        EepromEraseFailed,

        /// <summary>
        /// Indicates that the FTD device doesn't have an EEPROM.
        /// </summary>
        EepromNotPresent,

        /// <summary>
        /// Indicates that the EEPROM has not been programmed.
        /// </summary>
        EepromNotProgrammed,

        /// <summary>
        /// Indicates that the FTD port interface is receiving invalid arguments.
        /// </summary>
        InvalidArguments,

        /// <summary>
        /// Indicates that the FTD port interface doesn't support the requested operation.
        /// </summary>
        NotSupported,

        /// <summary>
        /// Indicates that the FTD resource encountered an unidentified error.
        /// </summary>
        OtherError,

        /// <summary>
        ///  Reported by EE_Read if the internal device list buffer is not yet initialized.
        /// </summary>
        DeviceListNotReady
    }
}
