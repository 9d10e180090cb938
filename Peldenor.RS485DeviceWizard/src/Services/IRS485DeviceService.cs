using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Peldenor.RS485DeviceWizard.Services
{
    public interface IRS485DeviceService
    {
        /// <summary>
        /// Path to the log file used to debug errors without having to prompt
        /// the user.
        /// </summary>
        string LogFilePath { get; }

        /// <summary>
        /// The addresses in use on the bus of the device last detected or read.
        /// </summary>
        ISet<int> AddressesInUse { get; }

        IEnumerable<DetectedRS485Info> DetectRS485Devices(string resourceName);
        PX409RS485Configuration ReadConfiguration(DetectedRS485Info detectedInfo);
        Task WriteConfiguration(DetectedRS485Info detectedInfo,
                                PX409RS485Configuration px409Configuration,
                                Action<int, string> progressChangedHandler,
                                bool writeToLog);
    }
}
