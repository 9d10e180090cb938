using System.Collections.ObjectModel;

namespace Peldenor.Cake.Sensors
{
    /// <summary>
    /// Detects sensors of one kind and keeps the ones found.
    /// </summary>
    public interface ISensorManager
    {
        ReadOnlyObservableCollection<ISensor> Sensors { get; }

        void DetectSensors();

        void StartMonitoring();

        void StopMonitoring();

        void AddSensor(ISensor sensor);

        bool RemoveSensor(ISensor sensor);
    }
}
