namespace Peldenor.Cake.Sensors.Usb
{
    /// <summary>
    /// A sensor connected through an FTDI USB chip; implementers are built from the chip's
    /// FTDeviceInfoNode.
    /// </summary>
    public interface IUsbSensor : ISensor
    {
        string UsbDescription { get; }

        string UsbSerialNumber { get; }
    }
}
