/*
 * Represents one pressure device reached by unit address on a shared serial line and exposes its
 * settings as properties backed by PX409RS485Protocol calls, each of which carries the unit
 * address. The getters share one pattern. When the device is not simulating and either caching is
 * off or the cached slot is still null, the getter checks Initialized, queries the device, stores
 * the answer in the private StateCache and returns the cached slot. Setters write to the device
 * first and only then update the cache. Turning Simulate on fills the cache with fixed values, so
 * no property touches the protocol. ReadPressure combines one measurement with the unit data taken
 * from Units.
 */
using System;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.PX409RS485
{
    public class PX409RS485AddressedDevice : ProtocolDevice<PX409RS485Protocol>
    {
        /// <summary>
        /// Kept outside StateCache, so dropping the cache when simulation ends keeps the address.
        /// Every protocol call below uses it to select this unit.
        /// </summary>
        byte unitAddress;
        /// <summary>
        /// A null slot means "not read or set yet", which makes the matching getter query the
        /// device. The whole object is replaced when simulation is switched off, so the field
        /// cannot be readonly.
        /// </summary>
        StateCache stateCache = new StateCache();

        protected internal PX409RS485AddressedDevice(byte unitAddress, IStreamProtocolFactory<PX409RS485Protocol> protocolFactory)
        {
            this.unitAddress = unitAddress;
            ProtocolFactory = protocolFactory;
        }

        /// <summary>
        /// Seeds the cached serial number. With Cache on, SerialNumber then returns it before
        /// Initialize and without any device query.
        /// </summary>
        protected internal PX409RS485AddressedDevice(byte unitAddress, string serialNumber, IStreamProtocolFactory<PX409RS485Protocol> protocolFactory)
        {
            this.unitAddress = unitAddress;
            stateCache.SerialNumber = serialNumber;
            ProtocolFactory = protocolFactory;
        }

        public byte UnitAddress
        {
            get { return unitAddress; }
            set
            {
                // In simulation the new address is stored directly, with no Initialized check.
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();

                    // Gives the protocol both the current and the requested address and stores its
                    // return value, not value, so the field holds whatever address the protocol
                    // reports back.
                    unitAddress = Protocol.WriteUnitAddress(unitAddress, value);
                }
                else
                    unitAddress = value;
            }
        }

        public int IirFilter
        {
            get
            {
                // With Cache on, the device is queried once and later reads come from the cache
                // until a setter or a simulation change replaces the slot. With Cache off, every
                // read queries the device. A cached value is returned without checking
                // Initialized.
                if (!Simulate && (!Cache || stateCache.IirFilter == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.IirFilter = Protocol.ReadIirFilterValue(UnitAddress);
                }

                // The nullable cast throws InvalidOperationException if the slot is still null
                // when the query was skipped, which is while simulating with nothing stored.
                return (int)stateCache.IirFilter;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    // The device write comes before the cache update, so if the write throws, the
                    // cache keeps the last confirmed value.
                    Protocol.WriteIirFilterValue(UnitAddress, value);
                }

                // In simulation this store is the setter's only effect, and later getters return
                // it.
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


                    stateCache.MovingAverageFilter = Protocol.ReadMovingAverageFilterValue(UnitAddress);
                }

                return (int)stateCache.MovingAverageFilter;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteMovingAverageFilterValue(UnitAddress, value);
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


                    stateCache.BoxcarFilter = Protocol.ReadBoxcarFilterValue(UnitAddress);
                }

                return (int)stateCache.BoxcarFilter;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteBoxcarFilterValue(UnitAddress, value);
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


                    // The raw number from the device is cast straight to PX409SampleRate with no
                    // range check, so an undefined number becomes an unnamed enum value.
                    stateCache.SampleRate = (PX409RS485Protocol.PX409SampleRate)Protocol.ReadUpdateRateValue(UnitAddress);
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
                    Protocol.WriteUpdateRateValue(UnitAddress, (int) value);
                }

                stateCache.SampleRate = value;
            }
        }

        public bool IsShuntEnabled
        {
            get
            {
                if (!Simulate && (!Cache || stateCache.ShuntStatus == null))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.ShuntStatus = Protocol.ReadShuntStatus(UnitAddress);
                }

                return (bool)stateCache.ShuntStatus;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteShuntStatus(UnitAddress, value);
                }

                stateCache.ShuntStatus = value;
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


                    stateCache.IsTerminationResistorEnabled = Protocol.ReadTerminationResistorStatus(UnitAddress);
                }

                return (bool)stateCache.IsTerminationResistorEnabled;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteTerminationResistorStatus(UnitAddress, value);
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


                    stateCache.IsAnalogOutputEnabled = Protocol.ReadAnalogOutputStatus(UnitAddress);
                }

                return (bool)stateCache.IsAnalogOutputEnabled;
            }
            set
            {
                if (!Simulate)
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    Protocol.WriteAnalogOutputStatus(UnitAddress, value);
                }

                stateCache.IsAnalogOutputEnabled = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                // With Cache on, a serial seeded by the constructor is returned without Initialize
                // and without a device query, so devices created from detection replies report
                // their serial at once.
                if (!Simulate && (!Cache || stateCache.SerialNumber == null))
                {
                    if (!Initialized && stateCache.SerialNumber == null)
                        throw MustBeInitializedException();

                    stateCache.SerialNumber = Protocol.ReadSerialNumber(UnitAddress);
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


                    stateCache.NumberOfDecimalPlaces = Protocol.ReadNumberOfDecimalPlaces(UnitAddress);
                }

                return (int)stateCache.NumberOfDecimalPlaces;
            }
        }

        public string Units
        {
            get
            {
                // Uses IsNullOrEmpty rather than a null check, so an empty units string is read
                // again from the device on the next access even with Cache on.
                if (!Simulate && (!Cache || string.IsNullOrEmpty(stateCache.Units)))
                {
                    if (!Initialized)
                        throw MustBeInitializedException();


                    stateCache.Units = Protocol.ReadUnits(UnitAddress);
                }

                return stateCache.Units;
            }
        }

        public IUom Uom
        {
            // Looks the current Units text up in PX409RS485Uom.StringToUnit. With Cache off, each
            // access therefore queries the units from the device first.
            get { return PX409RS485Uom.StringToUnit[Units].StandardUnit; }
        }

        public PressureReference PressureReference
        {
            // Same lookup as Uom, but takes the pressure reference from the entry.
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


                    stateCache.RangeLow = Protocol.ReadRangeLow(UnitAddress);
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


                    stateCache.RangeHigh = Protocol.ReadRangeHigh(UnitAddress);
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


                    stateCache.AlarmValue = Protocol.ReadAlarmValue(UnitAddress);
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


                    // The whole ENQ reply object is cached, so later cached reads hand callers the
                    // same instance.
                    stateCache.EnqResponse = Protocol.ReadEnq(UnitAddress);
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


                    stateCache.RSMode = Protocol.ReadRSMode(UnitAddress);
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

                // Turning simulation on overwrites the cache, putting the current unit address
                // into EnqResponse. Turning it off after simulating discards the cache, so
                // simulated values are never reported as device readings. Setting false when
                // already false keeps the cached device values.
                if (value)
                    stateCache.InitializeSimulatedValues(UnitAddress);
                else if (wasSimulating)
                    stateCache = new StateCache();
            }
        }

        /// <summary>
        /// Defers entirely to the base initialization.
        /// </summary>
        public override void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            base.Initialize(resourceName, idQuery, reset, options);
        }
        #endregion

        public double ReadMeasurement()
        {
            // Checks Initialized even in simulation, unlike the property getters, so a simulated
            // measurement still needs Initialize.
            if (!Initialized)
                throw MustBeInitializedException();

            // Simulation always reads 0.
            if (Simulate)
                return 0;

            return Protocol.ReadBinaryMeasurement(UnitAddress);
        }

        public Pressure ReadPressure()
        {
            if (!Initialized)
                throw MustBeInitializedException();

            // Stays 0 in simulation. Uom and PressureReference then come from the simulated Units.
            double value = 0;

            if (!Simulate)
                value = ReadMeasurement();

            return new Pressure(value, Uom, PressureReference);
        }

        public override void Close()
        {
            // Releases only the protocol reference and the flag. stateCache and unitAddress stay,
            // so with Cache on, values already read are still returned and are not refreshed by a
            // later Initialize.
            Protocol = null;
            Initialized = false;
        }

        /// <summary>
        /// Builds the exception rather than throwing it. Callers write throw
        /// MustBeInitializedException(), so the stack trace starts at the member that failed.
        /// </summary>
        protected static InvalidOperationException MustBeInitializedException()
        {
            return new InvalidOperationException("Device must be initialized.");
        }

        class StateCache
        {
            public PX409RS485Protocol.EnqResponse EnqResponse {get; set;}
            public string SerialNumber { get; set; }
            public string Units { get; set; }
            public int? NumberOfDecimalPlaces { get; set; }
            public PX409RS485Protocol.RSMode? RSMode { get; set; }
            public int? IirFilter { get; set; }
            public int? MovingAverageFilter { get; set; }
            public int? BoxcarFilter { get; set; }
            public PX409RS485Protocol.PX409SampleRate? SampleRate { get; set; }
            public double? RangeLow {get; set; }
            public double? RangeHigh {get; set; }
            public bool? ShuntStatus { get; set; }
            public double? AlarmValue {get; set; }
            public bool? IsTerminationResistorEnabled { get; set; }
            public bool? IsAnalogOutputEnabled {get; set; }

            /// <summary>
            /// Sets all fifteen slots, so no getter meets a null cast while simulating after this
            /// runs. The address argument is copied into EnqResponse so that it agrees with
            /// UnitAddress.
            /// </summary>
            public void InitializeSimulatedValues(byte address)
            {
                EnqResponse = new PX409RS485Protocol.EnqResponse()
                {
                    Address = address,
                    FirmwareName = "USBPX485",
                    FirmwareRevision = "0.1.15.0101",
                    ConfiguredRange = "0 to 100 PSI G"
                };

                SerialNumber = "000000";
                Units = "PSI G";
                NumberOfDecimalPlaces = 3;
                RSMode = PX409RS485Protocol.RSMode.RS485MultiChannel;
                IirFilter = 0;
                MovingAverageFilter = 0;
                BoxcarFilter = 0;
                SampleRate = PX409RS485Protocol.PX409SampleRate.Sps80;
                RangeLow = 0;
                RangeHigh = 100;
                AlarmValue = 10;
                IsTerminationResistorEnabled = false;
                IsAnalogOutputEnabled = true;
                ShuntStatus = false;
            }
        }
    }
}
