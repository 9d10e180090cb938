/*
 * Plain settable holder for one detected device: its resource name, communication protocol, Modbus
 * format and address, and device identifier.
 */
using System.IO.Ports;

namespace Peldenor.Devices.Products.Platinum
{
    public class DetectedPlatinumInfo
    {

        public string ResourceName { get; set; }

        public CommunicationProtocol Protocol { get; set; }

        public ModbusProtocolFormat ModbusProtocol { get; set; }
        public int ModbusAddress { get; set; }

        public int DeviceId { get; set; }

      
    }
   
}
