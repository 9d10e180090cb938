/*
 * Tracks Platinum sensors reached over serial ports and publishes them through a read-only view of
 * an observable collection. DetectSensors builds a list of identifiers from two sources:
 * USB-attached ports reported by PlatinumDetection and port names saved in application settings.
 * Only ports that currently exist are used. A port already held by a known sensor keeps that
 * sensor. Any other port is probed and gets a new wrapper. After both passes, every sensor whose
 * identifier was not collected is disposed and removed. Changes to the collection are marshalled
 * onto the application's dispatcher thread.
 */
using Peldenor.Cake.Sensors;
using Peldenor.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Windows;

namespace Peldenor.Cake.Desktop
{
    public class SerialPortSensorManager : ISensorManager
    {
        object portCollectionLock = new object();

        public SerialPortSensorManager()
        {
            // The read-only view wraps detectedSensors itself, so additions and removals made
            // through the dispatcher show up in Sensors without reassigning it.
            Sensors = new ReadOnlyObservableCollection<ISensor>(detectedSensors);

            // An empty collection is stored in place of null so that the foreach over saved port
            // names in DetectSensors never enumerates null.
            if (Properties.Settings.Default.PlatinumSerialPortNames == null)
            {
                Properties.Settings.Default.PlatinumSerialPortNames = new System.Collections.Specialized.StringCollection();
            }
        }

        public ReadOnlyObservableCollection<ISensor> Sensors { get; private set; }

        ObservableCollection<ISensor> detectedSensors = new ObservableCollection<ISensor>();

        public void DetectSensors()
        {
            List<string> idsDetected = new List<string>();

            // Ports from either source are only used if they appear in this snapshot of current
            // port names, so a saved or reported port that is gone is skipped.
            string[] availablePorts = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string usbPlat in Peldenor.Devices.Products.Platinum.PlatinumDetection.DetectUsbConnections())
            {
                if (availablePorts.Contains(usbPlat))
                {
                    // Matching is by port name, so a sensor already on this port keeps its
                    // identifier in the detected list and is neither re-probed nor removed at the
                    // end.
                    ISensor sensor = Sensors.FirstOrDefault(s => s.ConnectionResourceName == usbPlat);
                    if (sensor != null)
                    {
                        idsDetected.Add(sensor.Identifier);
                    }
                    else
                    {
                        try
                        {
                            Peldenor.Devices.Products.Platinum.DetectedPlatinumInfo sensorInfo = Peldenor.Devices.Products.Platinum.PlatinumDetection.DetectPlatinumOnSerialPort(usbPlat).FirstOrDefault();
                            if (sensorInfo != null)
                            {
                                // Only the first detected device on the port is used; if the probe
                                // finds none, the port is skipped and adds nothing to idsDetected.
                                int deviceId = PlatinumSerialDeviceWrapper.ReadDeviceId(sensorInfo, false);

                                // This step is to enable the wrapper to discover the platform type of the sensor
                                using (PlatinumSerialDeviceWrapper wrapper = new PlatinumSerialDeviceWrapper(usbPlat, deviceId, false))
                                {
                                    wrapper.Initialize();

                                    string firmware = wrapper.FirmwareVersion;
                                }

                                // A second, separate wrapper is created for the port after the
                                // first one is disposed, and it is this instance that is kept and
                                // added.
                                var usbSensor = new PlatinumSerialDeviceWrapper(usbPlat, deviceId, false);
                                // The identifier is recorded before AddSensor runs, so it counts
                                // as detected even if initialization later fails inside
                                // AddSensorToCollection.
                                idsDetected.Add(usbSensor.Identifier);
                                AddSensor(usbSensor);
                            }
                        }
                        catch (DeviceException) { }
                    }
                }
            }

