using System.Collections.Generic;
using Peldenor.Cake.Measures;
using Peldenor.Devices;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.UtcUsb;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;

namespace Peldenor.Cake.Sensors.Usb
{
    /// <summary>
    /// Wraps the Peldenor.Devices.UtcUsbDevice object with the IUsbSensor interface.
    /// </summary>
    [UsbDescription("USB Thermocouple")]
    public class UtcUsbDeviceWrapper : IUsbSensor, IFirmwareDescription
    {
        /// <summary>
        /// The wrapped UTC-USB device.
        /// </summary>
        private UtcUsbDevice utcUsb;

        /// <summary>
        /// The node information for this USB device.
        /// </summary>
        private FTDeviceInfoNode ftd2xxInfoNode;

        /// <summary>
        /// Create a new wrapper based off of the given FTD2XX information node.
        /// </summary>
        /// <param name="deviceInfo"></param>
        public UtcUsbDeviceWrapper(FTDeviceInfoNode deviceInfo)
        {
            this.ftd2xxInfoNode = deviceInfo;
        }

        /// <summary>
        /// Get the description of this USB device.
        /// </summary>
        public string UsbDescription
        {
            get
            {
                return this.ftd2xxInfoNode.Description;
            }
        }

        /// <summary>
        /// Get the serial number of this USB device.
        /// </summary>
        public string UsbSerialNumber
        {
            get
            {
                return this.ftd2xxInfoNode.SerialNumber;
            }
        }

        /// <summary>
        /// Get a universal identifier available for the device.
        /// </summary>
        public string Identifier
        {
            get
            {
                return "UTC-USB;" + this.UsbSerialNumber;
            }
        }

        /// <summary>
        /// Get the connection resource name for Peldenor.Devices
        /// </summary>
        public string ConnectionResourceName
        {
            get
            {
                return this.ftd2xxInfoNode.ResourceName;
            }
        }

        /// <summary>
        /// Has this sensor's startup sequence been completed?
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return this.utcUsb != null && this.utcUsb.Initialized;
            }
        }

        /// <summary>
        /// The name of the firmware running on the sensor.
        /// </summary>
        public string FirmwareName
        {
            get { return this.utcUsb.Enq.FirmwareName; }
        }

        /// <summary>
        /// The firmware version of the sensor.
        /// </summary>
        public string FirmwareVersion
        {
            get { return this.utcUsb.Enq.FirmwareRevision; }
        }

        /// <summary>
        /// Get or set the Moving Average Filter value.
        /// </summary>
        public int MovingAverageFilterValue
        {
            get { return this.utcUsb.MovingAverageFilter; }
            set { this.utcUsb.MovingAverageFilter = value; }
        }

        /// <summary>
        /// Get or set the IIR Filter value
        /// </summary>
        public int IirFilterValue
        {
            get { return this.utcUsb.IirFilter; }
            set { this.utcUsb.IirFilter = value; }
        }

        /// <summary>
        /// Get all the possible thermocouple types.
        /// </summary>
        public IEnumerable<string> ValidTCTypes
        {
            get { return this.utcUsb.ValidThermocoupleTypes; }
        }

        /// <summary>
        /// Get or set the current thermocouple type.
        /// </summary>
        public string TCType
        {
            get { return this.utcUsb.ThermocoupleType; }
            set { this.utcUsb.ThermocoupleType = value; }
        }
        
        /// <summary>
        /// Initialize the sensor.
        /// </summary>
        public void Initialize()
        {
            this.utcUsb = new UtcUsbDevice();
            this.utcUsb.Initialize(this.ftd2xxInfoNode.ResourceName, false, false, string.Empty);

            // Read in the current configuration.
            UtcUsbDeviceConfiguration.ReadFromSensor(this);
        }

        /// <summary>
        /// Dispose the sensor.
        /// </summary>
        public void Close()
        {
            this.utcUsb.Close();
        }

        /// <summary>
        /// Read a process (and ambient) measurement.
        /// </summary>
        /// <returns></returns>
        public Measurement GetMeasurement()
        {
            Temperature ambient;
            var measurement = this.utcUsb.ReadProcessAndAmbient(out ambient);

            return new Measurement(measurement.Magnitude, unitMap[measurement.Uom]);
        }

        public Measurement GetMeasurementAndAmbient(out Measurement ambient)
        {
            Temperature amb;
            var measurement = this.utcUsb.ReadProcessAndAmbient(out amb);

            ambient = new Measurement(amb.Magnitude, unitMap[amb.Uom]);

            return new Measurement(measurement.Magnitude, unitMap[measurement.Uom]);
        }

        /// <summary>
        /// Close the FTDI device.
        /// </summary>
        public void Dispose()
        {
            if (this.utcUsb != null)
            {
                this.utcUsb.Dispose();
            }
        }

        /// <summary>
        /// Mapping between temperature Peldenor.Devices units and Cake units.
        /// </summary>
        private static Dictionary<IUom, EngineeringUnit> unitMap = new Dictionary<IUom, EngineeringUnit>
        {
            { TemperatureUom.DegreeCelsius, EngineeringUnit.DegreeCelsius },
            { TemperatureUom.DegreeFahrenheit, EngineeringUnit.DegreeFahrenheit },
            { TemperatureUom.Kelvin, EngineeringUnit.Kelvin },
        };
    }
}
