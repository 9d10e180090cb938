/*
 * Answers every call with fixed values and never opens a serial port. Detection reports two
 * devices at addresses 123 and 124 on whatever port name is passed. Reading returns a fixed
 * configuration that carries only the unit address over. Writing completes at once without doing
 * any work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Peldenor.RS485DeviceWizard.Services.Design
{
    public class RS485DeviceService : IRS485DeviceService
    {
        public RS485DeviceService()
        {
            // Holds 123 and 124, the same two unit addresses DetectRS485Devices yields, so the
            // in-use set agrees with the detected list from construction on.
            AddressesInUse = new HashSet<int> { 123, 124 };
        }

        public string LogFilePath
        {
            get
            {
                // Rebuilt on every get; it combines the same folders and file name as the static
                // path in the serial-port service.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                        "Peldenor",
                                        "USBH Application",
                                    "rs485_device_wizard.log");
            }
        }

        public ISet<int> AddressesInUse { get; set; }

        /// <summary>
        /// Ignores the port completely and yields the same two devices lazily, stamping each with
        /// resourceName, which may even be null or empty.
        /// </summary>
        public IEnumerable<DetectedRS485Info> DetectRS485Devices(string resourceName)
        {
            yield return new DetectedRS485Info
            {
                PortName = resourceName,
                UnitAddress = 123,
                SerialNumber = "000001"
            };
            yield return new DetectedRS485Info
            {
                PortName = resourceName,
                UnitAddress = 124,
                SerialNumber = "000002"
            };
        }

        public PX409RS485Configuration ReadConfiguration(DetectedRS485Info detectedDevice)
        {
            // Only UnitAddress comes from the argument; a null detectedDevice throws
            // NullReferenceException here.
            return new PX409RS485Configuration
            {
                UnitAddress = detectedDevice.UnitAddress,
                IsAnalogOutputEnabled = true,
                IsTerminalResistorEnabled = false
            };
        }

        public Task WriteConfiguration(DetectedRS485Info detectedDevice,
                                       PX409RS485Configuration configuration,
                                       Action<int, string> progressChangedHandler,
                                       bool writeToLog)
        {
            // The task is started before it is returned and finishes without calling
            // progressChangedHandler or writing the log.
            Task task = new Task(() =>
            {
                return;
            });

            task.Start();
            return task;
        }
    }
}
