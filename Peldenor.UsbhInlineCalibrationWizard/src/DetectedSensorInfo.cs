namespace Peldenor.UsbhInlineCalibrationWizard
{
    /// <summary>
    /// An inline sensor found on the FTDI bus: its USB serial number and description, and the COM
    /// port its configuration is read and written through.
    /// </summary>
    public class DetectedSensorInfo
    {
        public string SerialNumber { get; set; }

        public string Description { get; set; }

        public string PortName { get; set; }
    }
}
