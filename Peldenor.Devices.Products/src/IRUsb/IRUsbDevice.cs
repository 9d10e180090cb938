/*
 * Exposes an IR-USB instrument's settings and readings as properties and methods layered over an
 * IRUsbProtocol, with a private StateCache in between. A getter asks the protocol only when not
 * simulating and either caching is off or the cached value is missing; otherwise it returns the
 * cached value. Setters write through to the protocol unless simulating, then store the value in
 * the cache. Switching Simulate on fills the cache with fixed values so getters work with no
 * device attached, and the two measurement methods then return fixed temperatures instead of
 * querying the protocol.
 */
namespace Peldenor.Devices.Products.IRUsb
{
    using System.IO.Ports;

    using Peldenor.Devices.IO.Ftd2xx;
    using Peldenor.Measurements;

    [Ftd2xxProtocol("IR-USB")]
    public class IRUsbDevice : ProtocolDevice<IRUsbProtocol>
    {
        /// <summary>
        /// Holds the last known value of each setting; a null entry means unknown and forces a
        /// device read on the next get. The whole object is replaced when simulation is switched
        /// off.
        /// </summary>
        private StateCache stateCache;

        public IRUsbDevice()
        {
            this.stateCache = new StateCache();
            // Serial link settings: 9600 baud, 8 data bits, no parity, one stop bit, no handshake,
            // a 5000 ms read timeout and a 2000 ms write timeout.
            this.ProtocolFactory = new StreamProtocolFactory<IRUsbProtocol>
            {
                SerialStreamConfiguration = new SerialStreamConfiguration
                                            {
                                                BaudRate = 9600,
                                                Parity = Parity.None,
                                                DataBits = 8,
                                                StopBits = StopBits.One,
                                                Handshake = Handshake.None,
                                                ReadTimeout = 5000,
                                                WriteTimeout = 2000,
                                            },
            };
        }

        public IRUsbProtocol.EnqResponse Enq
        {
            get
            {
                if (!this.Simulate)
                {
                    // With Cache false every get queries the device; with Cache true the first get
                    // reads and later gets reuse the stored response.
                    if (!this.Cache || this.stateCache.Enq == null)
                    {
                        this.stateCache.Enq = base.Protocol.ReadEnq();
                    }
                }

                return this.stateCache.Enq;
            }
        }

        public int IirFilter
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || this.stateCache.IirFilter == null)
                    {
                        this.stateCache.IirFilter = base.Protocol.ReadIirFilterValue();
                    }
                }

                // In simulation the returned value is whatever InitializeSimulatedValues or the
                // last set stored, since the protocol is not consulted.
                return this.stateCache.IirFilter.Value;
            }

            set
            {
                if (!this.Simulate)
                {
                    base.Protocol.WriteIirFilterValue(value);
                }

                // Stored after the write so a cached get returns the value just set without
                // another device round trip; in simulation only this store happens.
                this.stateCache.IirFilter = value;
            }
        }

        public int MovingAverageFilter
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || this.stateCache.MovingAverageFilter == null)
                    {
                        this.stateCache.MovingAverageFilter = base.Protocol.ReadMovingAverageFilterValue();
                    }
                }

                return this.stateCache.MovingAverageFilter.Value;
            }

            set
            {
                if (!this.Simulate)
                {
                    base.Protocol.WriteMovingAverageFilterValue(value);
                }

                this.stateCache.MovingAverageFilter = value;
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
                // Captured before the base setter changes it, so a change from true to false can
                // be told apart from setting false twice.
                bool wasSimulating = base.Simulate;
                base.Simulate = value;
                if (value)
                {
                    // Every switch to true overwrites the cache with the simulated defaults,
                    // including any values set during an earlier simulation.
                    this.stateCache.InitializeSimulatedValues();
                }
                else if (wasSimulating)
                {
                    // Discards simulated values so the next gets read real ones from the device;
                    // setting false while already live keeps the existing cache.
                    this.stateCache = new StateCache();
                }
            }
        }

        public double Emissivity
        {
            get
            {
                if (!this.Simulate)
                {
                    if (!this.Cache || this.stateCache.Emissivity == null)
                    {
                        this.stateCache.Emissivity = base.Protocol.ReadEmissivity();
                    }
                }

                return this.stateCache.Emissivity.Value;
            }

            set
            {
                if (!this.Simulate)
                {
                    base.Protocol.WriteEmissivity(value);
                }

                this.stateCache.Emissivity = value;
            }
        }

        public Temperature Measure()
        {
            if (this.Simulate)
            {
                // Simulation reports a fixed 0 °C and does not touch the protocol.
                return new Temperature(0, Uom.DegreeCelsius);
            }

            return new Temperature(base.Protocol.ReadTemperatureInCelsius(), Uom.DegreeCelsius);
        }

        /// <summary>
        /// Unlike Measure, both results are in degrees Fahrenheit; a single protocol call supplies
        /// the process reading as the return value and the ambient reading through the out
        /// parameter.
        /// </summary>
        public Temperature MeasureWithAmbient(out Temperature ambient)
        {
            if (this.Simulate)
            {
                // Simulated values: 77 °F ambient and 0 °F process.
                ambient = new Temperature(77, Uom.DegreeFahrenheit);
                return new Temperature(0, Uom.DegreeFahrenheit);
            }

            var pa = base.Protocol.ReadProcessAndAmbient();
            ambient = new Temperature(pa.AmbientTemperature, Uom.DegreeFahrenheit);

            var value = new Temperature(pa.ProcessTemperature, Uom.DegreeFahrenheit);
            return value;
        }

        /// <summary>
        /// Nullable members let null mean "not read yet"; Enq is a reference type, so null plays
        /// the same role for it.
        /// </summary>
        private class StateCache
        {
            public IRUsbProtocol.EnqResponse Enq { get; set; }

            public int? IirFilter { get; set; }

            public int? MovingAverageFilter { get; set; }

            public double? Emissivity { get; set; }

            /// <summary>
            /// Supplies the values getters return while simulating: fixed firmware strings, both
            /// filters at 4 and emissivity 0.9.
            /// </summary>
            public void InitializeSimulatedValues()
            {
                this.Enq = new IRUsbProtocol.EnqResponse
                           {
                               FirmwareName = "IRUSB2", 
                               FirmwareRevision = "100716", 
                           };
                this.IirFilter = 4;
                this.MovingAverageFilter = 4;
                this.Emissivity = 0.9;

            }
        }
    }
}
