/*
 * Builds PX409 devices that share one bus: each new device gets the bus's Cache and Simulate
 * values plus a reference back to this factory, and protocol setup returns the bus's existing
 * protocol.
 */
using System.Timers;
using timer = System.Timers.Timer;

namespace Peldenor.Devices.Products.PX409RS485
{
    public class PX409RS485DeviceFactory : IStreamProtocolFactory<PX409RS485Protocol>
    {
        public PX409RS485DeviceFactory(PX409RS485Bus bus)
        {
            Bus = bus;
        }

        public PX409RS485Bus Bus { get; private set; }        

        public SerialStreamConfiguration SerialStreamConfiguration { get; set; }

        /// <summary>
        /// Both arguments are ignored, so every caller receives the same protocol object held by
        /// Bus.
        /// </summary>
        public PX409RS485Protocol InitializeProtocol(string resourceName, string driverOptions)
        {
            return Bus.Protocol;
        }

        public virtual PX409RS485UnaddressedDevice CreateDevice(string serialNumber)
        {
            return new PX409RS485UnaddressedDevice(serialNumber, this)
            {
                Cache = Bus.Cache,
                Simulate = Bus.Simulate
            };
        }

        /// <summary>
        /// Works like the unaddressed overload, but also passes the device address byte.
        /// </summary>
        public virtual PX409RS485AddressedDevice CreateDevice(byte addr, string serialNumber)
        {
            return new PX409RS485AddressedDevice(addr, serialNumber, this)
            {
                Cache = Bus.Cache,
                Simulate = Bus.Simulate
            };
        }
    }
}
