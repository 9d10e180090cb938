using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Peldenor.UsbhInlineCalibrationWizard.Services
{
    /// <summary>
    /// Detects inline sensors and reads and writes their configuration.
    /// </summary>
    public interface IUsbhInlineService
    {
        /// <summary>
        /// The file the old and new configuration are logged to when a sensor is programmed.
        /// </summary>
        string LogFilePath { get; }

        IEnumerable<DetectedSensorInfo> DetectSensors();

        InlineSensorConfiguration ReadInlineSensorConfiguration(DetectedSensorInfo sensorInfo);

        /// <summary>
        /// Reads the sensor's A/D counts (averaged) at the gain it applies.
        /// </summary>
        int ReadCounts(DetectedSensorInfo sensorInfo);

        void WriteGainApplied(DetectedSensorInfo sensorInfo, int value);

        /// <summary>
        /// Writes the configuration in a started task, reporting progress (percent, message).
        /// </summary>
        Task WriteInlineSensorConfiguration(DetectedSensorInfo sensorInfo, InlineSensorConfiguration configuration, Action<int, string> progressAction, bool writeToLog);
    }
}
