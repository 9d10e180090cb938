using System;

namespace Peldenor.Devices.Products.UwtcRec1
{
    public class UniversalWirelessDataPacket
    {
        public int Address { get; set; }

        public byte SignalStrength { get; set; }

        public UniversalWirelessDeviceType DeviceType { get; set; }

        /// <summary>
        /// Gets the measurement value for the wireless data packet.
        /// </summary>
        public double ProcessValue { get; set; }

        public double AmbientTemperatureF { get; set; }

        public Int32 BatteryMillivolts { get; set; }
    }
}
