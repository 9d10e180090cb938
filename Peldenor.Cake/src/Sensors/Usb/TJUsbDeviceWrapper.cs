using System.Collections.Generic;
using Peldenor.Cake.Measures;
using Peldenor.Devices;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.TJUsb;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;

namespace Peldenor.Cake.Sensors.Usb
{
    /// <summary>
    /// Wraps the Peldenor.Devices.TJUsbDevice object with the IUsbSensor interface.
    /// </summary>
    [UsbDescription("Peldenor Eng TJ-USB")]
    public class TJUsbDeviceWrapper : IUsbSensor, IFirmwareDescription, ISerializedSensor
    {
        /// <summary>
        /// The wrapped TJ-USB device.
        /// </summary>
        private TJUsbDevice tjUsb;

        /// <summary>
        /// The node information for this USB device.
        /// </summary>
        private FTDeviceInfoNode ftd2xxInfoNode;

        /// <summary>
        /// Create a new wrapper based off of the given FTD2XX information node.
        /// </summary>
        /// <param name="deviceInfo"></param>
        public TJUsbDeviceWrapper(FTDeviceInfoNode deviceInfo)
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
                return "TJ-USB;" + this.UsbSerialNumber;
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
                return this.tjUsb != null && this.tjUsb.Initialized;
            }
        }

       
        /// <summary>
        /// The name of the firmware running on the sensor.
        /// </summary>
        public string FirmwareName
        {
            get { return this.tjUsb.Enq.FirmwareName; }
        }

        /// <summary>
        /// The firmware version of the sensor.
        /// </summary>
        public string FirmwareVersion
        {
            get { return this.tjUsb.Enq.FirmwareRevision; }
        }

        /// <summary>
        /// Get the serial number of the sensor.
        /// </summary>
        public string SerialNumber
        {
            get { return this.tjUsb.Enq.SerialNumber; }
        }


        /// <summary>
        /// Get or set the Moving Average Filter value.
        /// </summary>
        public int MovingAverageFilterValue
        {
            get { return this.tjUsb.MovingAverageFilter; }
            set { this.tjUsb.MovingAverageFilter = value; }
        }

        /// <summary>
        /// Get or set the IIR Filter value
        /// </summary>
        public int IirFilterValue
        {
            get { return this.tjUsb.IirFilter; }
            set { this.tjUsb.IirFilter = value; }
        }

        
        /// <summary>
        /// Initialize the sensor.
        /// </summary>
        public void Initialize()
        {
            this.tjUsb = new TJUsbDevice();
            this.tjUsb.Initialize(this.ftd2xxInfoNode.ResourceName, false, false, string.Empty);

            // Read in the current configuration.
            TJUsbDeviceConfiguration.ReadFromSensor(this);
        }

        /// <summary>
        /// Dispose the sensor.
        /// </summary>
        public void Close()
        {
            this.tjUsb.Close();
        }

        /// <summary>
        /// Read a process (and ambient) measurement.
        /// </summary>
        /// <returns></returns>
        public Measurement GetMeasurement()
        {
            Temperature ambient;
            var measurement = this.tjUsb.ReadProcessAndAmbient(out ambient);

            return new Measurement(measurement.Magnitude, unitMap[measurement.Uom]);
        }

        public Measurement GetMeasurementAndAmbient(out Measurement ambient)
        {
            Temperature amb;
            var measurement = this.tjUsb.ReadProcessAndAmbient(out amb);

            ambient = new Measurement(amb.Magnitude, unitMap[amb.Uom]);

            return new Measurement(measurement.Magnitude, unitMap[measurement.Uom]);
        }

        /// <summary>
        /// Close the FTDI device.
        /// </summary>
        public void Dispose()
        {
            if (this.tjUsb != null)
            {
                this.tjUsb.Dispose();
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
