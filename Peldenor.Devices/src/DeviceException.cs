using System;

namespace Peldenor.Devices
{
    /// <summary>
    /// The exception thrown when communication with a device fails.
    /// </summary>
    [Serializable]
    public class DeviceException : Exception
    {
        public DeviceException(string message) : base(message) { }

        public DeviceException(string message, Exception inner) : base(message, inner) { }
    }
}
