using System;

using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Sensors
{
    /// <summary>
    /// A sensor that the application reads measurements from.
    /// </summary>
    public interface ISensor : IDisposable
    {
        string Identifier { get; }

        string ConnectionResourceName { get; }

        bool IsInitialized { get; }

        void Initialize();

        void Close();

        Measurement GetMeasurement();
    }
}
