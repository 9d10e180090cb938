namespace Peldenor.Cake.Sensors.Usb
{
    using System.Collections.Generic;
    using Peldenor.Cake.Measures;
    using Peldenor.Devices;
    using Peldenor.Devices.IO.Ftd2xx;
    using Peldenor.Devices.Products.PX409Usb;
    using Peldenor.Measurements;
    using Measurement = Peldenor.Cake.Measures.Measurement;

    /// <summary>
    /// Represents a Pressure sensor being read from a USB port.
    /// </summary>
    [UsbDescription("USB Pressure")]
    public class PX409UsbDeviceWrapper : IUsbSensor, IFirmwareDescription, ICalibratedRange, ICalibratedPressureRange
    {
        #region Fields

        /// <summary>
        /// Defines a mapping between lower level units and units used by the application.
        /// </summary>
        private static Dictionary<IUom, EngineeringUnit> unitMap = new Dictionary<IUom, EngineeringUnit>()
            {
                { PressureUom.Bar, EngineeringUnit.Bar },
                { PressureUom.FeetOfWaterAt4C, EngineeringUnit.FeetOfWaterAt4C },
                { PressureUom.Hectopascal, EngineeringUnit.Hectopascal },
                { PressureUom.InchesOfMercuryAt60F, EngineeringUnit.InchesOfMercury },
                { PressureUom.InchesOfWaterAt4C, EngineeringUnit.InchesOfWaterAt4C },
                { PressureUom.Kilopascal, EngineeringUnit.Kilopascal },
                { PressureUom.MillimetersOfMercuryAt60F, EngineeringUnit.MilimetersOfMercury },
                { PressureUom.Millibar, EngineeringUnit.Millibar },
                { PressureUom.Pascal, EngineeringUnit.Pascal },
                { PressureUom.Psi, EngineeringUnit.Psi },
                { PressureUom.Torr, EngineeringUnit.Torr }
            };

        /// <summary>
        /// Defines a mapping between lower level pressure reference values and reference types used by the application.
        /// </summary>
        private static Dictionary<Peldenor.Measurements.PressureReference, PressureReferenceType> pressureReferenceMap = new Dictionary<Peldenor.Measurements.PressureReference, PressureReferenceType>()
        {
            { Peldenor.Measurements.PressureReference.Absolute, PressureReferenceType.Absolute },
            { Peldenor.Measurements.PressureReference.BarometricGauge, PressureReferenceType.Gauge },
            { Peldenor.Measurements.PressureReference.Differential, PressureReferenceType.Differential },
            { Peldenor.Measurements.PressureReference.Gauge, PressureReferenceType.Gauge },
            { Peldenor.Measurements.PressureReference.SealedGauge, PressureReferenceType.SealedGauge },
            { Peldenor.Measurements.PressureReference.Vacuum, PressureReferenceType.Vacuum },
            { Peldenor.Measurements.PressureReference.CalibratedGauge, PressureReferenceType.Gauge }
        };

        /// <summary>
        /// Represents the managed wrapped sensor object.
        /// </summary>
        private PX409UsbDevice px409;

        /// <summary>
        /// Reference to the info node used for this device.
        /// </summary>
        private FTDeviceInfoNode ftd2xxInfoNode;
        
        #endregion
        
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the PX409UsbDeviceWrapper class.
        /// </summary>
        /// <param name="deviceInfo">The info node from the USB device.</param>
        public PX409UsbDeviceWrapper(FTDeviceInfoNode deviceInfo)
        {
            this.ftd2xxInfoNode = deviceInfo;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the type or name of the sensor.
        /// </summary>
        public string UsbDescription
        {
            get { return this.ftd2xxInfoNode.Description; }
        }

        /// <summary>
        /// Gets the serial number of the device.
        /// </summary>
        public string UsbSerialNumber
        {
            get { return this.ftd2xxInfoNode.SerialNumber; }
        }

        /// <summary>
        /// Gets the unique identifier of this sensor.
        /// </summary>
        public string Identifier
        {
            get
            {
                return "PX409-USB;" + UsbSerialNumber;
            }
        }

        /// <summary>
        /// Gets the resource name of the port used to connect to the sensor.
        /// </summary>
        public string ConnectionResourceName
        {
            get { return this.ftd2xxInfoNode.ResourceName; }
        }

        /// <summary>
        /// Gets a value indicating whether the device has been initialized.
        /// </summary>
        public bool IsInitialized
        {
            get { return this.px409 != null && this.px409.Initialized; }
        }

        /// <summary>
        /// Gets the firmware name of the sensor.
        /// </summary>
        public string FirmwareName
        {
            get { return this.px409.Enq.FirmwareName; }
        }

        /// <summary>
        /// Gets the firmware version of the sensor.
        /// </summary>
        public string FirmwareVersion
        {
            get { return this.px409.Enq.FirmwareRevision; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Requests and gets a single measurement from the sensor.
        /// </summary>
        /// <returns>The measurement read from the sensor.</returns>
        public Measurement GetMeasurement()
        {
            var pressure = this.px409.ReadPressure();

            return new Measurement(pressure.Magnitude, unitMap[pressure.Uom]);
        }

        /// <summary>
        /// Disposes unmanaged resources associated with the connection to the sensor.
        /// </summary>
        public void Dispose()
        {
            if (this.px409 != null)
            {
                this.px409.Dispose();
            }
        }

        #endregion

        public void Initialize()
        {
            this.px409 = new PX409UsbDevice();
            this.px409.Initialize(this.ftd2xxInfoNode.ResourceName, false, false, string.Empty);
            var config = PX409UsbDeviceConfiguration.ReadFromSensor(this);
        }

        public void Close()
        {
            this.px409.Close();
        }

        public EngineeringUnit UnitOfMeasure
        {
            get { return unitMap[this.px409.Uom]; }
        }

        public PressureReferenceType PressureReference
        {
            get { return pressureReferenceMap[this.px409.PressureReference]; }    
        }

        public double LowRange
        {
            get { return this.px409.RangeLow; }
        }

        public double HighRange
        {
            get { return this.px409.RangeHigh; }
        }

        public int CalibratedDecimalPlaces
        {
            get { return this.px409.DecimalPlaces; }
        }

        public int MovingAverageFilterValue
        {
            get { return this.px409.MovingAverageFilter; }
            set { this.px409.MovingAverageFilter = value; }
        }

        public int IirFilterValue
        {
            get { return this.px409.IirFilter; }
            set { this.px409.IirFilter = value; }
        }
    }
}
