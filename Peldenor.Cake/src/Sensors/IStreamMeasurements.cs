using System;

using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Sensors
{
    /// <summary>
    /// A sensor that streams its measurements instead of being read one at a time.
    /// </summary>
    public interface IStreamMeasurements
    {
        event EventHandler<MeasurementsAvailableEventArgs> MeasurementsAvailable;

        bool IsStreaming { get; }

        void StartStreaming();

        void StopStreaming();
    }
}
