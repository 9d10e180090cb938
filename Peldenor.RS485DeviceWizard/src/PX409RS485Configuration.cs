using Peldenor.Devices.Products.PX409RS485;

namespace Peldenor.RS485DeviceWizard
{
    /// <summary>
    /// The settings of a PX409-RS485 device that the wizard reads and writes.
    /// </summary>
    public class PX409RS485Configuration
    {
        public int UnitAddress { get; set; }
        public PX409RS485Protocol.RSMode RSMode { get; set; }
        public bool IsAnalogOutputEnabled { get; set; }
        public bool IsTerminalResistorEnabled { get; set; }
    }
}
