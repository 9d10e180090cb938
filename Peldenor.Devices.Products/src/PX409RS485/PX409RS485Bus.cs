/*
 * Represents the serial line itself and discovers the devices on it. It configures the port, asks
 * the protocol which units answer, and turns each reply into a device object through
 * PX409RS485DeviceFactory. Detection results are kept in one list, which Devices fills on first
 * access and UpdateDevices extends later. In simulation no port is used, and fixed addresses and
 * serial numbers are produced instead.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.PX409RS485
{
    public class PX409RS485Bus : ProtocolDevice<PX409RS485Protocol>
    {
        List<PX409RS485AddressedDevice> detectedDevices;
        private PX409RS485DeviceFactory deviceFactory;

        public PX409RS485Bus()
        {
            // Serial settings handed over with the protocol factory: 115200 baud, 8 data bits, no
            // parity, one stop bit, no handshake, and read and write timeouts of 500.
            ProtocolFactory = new StreamProtocolFactory<PX409RS485Protocol>()
            {
                SerialStreamConfiguration = new SerialStreamConfiguration()
                {
                    BaudRate = 115200,
                    Parity = Parity.None,
                    DataBits = 8,
                    StopBits = StopBits.One,
                    Handshake = Handshake.None,
                    ReadTimeout = 500,
                    WriteTimeout = 500
                }
            };

            DeviceFactory = new PX409RS485DeviceFactory(this);
        }

        public IEnumerable<PX409RS485AddressedDevice> Devices
        {
            get
            {
                // Detection runs lazily on the first read. After that the same list object is
                // returned until UpdateDevices adds to it.
                if (detectedDevices == null)
                    UpdateDevices();


                return detectedDevices;
            }
        }

        #region Overrides of Device

        protected virtual PX409RS485DeviceFactory DeviceFactory
        {
            get { return deviceFactory; }
            set { deviceFactory = value; }
        }

        public override void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            base.Initialize(resourceName, idQuery, reset, options);
        }

        #endregion

        public void UpdateDevices()
        {
            var detected = DetectDevices();

            // Merges by address. An address already listed keeps its existing device object, new
            // addresses are appended, and devices that stop answering are not removed. The first
            // run instead copies every detected device as it comes.
            if (detectedDevices != null)
            {
                foreach (var d in detected)
                {
                    if (detectedDevices.FindIndex(ed => ed.UnitAddress == d.UnitAddress) == -1)
                        detectedDevices.Add(d);
                }
            }
            else
                detectedDevices = detected.ToList();
        }

        public PX409RS485UnaddressedDevice DetectUnaddressedDevice()
        {
            PX409RS485UnaddressedDevice device = null;

            // Simulation returns a device with serial "000000" and skips the Initialized check.
            // Otherwise a null reply makes the method return null.
            if (Simulate)
                device = DeviceFactory.CreateDevice("000000");
            else
            {
                if(!Initialized)
                    throw new InvalidOperationException("Bus must be initialized.");

                var reply = Protocol.DetectUnaddressedDevice();

                if (reply != null)
                    device = DeviceFactory.CreateDevice(reply.SerialNumber);
            }

            return device;
        }

        public PX409RS485AddressedDevice DetectAddressedDevice(byte address)
        {
            PX409RS485AddressedDevice device = null;
                
            if (Simulate)
                device = DeviceFactory.CreateDevice(address, "000000");
            else
            {
                if (!Initialized)
                    throw new InvalidOperationException("Bus must be initialized.");

                var reply = Protocol.DetectAddressedDevice(address);

                // A null reply means no unit answered at that address, and the method then returns
                // null.
                if (reply != null)
                    device = DeviceFactory.CreateDevice(address, reply.SerialNumber);
            }

            return device;
        }

        public IEnumerable<PX409RS485AddressedDevice> DetectDevices()
        {
            if (Simulate)
            {
                // Yields five simulated units at addresses 1 to 5 with zero-padded serials. For
                // example, i = 3 gives "3".PadLeft(6, '0') = "000003".
                foreach (int i in Enumerable.Range(1, 5))
                {
                    yield return DeviceFactory.CreateDevice((byte)i, i.ToString().PadLeft(6, '0'));
                }
            }

            else
            {
                // Because this method is an iterator, the Initialized check and the detection run
                // only when the result is enumerated, not when DetectDevices is called.
                if(!Initialized)
                    throw new InvalidOperationException("Bus must be initialized.");

                var readTimeout = Protocol.Stream.ReadTimeout;

                foreach (var device in Protocol.DetectDeviceAddresses())
                {
                    yield return DeviceFactory.CreateDevice((byte)device.UnitAddress, device.SerialNumber);
                }
            }
        }
    }
}
