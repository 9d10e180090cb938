namespace Peldenor.RS485DeviceWizard
{
    /// <summary>
    /// A PX409-RS485 device found on a serial port.
    /// </summary>
    public class DetectedRS485Info
    {
        public string PortName { get; set; }
        public string SerialNumber { get; set; }
        public int UnitAddress { get; set; }
        public bool IsStandalone { get; set; }
    }
}
