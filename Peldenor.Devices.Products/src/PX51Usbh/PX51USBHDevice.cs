/*
 * Gives a pressure device typed properties for filters, sample rate, identity, units, range and
 * alarm value, plus single and streaming pressure readings over a serial protocol. When not
 * simulating, each getter asks the protocol for its value if Cache is off or nothing is cached
 * yet, stores the reply in a private StateCache, and returns the cached copy. Each setter writes
 * to the device first and then updates the cache. In simulation no device call is made, and the
 * cache is the only source; it is filled with fixed values when simulation is switched on.
 * Switching simulation off replaces the cache so later reads go to the device.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO.Ports;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Measurements;
namespace Peldenor.Devices.Products.PX51Usbh
{
    [Ftd2xxProtocol("USBPX3")]
	public class PX51UsbhDevice : ProtocolDevice<PX51UsbhProtocol>
	{
		/// <summary>
		/// The cache is created before the factory so property access and the Simulate setter find
		/// a StateCache. The factory receives the serial settings: 115200 baud, 8 data bits, no
		/// parity, one stop bit and no handshake.
		/// </summary>
		public PX51UsbhDevice()
		{
		    this.stateCache = new StateCache();
			this.ProtocolFactory = new StreamProtocolFactory<PX51UsbhProtocol>
			{
			    SerialStreamConfiguration = new SerialStreamConfiguration()
			    {
			        BaudRate = 115200,
			        Parity = Parity.None,
			        DataBits = 8,
			        StopBits = StopBits.One,
			        Handshake = Handshake.None,
			        ReadTimeout = 5000,
			        WriteTimeout = 2000,
			        LatencyTimer = 8,
			    }
			};
		}

        /// <summary>
        /// Holds the last known device values. A null entry, or an empty one for the strings, means
        /// the value has not been read yet, and the matching getter will query the device.
        /// </summary>
        private class StateCache
        {
            public PX51UsbhProtocol.EnqResponse EnqResponse { get; set; }
            public string SerialNumber { get; set; }
            public string Units { get; set; }
            public int? NumberOfDecimalPlaces { get; set; }
            public int? IirFilter { get; set; }
            public int? MovingAverageFilter { get; set; }
            public int? BoxcarFilter { get; set; }
            public PX51UsbhProtocol.PX51SampleRate? SampleRate { get; set; }
            public double? RangeLow { get; set; }
            public double? RangeHigh { get; set; }
            public double? AlarmValue { get; set; }

            /// <summary>
            /// Fills every entry except AlarmValue. A simulated AlarmValue therefore comes back as
            /// 0, and any AlarmValue already cached from the device survives into simulation.
            /// </summary>
            internal void InitializeSimulatedValues()
            {
                this.EnqResponse = new PX51UsbhProtocol.EnqResponse()
                {
                    FirmwareName = "USBPX2",
                    FirmwareRevision = "0.10.13.0400",
                    ConfiguredRange = "0 to 100 PSI G"
                };
                this.SerialNumber = "000000";
                this.Units = "PSI G";
                this.NumberOfDecimalPlaces = 3;
                this.IirFilter = 0;
                this.MovingAverageFilter = 0;
                this.BoxcarFilter = 0;
                this.SampleRate = PX51UsbhProtocol.PX51SampleRate.Sps160;
                this.RangeLow = 0;
                this.RangeHigh = 100;
            }
        }

        private StateCache stateCache;

        /// <summary>
        /// Handlers are attached directly to the protocol's event, so this.Protocol must exist when
        /// subscribing or unsubscribing, and the device keeps no handler list of its own.
        /// </summary>
        public event EventHandler<PX51UsbhStreamPressureEventArgs> StreamPressureMeasurement
        {
            add { this.Protocol.StreamingMeasurementsReceived += value; }
            remove { this.Protocol.StreamingMeasurementsReceived -= value; }
        }

        public bool IsStreamingMeasurements
        {
            get
            {
                return this.Protocol.IsStreamingMeasurements;
            }
        }

        public int IirFilter
        {
            get
            {
                if (!Simulate)
                {
                    // With Cache off, every read goes to the device; with it on, only the first
                    // does. For example, two reads with Cache on make one ReadIirFilterValue call.
                    if (!Cache || !this.stateCache.IirFilter.HasValue)
                    {
                        this.stateCache.IirFilter = this.Protocol.ReadIirFilterValue();
                    }
                }
                // In simulation this is the value from InitializeSimulatedValues or from the last
                // setter call; .Value throws if the entry is still null.
                return this.stateCache.IirFilter.Value;
            }
            // The device write comes before the cache update, so a failing write leaves the
            // previous cached value in place. The same order holds for the other filter and
            // sample-rate setters.
            set
            {
                if (!Simulate)
                {
                    this.Protocol.WriteIirFilterValue(value);
                }
                this.stateCache.IirFilter = value;
            }
        }

        public int MovingAverageFilter
        {
            get
            {
                if (!Simulate)
                {
                    
                    if (!Cache || !this.stateCache.MovingAverageFilter.HasValue)
                    {
                        this.stateCache.MovingAverageFilter = this.Protocol.ReadMovingAverageFilterValue();
                    }
                }
                return this.stateCache.MovingAverageFilter.Value;
            }
            set
            {
                if (!Simulate)
                {
                    this.Protocol.WriteMovingAverageFilterValue(value);
                }
                this.stateCache.MovingAverageFilter = value;
            }
        }

        public int BoxcarFilter
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || !this.stateCache.BoxcarFilter.HasValue)
                    {
                        this.stateCache.BoxcarFilter = this.Protocol.ReadBoxcarFilterValue();
                    }
                }
                return this.stateCache.BoxcarFilter.Value;
            }
            set
            {
                if (!Simulate)
                {
                    this.Protocol.WriteBoxcarFilterValue(value);
                }
                this.stateCache.BoxcarFilter = value;
            }
        }

        public PX51UsbhProtocol.PX51SampleRate SampleRate
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || !this.stateCache.SampleRate.HasValue)
                    {
                        // The protocol returns a plain int that is cast to the enum; a number with
                        // no named member still casts without error.
                        this.stateCache.SampleRate = (PX51UsbhProtocol.PX51SampleRate)this.Protocol.ReadSampleRateValue();
                    }
                }
                return this.stateCache.SampleRate.Value;
            }
            set
            {
                if (!Simulate)
                {
                    // The enum goes to the device as its underlying integer.
                    this.Protocol.WriteSampleRateValue((int)value);
                }
                this.stateCache.SampleRate = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                if (!Simulate)
                {
                    // Emptiness, not only null, triggers a re-read, so an empty serial number is
                    // fetched again on every access even with Cache on.
                    if (!Cache || String.IsNullOrEmpty(this.stateCache.SerialNumber))
                    {
                        this.stateCache.SerialNumber = this.Protocol.ReadSerialNumber();
                    }
                }
                return this.stateCache.SerialNumber;
            }
        }

        public int DecimalPlaces
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || !this.stateCache.NumberOfDecimalPlaces.HasValue)
                    {
                        this.stateCache.NumberOfDecimalPlaces = this.Protocol.ReadNumberOfDecimalPlaces();
                    }
                }
                return this.stateCache.NumberOfDecimalPlaces.Value;
            }
        }

        public string Units
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || String.IsNullOrEmpty(this.stateCache.Units))
                    {
                        this.stateCache.Units = this.Protocol.ReadUnits();
                    }
                }
                return this.stateCache.Units;
            }
        }

        /// <summary>
        /// Goes through Units, so with Cache off each access to Uom or PressureReference costs a
        /// device read. The unit string has to be a key of PX51UsbhUom.StringToUnit.
        /// </summary>
        public IUom Uom
        {
            get { return PX51UsbhUom.StringToUnit[Units].StandardUnit; }
        }

        public PressureReference PressureReference
        {
            get { return PX51UsbhUom.StringToUnit[Units].PressureReference; }
        }

        public double RangeLow
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || !this.stateCache.RangeLow.HasValue)
                    {
                        this.stateCache.RangeLow = this.Protocol.ReadRangeLow();
                    }
                }
                return this.stateCache.RangeLow.Value;
            }
        }

        public double RangeHigh
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || !this.stateCache.RangeHigh.HasValue)
                    {
                        this.stateCache.RangeHigh = this.Protocol.ReadRangeHigh();
                    }
                }
                return this.stateCache.RangeHigh.Value;
            }
        }

        public double AlarmValue
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || !this.stateCache.AlarmValue.HasValue)
                    {
                        this.stateCache.AlarmValue = this.Protocol.ReadAlarmValue();
                    }
                }
                // GetValueOrDefault is used instead of .Value, so an unset alarm returns 0 rather
                // than throwing.
                return this.stateCache.AlarmValue.GetValueOrDefault();
            }
        }

        public PX51UsbhProtocol.EnqResponse EnqResponse
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || this.stateCache.EnqResponse == null)
                    {
                        this.stateCache.EnqResponse = this.Protocol.ReadEnq();
                    }
                }
                return this.stateCache.EnqResponse;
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
				// wasSimulating is read before the base value changes, so only a true-to-false
				// change discards the cache, while false-to-false keeps cached device values.
				// Every set to true reapplies the simulated defaults, overwriting any values
				// written while simulating.
				bool wasSimulating = base.Simulate;
				base.Simulate = value;
				if (value)
				{
				    this.stateCache.InitializeSimulatedValues();
				}
				else if (wasSimulating)
				{
				    this.stateCache = new StateCache();
				}
			}
		}

        public override void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            base.Initialize(resourceName, idQuery, reset, options);
        }

        public double ReadMeasurement()
        {
            if (Simulate)
            {
                // Returns 0.0 without touching the protocol.
                return 0.0;
            }
            else
            {
                return this.Protocol.ReadBinaryMeasurement();
            }
        }

        /// <summary>
        /// The unit and pressure reference still come from Units, so a simulated reading is 0 in
        /// whatever unit "PSI G" maps to.
        /// </summary>
        public Pressure ReadPressure()
        {
            var measurement = 0.0;
            if (!Simulate)
            {
                measurement = ReadMeasurement();
            }
            return new Pressure(measurement, this.Uom, this.PressureReference);
        }

        /// <exception cref="DeviceException">Streaming has not been supported or other problem occurs.</exception>
        public void StartStreaming()
        {
            // In simulation, start and stop return without calling the protocol, so no streaming
            // is started by this call.
            if (Simulate)
            {
                return;
            }
            this.Protocol.StartStreamingMeasurements();
        }

        public void StopStreaming()
        {
            if (Simulate)
            {
                return;
            }
            this.Protocol.StopStreamingMeasurements();
        }
	}
}
