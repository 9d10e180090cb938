using System;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.LC411Usbh
{
    /// <summary>
    /// Represents the LC411Usbh device.
    /// </summary>
    [Ftd2xxProtocol("USBLC1")]
    public class LC411UsbhDevice : ProtocolDevice<LC411UsbhProtocol>
    {
        public event EventHandler<LC411UsbhStreamPressureEventArgs> StreamPressureMeasurement { add { Protocol.StreamingMeasurementsReceived += value; } remove { Protocol.StreamingMeasurementsReceived -= value; } }

        public bool IsStreamingMeasurements { get { return Protocol.IsStreamingMeasurements; } }

        StateCache stateCache;

        public LC411UsbhDevice()
        {
            this.stateCache = new StateCache();
            ProtocolFactory = new StreamProtocolFactory<LC411UsbhProtocol> { SerialStreamConfiguration = new SerialStreamConfiguration { BaudRate = 115200, Parity = System.IO.Ports.Parity.None, DataBits = 8, StopBits = System.IO.Ports.StopBits.One, Handshake = System.IO.Ports.Handshake.None, ReadTimeout = 5000, WriteTimeout = 2000, LatencyTimer = 8 } };
        }


        // properties

        /// <summary>
        /// Gets or sets the IIR filter value.  A value of 0 will engage the Auto IIR filter. A value from 1-500 will
        /// engage the IIR filter with the specified amount.
        /// </summary>
        public int IirFilter
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.IirFilter == null)) stateCache.IirFilter = Protocol.ReadIirFilterValue();
                return stateCache.IirFilter.Value;
            }
            set
            {
                if (!Simulate) Protocol.WriteIirFilterValue(value);
                stateCache.IirFilter = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount of the moving average filter. A value of 0 will disable the filter.
        /// </summary>
        public int MovingAverageFilter
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.MovingAverageFilter == null)) stateCache.MovingAverageFilter = Protocol.ReadMovingAverageFilterValue();
                return stateCache.MovingAverageFilter.Value;
            }
            set
            {
                if (!Simulate) Protocol.WriteMovingAverageFilterValue(value);
                stateCache.MovingAverageFilter = value;
            }

        }

        /// <summary>
        /// Gets or sets the amount of the boxcar filter. A value of 0 will disable the filter.
        /// </summary>
        public int BoxcarFilter
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.BoxcarFilter == null)) stateCache.BoxcarFilter = Protocol.ReadBoxcarFilterValue();
                return stateCache.BoxcarFilter.Value;
            }
            set
            {
                if (!Simulate) Protocol.WriteBoxcarFilterValue(value);
                stateCache.BoxcarFilter = value;
            }

        }

        /// <summary>
        /// Gets or sets the sample rate in samples per second.
        /// </summary>
        public LC411UsbhProtocol.LC411SampleRate SampleRate
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.SampleRate == null)) stateCache.SampleRate = (LC411UsbhProtocol.LC411SampleRate)Protocol.ReadSampleRateValue();
                return stateCache.SampleRate.Value;
            }
            set
            {
                if (!Simulate) Protocol.WriteSampleRateValue((int)value);
                stateCache.SampleRate = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the Shunt is enabled.
        /// </summary>
        public bool IsShuntEnabled
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.ShuntStatus == null)) stateCache.ShuntStatus = Protocol.ReadShuntStatus();
                return stateCache.ShuntStatus.Value;
            }
            set
            {
                if (!Simulate) Protocol.WriteShuntStatus(value);
                stateCache.ShuntStatus = value;
            }
        }

        /// <summary>
        /// Gets the serial number of the device.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                if (!Simulate && (!Cache || String.IsNullOrEmpty(stateCache.SerialNumber))) stateCache.SerialNumber = Protocol.ReadSerialNumber();
                return stateCache.SerialNumber;
            }
        }

        /// <summary>
        /// Gets number of decimal places for the pressure measurement.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.NumberOfDecimalPlaces == null)) stateCache.NumberOfDecimalPlaces = Protocol.ReadNumberOfDecimalPlaces();
                return stateCache.NumberOfDecimalPlaces.Value;
            }
        }

        /// <summary>
        /// Gets the unit of measure being used by the device.
        /// </summary>
        public string Units
        {
            get
            {
                if (!Simulate && (!Cache || String.IsNullOrEmpty(stateCache.Units))) stateCache.Units = Protocol.ReadUnits();
                return stateCache.Units;
            }
        }

        public IUom Uom { get { return LC411UsbhUom.StringToUnit[Units].StandardUnit; } }

        /// <summary>
        /// Gets the lowest point of the device's range.
        /// </summary>
        public double RangeLow
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.RangeLow == null)) stateCache.RangeLow = Protocol.ReadRangeLow();
                return stateCache.RangeLow.Value;
            }
        }

        /// <summary>
        /// Gets the highest point of the device's range.
        /// </summary>
        public double RangeHigh
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.RangeHigh == null)) stateCache.RangeHigh = Protocol.ReadRangeHigh();

                return stateCache.RangeHigh.Value;
            }
        }

        /// <summary>
        /// Gets the alarm value.
        /// </summary>
        public double AlarmValue
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.AlarmValue == null)) stateCache.AlarmValue = Protocol.ReadAlarmValue();
                return stateCache.AlarmValue.Value;
            }
        }

        /// <summary>
        /// Gets the firmware name.
        /// </summary>
        public LC411UsbhProtocol.EnqResponse EnqResponse
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.EnqResponse == null)) stateCache.EnqResponse = Protocol.ReadEnq();
                return stateCache.EnqResponse;
            }
        }


        public override bool Simulate
        {
            get
            {
                return base.Simulate;
            }
            set
            {
                bool wasSimulating = base.Simulate;
                base.Simulate = value;
                if (value)
                {
                    stateCache.InitializeSimulatedValues();
                }
                else if (wasSimulating)
                {
                    stateCache = new StateCache();
                }
            }
        }

        // Methods

        /// <summary>
        /// Initailizes the device
        /// </summary>
        /// <param name="resourceName">The name of the resource to initialize communication with.</param>
        /// <param name="idQuery">Determines whether to perform an ID Query during the initialization process.</param>
        /// <param name="reset">Determines whether to perform a Reset during the initialization process.</param>
        /// <param name="options">Optional driver-specific values to be used during the initailization process.</param>
        public override void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            base.Initialize(resourceName, idQuery, reset, options);
            Protocol.GetToUserPrompt();
        }


        /// <summary>
        /// Reads a measurement from the device.  Returns the measurement in unit of the measurement reading uom.
        /// </summary>
        /// <returns></returns>
        public double ReadMeasurement()
        {
            if (Simulate) return 0;
            return Protocol.ReadBinaryMeasurement();
        }

        /// <summary>
        /// Reads a measurement from the device.  Returns the measurement as a Force object.
        /// </summary>
        /// <returns></returns>
        public Force ReadLoad()
        {
            var value = 0d;
            if (!Simulate) value = ReadMeasurement();
            return new Force(value,Uom);
        }


        public void StartStreaming()
        {
            if (Simulate) return;
            Protocol.StartStreamingMeasurements();
        }

        public void StopStreaming()
        {
            if (Protocol == null || !Protocol.IsStreamingMeasurements) return;
            Protocol.StopStreamingMeasurements();
        }

        class StateCache
        {
            public LC411UsbhProtocol.EnqResponse EnqResponse { get; set; }
            public string SerialNumber { get; set; }
            public string Units { get; set; }
            public int? NumberOfDecimalPlaces { get; set; }
            public int? IirFilter { get; set; }
            public int? MovingAverageFilter { get; set; }
            public int? BoxcarFilter { get; set; }
            public LC411UsbhProtocol.LC411SampleRate? SampleRate { get; set; }
            public double? RangeLow { get; set; }
            public double? RangeHigh { get; set; }
            public double? AlarmValue { get; set; }
            public bool? ShuntStatus { get; set; }

            public void InitializeSimulatedValues()
            {
                EnqResponse = new LC411UsbhProtocol.EnqResponse() { FirmwareName = "USBPX2", FirmwareRevision = "0.10.13.0400", ConfiguredRange = "0 to 100 PSI G" };
                SerialNumber = "000000";
                Units = "PSI G";
                NumberOfDecimalPlaces = 3;
                IirFilter = 0;
                MovingAverageFilter = 0;
                BoxcarFilter = 0;
                SampleRate = LC411UsbhProtocol.LC411SampleRate.Sps160;
                RangeLow = 0.0;
                RangeHigh = 100.0;
                AlarmValue = 0.0;
                ShuntStatus = false;
            }
        }

    }
}
