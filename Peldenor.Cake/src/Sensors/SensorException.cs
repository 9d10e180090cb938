using System;

namespace Peldenor.Cake.Sensors
{
    /// <summary>
    /// The exception thrown when a sensor reports an error of its own.
    /// </summary>
    [Serializable]
    public class SensorException : Exception
    {
    }
}
