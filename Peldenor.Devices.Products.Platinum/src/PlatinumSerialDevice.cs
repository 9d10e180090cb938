/*
 * Wraps a Platinum device reached over a serial stream and exposes its firmware version, tare mode
 * and two communication settings as properties backed by a private cache. With Simulate off, a
 * getter asks the device through Protocol unless Cache is on and a value is already held, and a
 * setter writes to the device and then reads the value back into the cache. With Simulate on,
 * reads and writes stay in the cache, which is filled with fixed values when simulation is
 * switched on. Initialize ends by turning on echo for both links on real hardware.
 */
namespace Peldenor.Devices.Products.Platinum
{
    public class PlatinumSerialDevice : ProtocolDevice<PlatinumPeldenorProtocol>
    {
        #region Fields
        /// <summary>
        /// Holds the last values read from, written to or simulated for the device; the Simulate
        /// setter refills or replaces it.
        /// </summary>
        private StateCache stateCache;

        #endregion

        public PlatinumSerialDevice()
        {
            stateCache = new StateCache();

            // The stream factory gets fixed serial settings: 9600 baud, 8 data bits, no parity,
            // one stop bit and no handshake, with a longer read timeout than write timeout.
            ProtocolFactory = new StreamProtocolFactory<PlatinumPeldenorProtocol>()
            {
                SerialStreamConfiguration = new SerialStreamConfiguration()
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

        #region Properties

        public PlatinumFirmwareVersion FirmwareVersion
        {
            get
            {
                if (!Simulate)
                {
                    // With Cache off every get goes to the device; with Cache on only the first
                    // does, because a null entry means nothing has been read yet.
                    if (!Cache || stateCache.FirmwareVersion == null)
                        stateCache.FirmwareVersion = Protocol.ReadFirmwareVersion();
                }
                return stateCache.FirmwareVersion;
            }
        }

        public TareMode TareMode
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || !stateCache.TareMode.HasValue)
                        stateCache.TareMode = Protocol.ReadTareMode();
                }
                // In simulation the result comes only from the cache, so it is the value from
                // InitializeSimulatedValues or from the last simulated set.
                return stateCache.TareMode.Value;
            }
            set
            {
                if (Simulate)
                    stateCache.TareMode = value;
                else
                {
                    // Reading back after the write makes the cache hold what the device reports,
                    // not just the requested value.
                    Protocol.WriteTareMode(value);
                    stateCache.TareMode = Protocol.ReadTareMode();
                }
            }
        }

        public PeldenorProtocolSerialCommunicationConfig SerialCommunicationConfig
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || stateCache.SerialCommConfig == null)
                        stateCache.SerialCommConfig = Protocol.GetSerialCommunicationConfig();
                }
                return stateCache.SerialCommConfig;
            }
            set
            {
                if (Simulate)
                    stateCache.SerialCommConfig = value;
                else
                {
                    Protocol.SetSerialCommunicationConfig(value);
                    stateCache.SerialCommConfig = Protocol.GetSerialCommunicationConfig();
                }
            }
        }

        public PeldenorProtocolSerialCommunicationConfig UsbCommunicationConfig
        {
            get
            {
                if (!Simulate)
                {
                    if (!Cache || stateCache.UsbCommConfig == null)
                        stateCache.UsbCommConfig = Protocol.GetUsbCommunicationConfig();
                }
                return stateCache.UsbCommConfig;
            }
            set
            {
                if (Simulate)
                    stateCache.UsbCommConfig = value;
                else
                {
                    Protocol.SetUsbCommunicationConfig(value);
                    stateCache.UsbCommConfig = Protocol.GetUsbCommunicationConfig();
                }
            }
        }

        public override bool Simulate 
        {
            get { return base.Simulate; }
            // Switching on loads the fixed simulated values and overwrites any earlier simulated
            // sets. Switching off drops the cache, so the next get on each property reads the
            // device.
            set
            {
                base.Simulate = value;
                if (value)
                    stateCache.InitializeSimulatedValues();           
                else
                    stateCache = new StateCache();
            }
        }
        
        #endregion
        
        #region Methods

        /// <summary>
        /// The reading is never cached: every call queries a real device, and simulation returns 0.
        /// </summary>
        public double GetProcessReading()
        {
            if (Simulate)
                return default(double);
            return Protocol.ReadProcessMeasurement();
        }

        public void ResetTare()
        {
            if (!Simulate)
                Protocol.ResetTare();
        }

        public override void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            base.Initialize(resourceName, idQuery, reset, options);

            // Echo setup runs after the base call and is skipped in simulation.
            if(!Simulate)
                EnableEcho();
        }

        /// <summary>
        /// Each link is written only when its echo is off. The change reaches the device only
        /// through the property setter, so the edited config is assigned back, and that also
        /// refreshes the cache from the device.
        /// </summary>
        private void EnableEcho()
        {
            var eSerialCommunicationConfig = SerialCommunicationConfig;

            if (!eSerialCommunicationConfig.IsEchoEnabled)
            {
                eSerialCommunicationConfig.IsEchoEnabled = true;
                SerialCommunicationConfig = eSerialCommunicationConfig;
            }

            var eUsbCommunicationConfig = UsbCommunicationConfig;
            if (!eUsbCommunicationConfig.IsEchoEnabled)
            {
                eUsbCommunicationConfig.IsEchoEnabled = true;
                UsbCommunicationConfig = eUsbCommunicationConfig;
            }
        }

        #endregion

        /// <summary>
        /// A null FirmwareVersion or config, or a TareMode with no value, marks an entry the device
        /// has not yet supplied; TareMode is nullable for this reason.
        /// </summary>
        private class StateCache
        {
            #region Properties

            public PlatinumFirmwareVersion FirmwareVersion { get; set; }
            public TareMode? TareMode { get; set; }
            public PeldenorProtocolSerialCommunicationConfig SerialCommConfig { get; set; }
            public PeldenorProtocolSerialCommunicationConfig UsbCommConfig { get; set; }

            #endregion
            
            /// <summary>
            /// Both configs get the same values with echo on, the same state Initialize enforces on
            /// hardware.
            /// </summary>
            public void InitializeSimulatedValues()
            {
                FirmwareVersion = new PlatinumFirmwareVersion(1, 0, 5, 0);
                TareMode = Products.Platinum.TareMode.Enabled;

                SerialCommConfig = new PeldenorProtocolSerialCommunicationConfig()
                {
                    CommunicationProtocol = CommunicationProtocol.PeldenorProtocol,
                    DataMode = DataMode.Command,
                    IsLineFeedEnabled = false,
                    IsEchoEnabled = true,
                    SeparationChar = ' '
                };

                UsbCommConfig = new PeldenorProtocolSerialCommunicationConfig()
                {
                    CommunicationProtocol = CommunicationProtocol.PeldenorProtocol,
                    DataMode = DataMode.Command,
                    IsLineFeedEnabled = false,
                    IsEchoEnabled = true,
                    SeparationChar = ' '
                };
            }
        }
    }
}
