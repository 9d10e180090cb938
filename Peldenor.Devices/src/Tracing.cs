using System.Diagnostics;

namespace Peldenor.Devices
{
    public static class Tracing
    {
        private static TraceSource deviceSource = new TraceSource("Peldenor.Devices");

        /// <summary>
        /// Gets the device source.
        /// </summary>
        /// <value>
        /// The device source.
        /// </value>
        public static TraceSource DeviceSource
        {
            get { return deviceSource; }
        }
    }
}
