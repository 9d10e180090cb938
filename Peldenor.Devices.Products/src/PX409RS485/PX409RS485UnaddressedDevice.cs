/*
 * Represents a single pressure device addressed without a unit address and exposes cached settings
 * whose protocol calls take no address. Getters query the protocol when not simulating and either
 * caching is off or the slot is null, then store the answer in StateCache and return it. Setters
 * write to the device before the cache. The class adds continuous streaming: StartStreaming and
 * StopStreaming drive the protocol, and StreamPressureMeasurement passes handlers straight to the
 * protocol's event. Initialize also brings the device to its user prompt.
 */
using System;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.PX409RS485
{
    public class PX409RS485UnaddressedDevice : ProtocolDevice<PX409RS485Protocol>
    {
        /// <summary>
        /// A null slot means "not read or set yet". The whole object is replaced when simulation is
        /// switched off.
        /// </summary>
        StateCache stateCache = new StateCache();

        protected internal PX409RS485UnaddressedDevice(IStreamProtocolFactory<PX409RS485Protocol> protocolFactory)
        {
            ProtocolFactory = protocolFactory;
        }

        /// <summary>
        /// Seeds the cached serial number, so with Cache on SerialNumber returns it without a
        /// device query.
        /// </summary>
        protected internal PX409RS485UnaddressedDevice(string serialNumber, IStreamProtocolFactory<PX409RS485Protocol> protocolFactory)
        {
            stateCache.SerialNumber = serialNumber;
            ProtocolFactory = protocolFactory;
        }

        /// <summary>
        /// Handlers are attached to the Protocol object itself rather than kept by this device, so
        /// they belong to whichever Protocol instance is current at the time of subscribing.
        /// </summary>
        public event EventHandler<PX409RS485StreamPressureEventArgs> StreamPressureMeasurement
        {
            add { Protocol.StreamingMeasurementsReceived += value; }
            remove { Protocol.StreamingMeasurementsReceived -= value; }
        }

        /// <summary>
        /// Reports the protocol's streaming flag directly. It is neither cached nor simulated.
        /// </summary>
        public bool IsStreamingMeasurements
        {
            get { return Protocol.IsStreamingMeasurements; }
        }

        public byte UnitAddress
        {
            get
            {
                // The address is cached like the other settings but read and written without an
                // Initialized check. In simulation it is 123, from InitializeSimulatedValues.
                if (!Simulate && (!Cache || stateCache.UnitAddress == null))
                    stateCache.UnitAddress = Protocol.ReadUnitAddress();

                return (byte)stateCache.UnitAddress;
            }
            set
            {
                // Writes the new address before caching it, so a failed write leaves the old
                // cached address in place.
                if (!Simulate)
                    Protocol.WriteUnitAddress(value);

                stateCache.UnitAddress = value;
            }
        }

        public int IirFilter
        {
            get
            {
                // With Cache on, the device is read once and later reads come from the cache until
                // a setter or a simulation change replaces the slot. With Cache off, each read
                // queries the device. A cached value is returned without checking Initialized.
                if(!Simulate && (!Cache || stateCache.IirFilter == null))
                {
                    if(!Initialized)
                        throw MustBeInitializedException();


                    stateCache.IirFilter = Protocol.ReadIirFilterValue();
                }

                // The nullable cast throws InvalidOperationException if the slot is still null
                // when the query was skipped, which is only while simulating with nothing stored.
                return (int) stateCache.IirFilter;
            }
            set
            {
                if(!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    // The device write precedes the cache update, so if the write throws, the
                    // cached value stays the last one confirmed.
                    Protocol.WriteIirFilterValue(value);
                }

                // In simulation this store is the setter's only effect.
                stateCache.IirFilter = value;
            }
        }

        public int MovingAverageFilter
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.MovingAverageFilter == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.MovingAverageFilter = Protocol.ReadMovingAverageFilterValue();
                }

                return (int)stateCache.MovingAverageFilter;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteMovingAverageFilterValue(value);
                }

                stateCache.MovingAverageFilter = value;
            }
        }

        public int BoxcarFilter
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.BoxcarFilter == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.BoxcarFilter = Protocol.ReadBoxcarFilterValue();
                }

                return (int)stateCache.BoxcarFilter;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteBoxcarFilterValue(value);
                }

                stateCache.BoxcarFilter = value;
            }
        }

        public PX409RS485Protocol.PX409SampleRate SampleRate
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.SampleRate == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    // The raw number is cast to PX409SampleRate with no range check, so an
                    // undefined number becomes an unnamed enum value.
                    stateCache.SampleRate = (PX409RS485Protocol.PX409SampleRate)Protocol.ReadSampleRateValue();
                }

                return (PX409RS485Protocol.PX409SampleRate)stateCache.SampleRate;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    // Sends the enum's underlying integer.
                    Protocol.WriteSampleRateValue((int) value);
                }

                stateCache.SampleRate = value;
            }
        }

        public bool IsTerminationResistorEnabled
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.IsTerminationResistorEnabled == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.IsTerminationResistorEnabled = Protocol.ReadTerminationResistorStatus();
                }

                return (bool) stateCache.IsTerminationResistorEnabled;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteTerminationResistorStatus(value);
                }

                stateCache.IsTerminationResistorEnabled = value;
            }
        }

        public bool IsAnalogOutputEnabled
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.IsAnalogOutputEnabled == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.IsAnalogOutputEnabled = Protocol.ReadAnalogOutputStatus();
                }

                return (bool)stateCache.IsAnalogOutputEnabled;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteAnalogOutputStatus(value);
                }

                stateCache.IsAnalogOutputEnabled = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                // With Cache on, a serial passed to the constructor is returned without Initialize
                // and without a device query.
                if (!Simulate && (!Cache || stateCache.SerialNumber == null))
                {
                    if(!Initialized && stateCache.SerialNumber == null)
                        throw MustBeInitializedException();


                    stateCache.SerialNumber = Protocol.ReadSerialNumber();
                }
                
                return stateCache.SerialNumber;
            }
        }

        public int DecimalPlaces
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.NumberOfDecimalPlaces == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.NumberOfDecimalPlaces = Protocol.ReadNumberOfDecimalPlaces();
                }

                return (int)stateCache.NumberOfDecimalPlaces;
            }
        }

        public string Units
        {
            get
            {
                // IsNullOrEmpty makes an empty units string count as unread, so it is fetched
                // again even with Cache on.
                if (!Simulate && (!Cache || string.IsNullOrEmpty(stateCache.Units)))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.Units = Protocol.ReadUnits();
                }

                return stateCache.Units;
            }
        }

        public IUom Uom
        {
            // Looks the current Units text up in PX409RS485Uom.StringToUnit. With Cache off, each
            // access therefore reads the units from the device first.
            get { return PX409RS485Uom.StringToUnit[Units].StandardUnit; }
        }

        public PressureReference PressureReference
        {
            // Same lookup as Uom, but takes the entry's pressure reference.
            get { return PX409RS485Uom.StringToUnit[Units].PressureReference; }
        }

        public double RangeLow
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.RangeLow == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.RangeLow = Protocol.ReadRangeLow();
                }

                return (double)stateCache.RangeLow;
            }
        }

        public double RangeHigh
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.RangeHigh == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.RangeHigh = Protocol.ReadRangeHigh();
                }

                return (double)stateCache.RangeHigh;
            }
        }

        public double AlarmValue
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.AlarmValue == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.AlarmValue = Protocol.ReadAlarmValue();
                }

                return (double)stateCache.AlarmValue;
            }
        }

        public PX409RS485Protocol.EnqResponse EnqResponse
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.EnqResponse == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    // The whole ENQ reply object is cached, so later cached reads return the same
                    // instance.
                    stateCache.EnqResponse = Protocol.ReadEnq();
                }

                return stateCache.EnqResponse;
            }
        }

        public PX409RS485Protocol.RSMode RSMode
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.RSMode == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.RSMode = Protocol.ReadRSMode();
                }

                return (PX409RS485Protocol.RSMode) stateCache.RSMode;
            }
        }

        #region Overrides of Device

        public override bool Simulate
        {
            get
            {
                return base.Simulate;
            }
            set
            {
                // Records the old mode so that leaving simulation can be told apart from setting
                // false twice.
                bool wasSimulating = base.Simulate;
                base.Simulate = value;

                // Turning simulation on overwrites the cache with fixed values. Turning it off
                // after simulating discards the cache, so simulated values are not reported as
                // device readings. Setting false when already false keeps the cached device
                // values.
                if (value)
                    stateCache.InitializeSimulatedValues();
                else if (wasSimulating)
                    stateCache = new StateCache();
            }
        }

        public override void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            // Runs the base initialization before the user-prompt step below, which calls Protocol
            // and is skipped in simulation.
            base.Initialize(resourceName, idQuery, reset, options);

            // Cycle into user mode to ensure we are there.
            if (!Simulate)
                Protocol.GetToUserPrompt();
        }

        public override void Close()
        {
            // Releases only the protocol reference and the flag. stateCache stays, so with Cache
            // on, values already read are still returned.
            Protocol = null;
            Initialized = false;
        }

        #endregion

        public double ReadMeasurement()
        {
            // Simulation returns 0 without requiring Initialize.
            if (Simulate)
                return 0;

            return Protocol.ReadBinaryMeasurement();
        }

        public Pressure ReadPressure()
        {
            // Stays 0 in simulation. Uom and PressureReference then come from the simulated Units.
            double value = 0;

            if (!Simulate)
                value = ReadMeasurement();

            return new Pressure(value, Uom, PressureReference);
        }

        public void StartStreaming()
        {
            // Both streaming calls return at once in simulation. The streaming state itself lives
            // in the protocol and is reported by IsStreamingMeasurements.
            if (Simulate)
                return;

            Protocol.StartStreamingMeasurements();
        }

        public void StopStreaming()
        {
            if (Simulate)
                return;

            Protocol.StopStreamingMeasurements();
        }

        /// <summary>
        /// Builds the exception rather than throwing it, so the throw and its stack trace start at
        /// the calling property.
        /// </summary>
        protected static InvalidOperationException MustBeInitializedException()
        {
            return new InvalidOperationException("Device must be initialized.");
        }

        /// <summary>
        /// Unlike the addressed device's cache, this one holds the unit address and has no shunt
        /// slot.
        /// </summary>
        class StateCache
        {
            public PX409RS485Protocol.EnqResponse EnqResponse {get; set;}
            public string SerialNumber { get; set; }
            public string Units { get; set; }
            public int? NumberOfDecimalPlaces { get; set; }
            public byte? UnitAddress { get; set; }
            public PX409RS485Protocol.RSMode? RSMode { get; set; }
            public int? IirFilter { get; set; }
            public int? MovingAverageFilter { get; set; }
            public int? BoxcarFilter { get; set; }
            public PX409RS485Protocol.PX409SampleRate? SampleRate { get; set; }
            public double? RangeLow {get; set; }
            public double? RangeHigh {get; set; }
            public double? AlarmValue {get; set; }
            public bool? IsTerminationResistorEnabled { get; set; }
            public bool? IsAnalogOutputEnabled {get; set; }

            /// <summary>
            /// Sets all fifteen slots, so no getter meets a null cast while simulating after this
            /// runs. The simulated unit uses address 123 and RS232 mode, and EnqResponse leaves
            /// Address unset.
            /// </summary>
            public void InitializeSimulatedValues()
            {
                EnqResponse = new PX409RS485Protocol.EnqResponse()
                {
                    FirmwareName = "485PX1",
                    FirmwareRevision = "1.1.14.1010",
                    ConfiguredRange = "0 to 100 PSI G"
                };

                SerialNumber = "000000";
                Units = "PSI G";
                NumberOfDecimalPlaces = 3;
                UnitAddress = 123;
                RSMode = PX409RS485Protocol.RSMode.RS232;
                IirFilter = 0;
                MovingAverageFilter = 0;
                BoxcarFilter = 0;
                SampleRate = PX409RS485Protocol.PX409SampleRate.Sps160;
                RangeLow = 0;
                RangeHigh = 100;
                AlarmValue = 10;
                IsTerminationResistorEnabled = false;
                IsAnalogOutputEnabled = true;
            }
        }
    }
}
