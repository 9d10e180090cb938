namespace Peldenor.Cake.Sensors.Usb
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Peldenor.Cake.Measures;
    using Peldenor.Devices;
    using Peldenor.Devices.IO.Ftd2xx;
    using Peldenor.Devices.Products.LC411Usbh;
    using Peldenor.Measurements;
    using Measurement = Peldenor.Cake.Measures.Measurement;

    /// <summary>
    /// Provides a wrapper for the Peldenor Devices LC411UsbhDevice so that it provides the requied Sensor interface.
    /// </summary>
    [UsbDescription("USBLC1")]
    public class LC411UsbhDeviceWrapper : IUsbSensor, IFirmwareDescription, ISerializedSensor, IStreamMeasurements, ICalibratedRange
    {
        #region Fields

        /// <summary>
        /// Defines a mapping between lower level units and units used by the application.
        /// </summary>
        private static Dictionary<IUom, EngineeringUnit> unitMap = new Dictionary<IUom, EngineeringUnit>()
            {
                { ForceUom.PoundForce, EngineeringUnit.Pound },
                { ForceUom.OunceForce, EngineeringUnit.Ounce },
                { ForceUom.Newton, EngineeringUnit.Newton },
                { ForceUom.Kilonewton, EngineeringUnit.Kilonewton },
                { ForceUom.GramForce, EngineeringUnit.Gram },
                { ForceUom.KilogramForce, EngineeringUnit.Kilogram },
                { ForceUom.MetricTonForce, EngineeringUnit.MetricTonne }
            };

        /// <summary>
        /// Represents the managed wrapped sensor object.
        /// </summary>
        private LC411UsbhDevice lc411;

        /// <summary>
        /// Reference to the info node used for this device.
        /// </summary>
        private FTDeviceInfoNode ftd2xxInfoNode;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the LC411UsbhDeviceWrapper class.
        /// </summary>
        /// <param name="deviceInfo">The info node the USB device.</param>
        public LC411UsbhDeviceWrapper(FTDeviceInfoNode deviceInfo)
        {
            this.ftd2xxInfoNode = deviceInfo;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when measurements have become available.
        /// </summary>
        public event EventHandler<MeasurementsAvailableEventArgs> MeasurementsAvailable;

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
                return "LC411-USBH;" + UsbSerialNumber;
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
            get { return this.lc411 != null && this.lc411.Initialized; }
        }

        /// <summary>
        /// Gets the firmware name of the sensor.
        /// </summary>
        public string FirmwareName
        {
            get { return this.lc411.EnqResponse.FirmwareName; }
        }

        /// <summary>
        /// Gets the firmware version of the sensor.
        /// </summary>
        public string FirmwareVersion
        {
            get { return this.lc411.EnqResponse.FirmwareRevision; }
        }

        /// <summary>
        /// Gets the serial number of the sensor.
        /// </summary>
        public string SerialNumber
        {
            get { return this.lc411.SerialNumber; }
        }

        /// <summary>
        /// Gets a value indicating whether the sensor is currently streaming measurements.
        /// </summary>
        public bool IsStreaming
        {
            get { return this.lc411.IsStreamingMeasurements; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Requests and gets a single measurement from the sensor.
        /// </summary>
        /// <returns>The measurement read from the sensor.</returns>
        public Measurement GetMeasurement()
        {
            var force = this.lc411.ReadLoad();

            return new Measurement(force.Magnitude, unitMap[force.Uom]);
        }

        /// <summary>
        /// Disposes unmanaged resources associated with the connection to the sensor.
        /// </summary>
        public void Dispose()
        {
            if (this.lc411 != null)
            {
                this.lc411.Dispose();
            }
        }

        /// <summary>
        /// Starts the sensor capturing and streaming measurements.
        /// </summary>
        public void StartStreaming()
        {
            this.lc411.StartStreaming();
        }

        /// <summary>
        /// Stops the sensor stream measurements.
        /// </summary>
        public void StopStreaming()
        {
            this.lc411.StopStreaming();
        }

        #endregion
        
        #region Event Handlers

        /// <summary>
        /// Handles the measurement streaming events from the device.
        /// </summary>
        /// <param name="sender">The sending device.</param>
        /// <param name="args">The measurements that have arrived.</param>
        private void StreamingMeasurementsReceived(object sender, LC411UsbhStreamPressureEventArgs args)
        {
            EventHandler<MeasurementsAvailableEventArgs> handler = this.MeasurementsAvailable;

            if (handler != null)
            {
                var unit = this.UnitOfMeasure;

                MeasurementsAvailableEventArgs e = new MeasurementsAvailableEventArgs(
                    args.Measurements.Select(m => new Measurement(m, unit)).ToList());

                handler(this, e);
            }
        }

        #endregion


        public void Initialize()
        {
            this.lc411 = new LC411UsbhDevice();
            this.lc411.Initialize(this.ftd2xxInfoNode.ResourceName, false, false, string.Empty);
            this.lc411.StreamPressureMeasurement += this.StreamingMeasurementsReceived;
            var thisConfig = LC411UsbhDeviceConfiguration.ReadFromSensor(this);
        }

        public void Close()
        {
            this.lc411.Close();
        }

        public EngineeringUnit UnitOfMeasure
        {
            get { return unitMap[this.lc411.Uom]; }
        }

        public double LowRange
        {
            get { return this.lc411.RangeLow; }
        }

        public double HighRange
        {
            get { return this.lc411.RangeHigh; }
        }

        public int CalibratedDecimalPlaces
        {
            get { return this.lc411.DecimalPlaces; }
        }

        public PX409HighSpeedSampleRate SampleRate
        {
            get { return (PX409HighSpeedSampleRate)this.lc411.SampleRate; }
            set { this.lc411.SampleRate = (LC411UsbhProtocol.LC411SampleRate)value; }
        }

        public ShuntType ShuntType
        {
            get { return this.lc411.IsShuntEnabled ? ShuntType.On : ShuntType.Off; }
            set { this.lc411.IsShuntEnabled = value == ShuntType.On; }
        }

        public int MovingAverageFilterValue
        {
            get { return this.lc411.MovingAverageFilter; }
            set { this.lc411.MovingAverageFilter = value; }
        }

        public int IirFilterValue
        {
            get { return this.lc411.IirFilter; }
            set { this.lc411.IirFilter = value; }
        }

        public int BoxcarFilterValue
        {
            get { return this.lc411.BoxcarFilter; }
            set { this.lc411.BoxcarFilter = value; }
        }
    }
}