            // Same steps as the USB loop above, except that true is passed where that loop passes
            // false, both to ReadDeviceId and to the wrapper constructor.
            foreach (string resource in Properties.Settings.Default.PlatinumSerialPortNames)
            {
                if (availablePorts.Contains(resource))
                {
                    ISensor sensor = Sensors.FirstOrDefault(s => s.ConnectionResourceName == resource);

                    if (sensor != null)
                    {
                        idsDetected.Add(sensor.Identifier);
                    }
                    else
                    {
                        try
                        {
                            Peldenor.Devices.Products.Platinum.DetectedPlatinumInfo sensorInfo = Peldenor.Devices.Products.Platinum.PlatinumDetection.DetectPlatinumOnSerialPort(resource).FirstOrDefault();
                            if (sensorInfo != null)
                            {
                                int deviceId = PlatinumSerialDeviceWrapper.ReadDeviceId(sensorInfo, true);

                                // This step is to enable the wrapper to discover the platform type of the sensor
                                using (PlatinumSerialDeviceWrapper wrapper = new PlatinumSerialDeviceWrapper(resource, deviceId, true))
                                {
                                    wrapper.Initialize();

                                    string firmware = wrapper.FirmwareVersion;
                                }

                                var usbSensor = new PlatinumSerialDeviceWrapper(resource, deviceId, true);
                                idsDetected.Add(usbSensor.Identifier);
                                AddSensor(usbSensor);
                            }
                        }
                        catch (DeviceException) { }
                    }
                }
            }


            // Any sensor still in Sensors whose identifier was not collected by either loop is
            // treated as gone; the list is materialized before removal changes the collection.
            List<ISensor> undetected = Sensors.Where(s => !idsDetected.Contains(s.Identifier)).ToList();
            RemoveSensorsFromCollection(undetected);
        }

        public void AddSensor(ISensor sensor)
        {
            AddSensorToCollection(sensor);
        }

        public bool RemoveSensor(ISensor sensor)
        {
            bool removed = false;

            // Returns false without touching anything when the sensor is not in the collection;
            // otherwise the sensor is disposed as part of removal.
            if (Sensors.Contains(sensor))
            {
                RemoveSensorsFromCollection(new List<ISensor> { sensor });
                removed = true;
            }

            return removed;
        }

        public void StartMonitoring()
        {
        }

        public void StopMonitoring()
        {
        }


        /// <summary>
        /// The sensor is initialized on the calling thread, and only a successfully initialized
        /// sensor is queued for adding. The add runs later through BeginInvoke, so Sensors may not
        /// contain it when this method returns. SensorException, DeviceException and
        /// TimeoutException are logged, and the sensor is disposed. Any other exception propagates.
        /// </summary>
        private void AddSensorToCollection(ISensor sensor)
        {
            // Reference containment check, so adding the same instance twice initializes it only
            // once.
            if (!detectedSensors.Contains(sensor))
            {
                try
                {
                    sensor.Initialize();

                    Application.Current.Dispatcher.BeginInvoke(
                        new Action<ISensor>(s =>
                        {
                            detectedSensors.Add(s);
                        }), sensor);
                }
                catch (Exception ex)
                {
                    if (ex is SensorException || ex is DeviceException || ex is TimeoutException)
                    {
                        Trace.TraceError("Error initializing sensor ({0}): {1}", sensor.Identifier, ex);
                        sensor.Dispose();
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        private void AddSensorsToCollection(List<ISensor> sensors)
        {
            foreach (ISensor sensor in sensors)
            {
                AddSensorToCollection(sensor);
            }
        }

        private void RemoveSensorsFromCollection(List<ISensor> sensors)
        {
            foreach (ISensor sensor in sensors)
            {
                // The sensor is disposed before it leaves the collection.
                sensor.Dispose();

                Application.Current.Dispatcher.Invoke(
                    new Action<ISensor>(s =>
                    {
                        detectedSensors.Remove(s);
                    }), sensor);    // Using Invoke here instead of BeginInvoke because sometimes an application will close right after this event has fired
                                    // and we don't want things to be in a half-baked state
            }
        }

        /// <summary>
        /// Disposes every sensor still in the collection but leaves the collection itself
        /// unchanged.
        /// </summary>
        public void Dispose()
        {
            foreach (ISensor sensor in detectedSensors)
                sensor.Dispose();
        }
    }
}
