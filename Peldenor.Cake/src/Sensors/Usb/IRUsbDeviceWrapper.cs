using System;
using System.Collections.Generic;
using System.Linq;

using Peldenor.Measurements;

using Measurement = Peldenor.Cake.Measures.Measurement;
using Peldenor.Devices.Products.IRUsb;
using Peldenor.Cake.Measures;
using Peldenor.Devices.IO.Ftd2xx;

namespace Peldenor.Cake.Sensors.Usb 
{
    /// <summary>
    /// A class that wraps an Peldenor.Devices.Products.IRUsb.IRUsbDevice and provides a common ISensor interface.
    /// </summary>
    [UsbDescription("IR-USB")]
    public class IRUsbDeviceWrapper : IUsbSensor, IFirmwareDescription
    {
        // Mapping between unit types in the Peldenor.Measurements assembly and those defined in the Peldenor.Cake.Measures namespace
        private static Dictionary<IUom, EngineeringUnit> unitMap = 
            new Dictionary<IUom, EngineeringUnit>()
            { 
                { TemperatureUom.DegreeCelsius, EngineeringUnit.DegreeCelsius },
                { TemperatureUom.DegreeFahrenheit, EngineeringUnit.DegreeFahrenheit },
                { TemperatureUom.Kelvin, EngineeringUnit.Kelvin }
            };

        private IRUsbDevice irUsb;
        private FTDeviceInfoNode ftd2xxInfoNode;

        public IRUsbDeviceWrapper(FTDeviceInfoNode deviceInfo)
        {
            this.ftd2xxInfoNode = deviceInfo;
        }

        /// <summary>
        /// Gets the description of the USB device as it is programmed into the FTDI EEPROM.
        /// </summary>
        public string UsbDescription
        {
            get { return this.ftd2xxInfoNode.Description; }
        }
        /// <summary>
        /// Gets the serial number of the USB device as it is programmed into the FTDI EEPROM.
        /// </summary>
        public string UsbSerialNumber
        {
            get { return this.ftd2xxInfoNode.SerialNumber; }
        }

        /// <summary>
        /// Gets the identifying name for the IR-USB sensor.  The name is composed of "IR-USB" 
        /// concatenated with the UsbSerialNumber separated by a ';'.
        /// </summary>
        public string Identifier
        {
            get { return "IR-USB;" + this.UsbSerialNumber; }
        }

        /// <summary>
        /// Gets the USB resource string used by the FTDI API to connect to the device.
        /// </summary>
        public string ConnectionResourceName
        {
            get { return this.ftd2xxInfoNode.ResourceName; }
        }

        /// <summary>
        /// Gets a value determining if Initialize() has been called on the instance of this object.
        /// </summary>
        public bool IsInitialized
        {
            get { return this.irUsb != null && this.irUsb.Initialized; }
        }

        /// <summary>
        /// Gets the firmware name from the IR-USB device.
        /// </summary>
        public string FirmwareName
        {
            get { return this.irUsb.Enq.FirmwareName; }
        }

        /// <summary>
        /// Gets the firmware version from the IR-USB device.
        /// </summary>
        public string FirmwareVersion
        {
            get { return this.irUsb.Enq.FirmwareRevision; }
        }

        /// <summary>
        /// Gets or sets the Moving Average Filter value configured on the IR sensor.
        /// </summary>
        public int MovingAverageFilterValue
        {
            get { return this.irUsb.MovingAverageFilter; }
            set { this.irUsb.MovingAverageFilter = value; }
        }

        /// <summary>
        /// Gets or sets the IIR Filter value configured on the IR sensor.
        /// </summary>
        public int IirFilterValue
        {
            get { return this.irUsb.IirFilter; }
            set { this.irUsb.IirFilter = value; }
        }

        /// <summary>
        /// Gets or sets the Emissivity value configured on the IR sensor.
        /// </summary>
        public double Emissivity
        {
            get { return this.irUsb.Emissivity; }
            set { this.irUsb.Emissivity = value; }
        }

        /// <summary>
        /// Performs initialization of IR-USB sensor.
        /// </summary>
        public void Initialize()
        {
            this.irUsb = new IRUsbDevice();
            this.irUsb.Initialize(this.ftd2xxInfoNode.ResourceName, false, false, string.Empty);
            IRUsbDeviceConfiguration.ReadFromSensor(this);
        }

        /// <summary>
        /// Performs clean up of IR-USB sensor.
        /// </summary>
        public void Close()
        {
            this.irUsb.Close();
        }

        #region ISensor members

        /// <summary>
        /// Gets the target temperature measurement from the IR-USB sensor.
        /// </summary>
        /// <returns>Temperature measurement.</returns>
        public Measurement GetMeasurement()
        {
            Temperature ambient;
            Temperature target = this.irUsb.MeasureWithAmbient(out ambient);
            return new Measurement(target.Magnitude, unitMap[target.Uom]);
        }

        /// <summary>
        /// Gets the target temperature measurement from the IR-USB sensor and reads the
        /// ambient value.
        /// </summary>
        /// <param name="ambient">Ambient measurement.</param>
        /// <returns>Target measurement.</returns>
        public Measurement GetMeasurementAndAmbient(out Measurement ambient)
        {
            Temperature ambientTemp;
            Temperature target = this.irUsb.MeasureWithAmbient(out ambientTemp);
            ambient = new Measurement(ambientTemp.Magnitude, unitMap[ambientTemp.Uom]);
            return new Measurement(target.Magnitude, unitMap[target.Uom]);
        }
        #endregion

        #region IDisposable methods

        public void Dispose()
        {
            if (this.irUsb != null)
            {
                this.irUsb.Dispose();
            }
        }

        #endregion
    }
}
