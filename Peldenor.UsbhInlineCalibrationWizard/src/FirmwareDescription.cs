namespace Peldenor.UsbhInlineCalibrationWizard
{
    /// <summary>
    /// The firmware name and version a sensor reports to ENQ.
    /// </summary>
    public class FirmwareDescription
    {
        public string Name { get; set; }

        public string Version { get; set; }
    }
}
