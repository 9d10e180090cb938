/*
 * Implements IUsbhInlineService with fixed data and no device access. Detection returns one fixed
 * sensor and configuration reads return constant values. Gain is kept in an instance field, so a
 * write is seen by later reads on the same object. Configuration writes return an already started
 * task that does nothing.
 */
using Peldenor.UsbhInlineCalibrationWizard;
using Peldenor.UsbhInlineCalibrationWizard.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Peldenor.UsbhInlineCalibrationWizard.Services.Design
{
    public class UsbhInlineService : IUsbhInlineService
    {
        public string LogFilePath
        {
            get
            {
                // Points under LocalApplicationData. Nothing in this class creates that directory
                // or writes to the file.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                          "Peldenor",
                                          "USBH Application",
                                          "usbh_inline_wizard.log");
            }
        }

        public IEnumerable<DetectedSensorInfo> DetectSensors()
        {
            // A new one-item list is built on each call, so callers may enumerate or change it
            // freely.
            return new List<DetectedSensorInfo>
            {
                new DetectedSensorInfo
                {
                    SerialNumber = "000001",
                    Description = "USBH Inline",
                    PortName = "COM04"
                }
            };
        }

        public InlineSensorConfiguration ReadInlineSensorConfiguration(DetectedSensorInfo sensorInfo)
        {
            // Properties not set here, such as gain and the factory and output counts, keep their
            // default values.
            var configuration = new InlineSensorConfiguration
            {
                FirmwareDescription = new FirmwareDescription { Name = "USBIN1", Version = "14.0820" },
                UserSensorLowScale = 0d,
                UserSensorHighScale = 100d,
                UserSensorScaleUnitOfMeasure = "lb",
                UserSensorLowOutputRatiometric = 0d,
                UserSensorHighOutputRatiometric = 3d,
                UserSensorLowOutputScaleValue = 0d,
                UserSensorHighOutputScaleValue = 100d,
                MaxCommandCharacters = 15
            };

            return configuration;
        }

        public int ReadCounts(DetectedSensorInfo sensorInf)
        {
            // The same count is returned whatever sensor is passed.
            return 4000000;
        }

        /// <summary>
        /// Starts at 128 and is shared by every sensor passed to this instance, since no per-sensor
        /// key is kept.
        /// </summary>
        private int gainApplied = 128;

        public int ReadGainApplied(DetectedSensorInfo sensorInf)
        {
            return gainApplied;
        }

        public void WriteGainApplied(DetectedSensorInfo sensorInfo, int value)
        {
            gainApplied = value;
        }

        public Task WriteInlineSensorConfiguration(DetectedSensorInfo sensorInfo, InlineSensorConfiguration configuration, Action<int, string> progressAction, bool writeToLog)
        {
            // The body is empty, so the task finishes at once, progressAction is never invoked and
            // the configuration is left unchanged.
            var task = new Task(() =>
            {

            });
            task.Start();

            return task;
        }
    }
}
