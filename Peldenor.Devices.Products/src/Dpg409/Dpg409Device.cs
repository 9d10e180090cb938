/*
 * Exposes the settings and readings of a DPG409 gauge as properties that read from and write to
 * the device through a Dpg409Protocol made by a serial stream factory, with a private StateCache
 * holding the last known value of each setting. A getter goes to the device only when simulation
 * is off and either caching is off or its cache slot is empty; otherwise it answers from the
 * cache. A setter writes to the device first, a step skipped when simulating, and then records the
 * value in the cache. Turning simulation on fills the cache with fixed sample values, and turning
 * it off again discards them so later reads go back to the device. Unit-of-measure properties
 * translate the device's codes to the shared measurement types, using the Dpg409DisplayUom table
 * for display units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldenor.Devices.IO.Ftd2xx;

namespace Peldenor.Devices.Products.Dpg409
{
    [Ftd2xxProtocol("DPG-?409")]
    public class Dpg409Device : ProtocolDevice<Dpg409Protocol>
    {
        /// <summary>
        /// Creates the empty cache and configures the protocol factory for a serial link at 9600
        /// baud, 8 data bits, no parity, one stop bit and no handshake, with read and write
        /// timeouts of 5000 and 2000 as SerialStreamConfiguration takes them.
        /// </summary>
        public Dpg409Device()
        {
            this.stateCache = new StateCache();

            this.ProtocolFactory = new StreamProtocolFactory<Dpg409Protocol>
            {
                SerialStreamConfiguration = new SerialStreamConfiguration
                {
                    BaudRate = 9600,
                    Parity = System.IO.Ports.Parity.None,
                    DataBits = 8,
                    StopBits = System.IO.Ports.StopBits.One,
                    Handshake = System.IO.Ports.Handshake.None,
                    ReadTimeout = 5000,
                    WriteTimeout = 2000
                }
            };
        }

        /// <summary>
        /// Last value read from or written to the device, one slot per setting. A null slot means
        /// the setting has not been read since this instance was created, so its getter queries the
        /// device even when Cache is on. Replaced with a fresh instance when simulation is switched
        /// off.
        /// </summary>
        private StateCache stateCache;

        /// <summary>
        /// Enquiry response from the device; being a reference type, its slot is tested for null
        /// rather than HasValue, and in simulation it returns the sample response built by
        /// InitializeSimulatedValues.
        /// </summary>
        public DpgEnquiryResponse Enq
        {
            get
            {
                // The device is queried only outside simulation, and then only when caching is
                // disabled or nothing is cached yet; with Cache off every get is a round trip to
                // the device, and the getters below follow the same rule.
                if (!this.Simulate)
                {
                    if (!this.Cache || (this.stateCache.Enq == null))
                    {
                        this.stateCache.Enq = this.Protocol.ReadEnq();
                    }
                }

                return this.stateCache.Enq;
            }
        }

        /// <summary>
        /// Transducer range, unit and type have no setter, so outside simulation they come only
        /// from the device and, with caching on, are read once per cache instance.
        /// </summary>
        public double TransducerRangeLow
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.TransducerRangeLow.HasValue)
                    {
                        this.stateCache.TransducerRangeLow =
                            this.Protocol.ReadTransducerRangeLow();
                    }
                }

                // When simulating, the value comes solely from the cache; the nullable .Value
                // throws InvalidOperationException on an empty slot, which
                // InitializeSimulatedValues prevents by filling every slot.
                return this.stateCache.TransducerRangeLow.Value;
            }
        }

        public double TransducerRangeHigh
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.TransducerRangeHigh.HasValue)
                    {
                        this.stateCache.TransducerRangeHigh =
                            this.Protocol.ReadTransducerRangeHigh();
                    }
                }

                return this.stateCache.TransducerRangeHigh.Value;
            }
        }

        public DpgTransducerUnit TransducerUnitOfMeasure
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.TransducerUnitOfMeasure.HasValue)
                    {
                        this.stateCache.TransducerUnitOfMeasure =
                            this.Protocol.ReadTransducerUnit();
                    }
                }

                return this.stateCache.TransducerUnitOfMeasure.Value;
            }
        }

        /// <summary>
        /// Derived on each call from TransducerUnitOfMeasure, so it reaches the device under the
        /// same cache rules; only PSI and inH20 have a mapping, and any other unit raises
        /// DeviceException rather than returning a default.
        /// </summary>
        public Peldenor.Measurements.IUom TransducerUom
        {
            get
            {
                switch (this.TransducerUnitOfMeasure)
                {
                    case DpgTransducerUnit.PSI:
                        return Peldenor.Measurements.PressureUom.Psi;

                    case DpgTransducerUnit.inH20:
                        return Peldenor.Measurements.PressureUom.InchesOfWaterAt20C;

                    default:
                        throw new DeviceException("Unknown transducer unit of measure.");
                }
            }
        }

        public DpgTransducerType TransducerType
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.TransducerType.HasValue)
                    {
                        this.stateCache.TransducerType =
                            this.Protocol.ReadTransducerType();
                    }
                }

                return this.stateCache.TransducerType.Value;
            }
        }

        /// <summary>
        /// Maps each of the four transducer types one to one onto PressureReference, with Gage
        /// becoming Gauge; any other value throws InvalidOperationException.
        /// </summary>
        public Peldenor.Measurements.PressureReference TransducerPressureReference
        {
            get
            {
                switch (this.TransducerType)
                {
                    case DpgTransducerType.Absolute:
                        return Peldenor.Measurements.PressureReference.Absolute;
                    case DpgTransducerType.Differential:
                        return Peldenor.Measurements.PressureReference.Differential;
                    case DpgTransducerType.Gage:
                        return Peldenor.Measurements.PressureReference.Gauge;
                    case DpgTransducerType.Vacuum:
                        return Peldenor.Measurements.PressureReference.Vacuum;
                    default:
                        throw new InvalidOperationException("Unknown transducer type.");
                }
            }
        }

        public DpgDisplayUnit DisplayUnitOfMeasure
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.DisplayUnitOfMeasure.HasValue)
                    {
                        this.stateCache.DisplayUnitOfMeasure = this.Protocol.ReadDisplayUnit();
                    }
                }

                return this.stateCache.DisplayUnitOfMeasure.Value;
            }
            // Writes to the device before updating the cache, so if the write throws the cache
            // keeps its previous value; in simulation only the cache changes. Every setter in this
            // class keeps this order.
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteDisplayUnit(value);
                }

                this.stateCache.DisplayUnitOfMeasure = value;
            }
        }

        /// <summary>
        /// Yields one entry per row of the display-unit table, so each of the six units appears
        /// four times, once per pressure reference.
        /// </summary>
        public IEnumerable<Peldenor.Measurements.IUom> SupportedDisplayUom
        {
            get
            {
                return
                    from du in Dpg409DisplayUom.StringToUnit.Values
                    select du.StandardUnit;
            }
        }

        public Peldenor.Measurements.IUom DisplayUom
        {
            get
            {
                // Finds a table row whose numeric Code equals the display unit's integer value.
                // Four rows share each code, one per pressure reference, but they carry the same
                // StandardUnit, so whichever row FirstOrDefault returns gives the same answer;
                // code 4, for example, matches barA, barD, barG and barV, all of them Bar.
                var result = (from u in Dpg409DisplayUom.StringToUnit.Values
                              where u.Code == (int)this.DisplayUnitOfMeasure
                              select u).FirstOrDefault();

                // No row carries that code, so the device's display unit has no standard
                // equivalent in the table.
                if (result == null)
                    throw new InvalidOperationException("Unknown display unit.");

                return result.StandardUnit;
            }
            set
            {
                // Null is rejected here because the failed lookup below would otherwise
                // dereference value.Abbreviation while building its message.
                if (value == null)
                    throw new ArgumentException("value");

                // Matches with ==, which on the IUom interface type compares references, so value
                // must be the same instance as the PressureUom member stored in the table; for
                // PressureUom.Bar the first matching row has Code 4.
                var result = (from u in Dpg409DisplayUom.StringToUnit.Values
                              where u.StandardUnit == value
                              select u).FirstOrDefault();

                if (result == null)
                    throw new ArgumentException(
                        string.Format("{0} is not a supported unit of measure.",
                            value.Abbreviation));

                // The code is cast to DpgDisplayUnit and sent through the DisplayUnitOfMeasure
                // setter, so the device write and the cache update happen in one place.
                this.DisplayUnitOfMeasure = (DpgDisplayUnit)result.Code;
            }
        }

        public DpgDisplayResolution DisplayResolution
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.DisplayResolution.HasValue)
                    {
                        this.stateCache.DisplayResolution = this.Protocol.ReadDisplayResolution();
                    }
                }

                return this.stateCache.DisplayResolution.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteDisplayResolution(value);
                }

                this.stateCache.DisplayResolution = value;
            }
        }

        public TimeSpan SamplingRate
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.SamplingRate.HasValue)
                    {
                        this.stateCache.SamplingRate = this.Protocol.ReadSamplingRate();
                    }
                }

                return this.stateCache.SamplingRate.Value;
            }
            // Unlike the other setters, the cache is filled by reading the rate back from the
            // device after writing, so it holds what the device reports rather than the requested
            // value; only in simulation is the requested value stored directly.
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteSamplingRate(value);

                    this.stateCache.SamplingRate = this.Protocol.ReadSamplingRate();
                }
                else
                {
                    this.stateCache.SamplingRate = value;
                }
            }
        }

        public int WirelessTransmissionRate
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.WirelessTransmissionRate.HasValue)
                    {
                        this.stateCache.WirelessTransmissionRate =
                            this.Protocol.ReadWirelessTransmissionRate();
                    }
                }

                return this.stateCache.WirelessTransmissionRate.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteWirelessTransmissionRate(value);
                }

                this.stateCache.WirelessTransmissionRate = value;
            }
        }

        public int WirelessAddress
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.WirelessAddress.HasValue)
                    {
                        this.stateCache.WirelessAddress =
                            this.Protocol.ReadWirelessAddress();
                    }
                }

                return this.stateCache.WirelessAddress.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteWirelessAddress(value);
                }

                this.stateCache.WirelessAddress = value;
            }
        }

        /// <summary>
        /// The alarm limits, deadband and scale limits are stored exactly as written; nothing here
        /// checks that low is below high or that a value lies inside the transducer range.
        /// </summary>
        public double AlarmLow
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.AlarmLow.HasValue)
                    {
                        this.stateCache.AlarmLow = this.Protocol.ReadAlarmLow();
                    }
                }

                return this.stateCache.AlarmLow.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteAlarmLow(value);
                }

                this.stateCache.AlarmLow = value;
            }
        }

        public double AlarmHigh
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.AlarmHigh.HasValue)
                    {
                        this.stateCache.AlarmHigh = this.Protocol.ReadAlarmHigh();
                    }
                }

                return this.stateCache.AlarmHigh.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteAlarmHigh(value);
                }

                this.stateCache.AlarmHigh = value;
            }
        }

        public double AlarmDeadband
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.AlarmDeadband.HasValue)
                    {
                        this.stateCache.AlarmDeadband = this.Protocol.ReadAlarmDeadBand();
                    }
                }

                return this.stateCache.AlarmDeadband.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteAlarmDeadBand(value);
                }

                this.stateCache.AlarmDeadband = value;
            }
        }

        public bool IsAlarmEnabled
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.AlarmStatus.HasValue)
                    {
                        this.stateCache.AlarmStatus = this.Protocol.IsAlarmOn();
                    }
                }

                return this.stateCache.AlarmStatus.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.ControlAlarm(value);
                }

                this.stateCache.AlarmStatus = value;
            }
        }

        public bool IsAlarmDisplayEnabled
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.AlarmDisplayStatus.HasValue)
                    {
                        this.stateCache.AlarmDisplayStatus =
                            this.Protocol.IsAlarmDisplayed();
                    }
                }

                return this.stateCache.AlarmDisplayStatus.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.ControlAlarmDisplay(value);
                }

                this.stateCache.AlarmDisplayStatus = value;
            }
        }

        public double ScaleLow
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.ScaleLow.HasValue)
                    {
                        this.stateCache.ScaleLow = this.Protocol.ReadScaleLow();
                    }
                }

                return this.stateCache.ScaleLow.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteScaleLow(value);
                }

                this.stateCache.ScaleLow = value;
            }
        }

        public double ScaleHigh
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.ScaleHigh.HasValue)
                    {
                        this.stateCache.ScaleHigh = this.Protocol.ReadScaleHigh();
                    }
                }

                return this.stateCache.ScaleHigh.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteScaleHigh(value);
                }

                this.stateCache.ScaleHigh = value;
            }
        }

        /// <summary>
        /// The cached OutputMode is kept apart from the output mode carried in the Enq response,
        /// and writing here does not change Enq.
        /// </summary>
        public DpgOutputMode OutputMode
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.OutputMode.HasValue)
                    {
                        this.stateCache.OutputMode = this.Protocol.ReadOutputMode();
                    }
                }

                return this.stateCache.OutputMode.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteOutputMode(value);
                }

                this.stateCache.OutputMode = value;
            }
        }

        public bool IsFrontPanelEnabled
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.FrontPanelStatus.HasValue)
                    {
                        this.stateCache.FrontPanelStatus = this.Protocol.IsFrontPanelEnabled();
                    }
                }

                return this.stateCache.FrontPanelStatus.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.ControlFrontPanel(value);
                }

                this.stateCache.FrontPanelStatus = value;
            }
        }

        public bool IsBargraphDisplayed
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.BargraphDisplayStatus.HasValue)
                    {
                        this.stateCache.BargraphDisplayStatus = this.Protocol.IsBargraphDisplayed();
                    }
                }

                return this.stateCache.BargraphDisplayStatus.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.ControlBargraphDisplay(value);
                }

                this.stateCache.BargraphDisplayStatus = value;
            }
        }

        public DpgBacklightIntensity BacklightIntensity
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.BacklightIntensity.HasValue)
                    {
                        this.stateCache.BacklightIntensity =
                            this.Protocol.ReadBacklightIntensity();
                    }
                }

                return this.stateCache.BacklightIntensity.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteBacklightIntensity(value);
                }

                this.stateCache.BacklightIntensity = value;
            }
        }

        public DpgBacklightTimeoutWhenPowered BacklightTimeoutWhenPowered
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.BacklightTimeoutWhenPowered.HasValue)
                    {
                        this.stateCache.BacklightTimeoutWhenPowered =
                            this.Protocol.ReadBacklightTimeoutWhenPowered();
                    }
                }

                return this.stateCache.BacklightTimeoutWhenPowered.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteBacklightTimeoutWhenPowered(value);
                }

                this.stateCache.BacklightTimeoutWhenPowered = value;
            }
        }

        public DpgBacklightTimeoutWhenNotPowered BacklightTimeoutWhenNotPowered
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || !this.stateCache.BacklightTimeoutWhenNotPowered.HasValue)
                    {
                        this.stateCache.BacklightTimeoutWhenNotPowered =
                            this.Protocol.ReadBacklightTimeoutWhenNotPowered();
                    }
                }

                return this.stateCache.BacklightTimeoutWhenNotPowered.Value;
            }
            set
            {
                if (!this.Simulate)
                {
                    this.Protocol.WriteBacklightTimeoutWhenNotPowered(value);
                }

                this.stateCache.BacklightTimeoutWhenNotPowered = value;
            }
        }

        /// <summary>
        /// Overridden so that entering or leaving simulation also resets the cache.
        /// </summary>
        public override bool Simulate
        {
            get
            {
                return base.Simulate;
            }
            set
            {
                // The previous mode is captured before the base property changes, so leaving
                // simulation can be told apart from setting false while already live.
                bool wasSimulating = base.Simulate;
                base.Simulate = value;

                // Switching on, even when already simulating, overwrites every slot with the
                // sample values, including values read from the device or set during simulation.
                // Switching off after simulating replaces the cache with an empty one so no sample
                // value is taken for device state; setting false while already live keeps the
                // existing cache.
                if (value)
                    this.stateCache.InitializeSimulatedValues();
                else if (wasSimulating)
                    this.stateCache = new StateCache();
            }
        }

        /// <summary>
        /// Forwards to Protocol.SaveSettings outside simulation and does nothing while simulating.
        /// </summary>
        public void SaveSettings()
        {
            if (!this.Simulate)
            {
                this.Protocol.SaveSettings();
            }
        }

        /// <summary>
        /// Plain holder of one slot per device setting; it does no validation and never talks to
        /// the device itself.
        /// </summary>
        private class StateCache
        {
            public DpgEnquiryResponse Enq { get; set; }
            public DpgDisplayResolution? DisplayResolution { get; set; }
            public TimeSpan? SamplingRate { get; set; }
            public int? WirelessTransmissionRate { get; set; }
            public int? WirelessAddress { get; set; }
            public double? TransducerRangeLow { get; set; }
            public double? TransducerRangeHigh { get; set; }
            public DpgTransducerUnit? TransducerUnitOfMeasure { get; set; }
            public DpgTransducerType? TransducerType { get; set; }
            public DpgDisplayUnit? DisplayUnitOfMeasure { get; set; }
            public double? AlarmLow { get; set; }
            public double? AlarmHigh { get; set; }
            public double? AlarmDeadband { get; set; }
            public bool? AlarmStatus { get; set; }
            public bool? AlarmDisplayStatus { get; set; }
            public double? ScaleLow { get; set; }
            public double? ScaleHigh { get; set; }
            public DpgOutputMode? OutputMode { get; set; }
            public bool? FrontPanelStatus { get; set; }
            public bool? BargraphDisplayStatus { get; set; }
            public DpgBacklightIntensity? BacklightIntensity { get; set; }
            public DpgBacklightTimeoutWhenPowered? BacklightTimeoutWhenPowered { get; set; }
            public DpgBacklightTimeoutWhenNotPowered? BacklightTimeoutWhenNotPowered { get; set; }

            /// <summary>
            /// Fills every slot, so simulated getters never meet an empty nullable. The values fit
            /// together: a 0 to 100 PSI gauge transducer with matching enquiry text, display in
            /// Psi, scale 0 to 100, disabled alarms at -10 and 110, and a 125 ms sampling rate.
            /// </summary>
            public void InitializeSimulatedValues()
            {
                this.Enq = new DpgEnquiryResponse(
                    "DPG4091W",
                    "140101",
                    DpgOutputMode.Current,
                    "0 to 100 PSIG");
                this.DisplayResolution = DpgDisplayResolution.AutoFloat;
                this.SamplingRate = TimeSpan.FromMilliseconds(125);
                this.WirelessTransmissionRate = 8;
                this.WirelessAddress = 1;
                this.TransducerRangeLow = 0;
                this.TransducerRangeHigh = 100;
                this.TransducerUnitOfMeasure = DpgTransducerUnit.PSI;
                this.TransducerType = DpgTransducerType.Gage;
                this.DisplayUnitOfMeasure = DpgDisplayUnit.Psi;
                this.AlarmLow = -10;
                this.AlarmHigh = 110;
                this.AlarmDeadband = 0;
                this.AlarmStatus = false;
                this.AlarmDisplayStatus = false;
                this.ScaleLow = 0;
                this.ScaleHigh = 100;
                this.OutputMode = DpgOutputMode.Current;
                this.FrontPanelStatus = true;
                this.BargraphDisplayStatus = true;
                this.BacklightIntensity = DpgBacklightIntensity.Full;
                this.BacklightTimeoutWhenPowered = DpgBacklightTimeoutWhenPowered.OneMinute;
                this.BacklightTimeoutWhenNotPowered = DpgBacklightTimeoutWhenNotPowered.TenSeconds;
            }
        }
    }
}
