using System;

using Peldenor.Devices.IO.Visa;
using Peldenor.Devices.IO.Ftd2xx;

namespace Peldenor.Devices
{
    /// <summary>
    /// A device that uses a protocol to communicate with a physical device.
    /// </summary>
    /// <typeparam name="T">The type of protocol used for device communication.</typeparam>
    public class ProtocolDevice<T> : DeviceBase, IDisposable where T : IProtocol
    {
        /// <summary>
        /// The factory used to initialize the protocol for physical device communication.
        /// </summary>
        public IProtocolFactory<T> ProtocolFactory { get; set; }

        /// <summary>
        /// Enables calls to be made to a physical device.
        /// </summary>
        public T Protocol { get; protected set; }

        /// <summary>
        /// Initializes the device for communication.
        /// </summary>
        /// <param name="resourceName">The serial resource used to communicate with the device, i.e. COM1, FTDIBUS::n, or VISA resource name.</param>
        /// <param name="idQuery">Indicates whether to perform an identification query to check if the correct instrument is connected.</param>
        /// <param name="reset">Indicates whether to perform a reset as part of the initialization procedure.</param>
        /// <param name="options">Driver setup options.</param>
        /// <exception cref="ObjectDisposedException">Thrown when the device has already been disposed.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the ProtocolFactory has not been set.</exception>
        public override void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            base.Initialize(resourceName, idQuery, reset, options);
            if (!Simulate)
            {
                if (ProtocolFactory == null)
                {
                    throw new InvalidOperationException("ProtocolFactory must be set before initialization.");
                }

                var driverSetupOffset = string.IsNullOrEmpty(options) ? -1 : options.IndexOf("DriverSetup=", StringComparison.CurrentCultureIgnoreCase);
                string driverSetup = string.Empty;
                if (driverSetupOffset != -1)
                {
                    driverSetup = options.Substring(driverSetupOffset + "DriverSetup=".Length);
                }
                
                if (Protocol != null)
                {
                    Protocol.Dispose();
                    Protocol = default(T);
                    Initialized = false;
                }

                try
                {
                    Protocol = ProtocolFactory.InitializeProtocol(resourceName, driverSetup);
                }
                catch (Exception e)
                {
                    throw new DeviceException("Error initializing protocol.", e);
                }

                if (idQuery)
                {
                    QueryId();
                }

                if (reset)
                {
                    Reset();
                }

                Initialized = Protocol != null;
            }
        }

        /// <summary>
        /// Closes the device and releases any resource used for communication.
        /// </summary>
        public override void Close()
        {
            if (Protocol != null)
            {
                Protocol.Dispose();
                Protocol = default(T);
                Initialized = false;
            }

            base.Close();
        }
    }
}
