using System;

namespace Peldenor.Cake.Sensors
{
    /// <summary>
    /// The exception thrown when a sensor reports an error of its own.
    /// </summary>
    [Serializable]
    public class SensorException : Exception
    {
        public SensorException(string message) : base(message) { }

        public SensorException(string message, Exception inner) : base(message, inner) { }
    }
}
