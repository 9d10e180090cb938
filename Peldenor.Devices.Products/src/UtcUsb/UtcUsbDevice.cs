/*
 * Exposes a USB thermocouple reader through properties and measurement methods backed by
 * UtcUsbProtocol, or returns fixed values when Simulate is on. The constructor sets up a 38400
 * baud, 8N1 serial configuration with no handshake. Firmware info, filter settings and
 * thermocouple type go through a private StateCache. With Cache on, a value is fetched once and
 * reused; otherwise each get queries the device. Turning simulation on loads canned settings;
 * turning it off afterwards discards them so real values are read again.
 */
using System.Collections.Generic;
using System.IO.Ports;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.UtcUsb
{
    [Ftd2xxProtocol("USB Thermocouple")]
    public class UtcUsbDevice : ProtocolDevice<UtcUsbProtocol>
    {
        /// <summary>
        /// Holds the last known device settings; null or HasValue false marks a setting that has
        /// not been read yet.
        /// </summary>
        private class StateCache
        {
            public UtcUsbProtocol.EnqResponse Enq { get; set; }

            public int? IirFilter { get; set; }

            public int? MovingAverageFilter { get; set; }

            public string ThermocoupleType { get; set; }

            // Set the cached values to what they will be if Flash were polled
            public void InitializeSimulatedValues()
            {
                // This response type has only a name and a revision, so the simulated ENQ has no
                // serial number.
                Enq = new UtcUsbProtocol.EnqResponse { FirmwareName = "UTCUSB2", FirmwareRevision = "090713" };
                IirFilter = 4;
                MovingAverageFilter = 4;
                ThermocoupleType = "K";
            }
        }

        private StateCache stateCache;

        public UtcUsbDevice()
        {
            stateCache = new StateCache();
            ProtocolFactory = new StreamProtocolFactory<UtcUsbProtocol>
            {
                SerialStreamConfiguration = new SerialStreamConfiguration
                {
                    BaudRate = 38400,
                    Parity = System.IO.Ports.Parity.None,
                    DataBits = 8,
                    StopBits = System.IO.Ports.StopBits.One,
                    Handshake = System.IO.Ports.Handshake.None,
                    ReadTimeout = 5000,
                    WriteTimeout = 2000
                }
            };
        }
        
        #region ENQ

        /// <summary>
        /// Provides the current firmware information
        /// </summary>
        public UtcUsbProtocol.EnqResponse Enq
        {
            get
            {
                // When caching is off, every read sends ENQ and waits for the prompt.
                if (!Simulate && (!Cache || stateCache.Enq == null))
                {
                    stateCache.Enq = Protocol.ReadEnq();
                }

                return stateCache.Enq;
            }
        }

        #endregion

        #region IFILTER

        /// <summary>
        /// Gets or sets the cross-point value for the infinite impulse response filter.
        /// </summary>
        public int IirFilter
        {
            get
            {
                if (!Simulate && (!Cache || !stateCache.IirFilter.HasValue))
                {
                    stateCache.IirFilter = Protocol.ReadIirFilterValue();
                }

                return stateCache.IirFilter.Value;
            }
            set
            {
                if (!Simulate)
                {
                    // The device write runs before the cache update; if it throws, the cached
                    // value is unchanged.
                    Protocol.WriteIirFilterValue(value);
                }

                stateCache.IirFilter = value;
            }
        }

        #endregion

        #region MFILTER

        /// <summary>
        /// Gets or sets the number of samples that will be averaged to produce the moving average.
        /// </summary>
        public int MovingAverageFilter
        {
            get
            {
                if (!Simulate && (!Cache || !stateCache.MovingAverageFilter.HasValue))
                {
                    stateCache.MovingAverageFilter = Protocol.ReadMovingAverageFilterValue();
                }

                return stateCache.MovingAverageFilter.Value;
            }
            set
            {
                if (!Simulate)
                {
                    Protocol.WriteMovingAverageFilterValue(value);
                }

                stateCache.MovingAverageFilter = value;
            }
        }

        #endregion

        #region TCTYPE

        /// <summary>
        /// Valid value for ThermocoupleType
        /// </summary>
        public IEnumerable<string> ValidThermocoupleTypes
        {
            // This passes straight to the protocol's fixed list (B, C, E, K, J, N, R, S, T), even
            // while simulating.
            get { return Protocol.ValidThermocoupleTypes; }
        }

        /// <summary>
        /// Gets or sets the thermocouple type.
        /// </summary>
        public string ThermocoupleType
        {
            get
            {
                // A null cached type means it has not been read yet; the device answers with a "TC
                // = x" line.
                if (!Simulate && (!Cache || stateCache.ThermocoupleType == null))
                {
                    stateCache.ThermocoupleType = Protocol.ReadTCType();
                }

                return stateCache.ThermocoupleType;
            }
            set
            {
                if (!Simulate)
                {
                    // WriteTCType throws ArgumentException for a type outside the valid list
                    // before anything is sent. While simulating no check is made, and any string
                    // is cached.
                    Protocol.WriteTCType(value);
                }

                stateCache.ThermocoupleType = value;
            }
        }

        #endregion

        public override bool Simulate
        {
            get
            {
                return base.Simulate;
            }
            set
            {
                bool wasSimulating = base.Simulate;
                // The base value changes first; the cache is then reloaded or replaced to match
                // the new mode.
                base.Simulate = value;

                if (value)
                {
                    stateCache.InitializeSimulatedValues();
                }
                else if (wasSimulating)
                {
                    // A new cache forces real reads after simulation ends, even with Cache on.
                    stateCache = new StateCache();
                }
            }
        }

        public Temperature Measure()
        {
            if (Simulate)
            {
                return new Temperature(0, Uom.DegreeCelsius);
            }

            // The protocol sends "C" and parses the first space-separated token of the reply with
            // invariant culture.
            var result = Protocol.ReadTemperatureInCelsius();

            return new Temperature(result, Uom.DegreeCelsius);
        }

        /// <summary>
        /// Reads the process and ambient temperatures.
        /// </summary>
        /// <param name="ambient">When this method returns, contains the ambient temperature.</param>
        /// <returns>The process temperature.</returns>
        public Temperature ReadProcessAndAmbient(out Temperature ambient)
        {
            if (Simulate)
            {
                // The simulated ambient is 77 °F with a process value of 0 °F.
                ambient = new Temperature(77, Uom.DegreeFahrenheit);
                return new Temperature(0, Uom.DegreeFahrenheit);
            }

            // The reply is a "process,ambient" line, and both values are already in Fahrenheit.
            var readResult = Protocol.ReadProcessAndAmbient();

            ambient = new Temperature(readResult.AmbientTemperature, Uom.DegreeFahrenheit);
            return new Temperature(readResult.ProcessTemperature, Uom.DegreeFahrenheit);
        }
    }
}
