/*
 * Turns the port names stored in settings into RS-485 sensors. DetectSensors visits only stored
 * ports that exist now and reuses or creates one bus per port. It tries an unaddressed device
 * first, falls back to an addressed scan, then drops each sensor whose identifier went unseen.
 * Adds initialize on the calling thread and queue the collection change. Removals dispose the
 * sensor and wait for the change, and removing a port's last sensor closes its bus.
 */
using Peldenor.Cake.Sensors;
using Peldenor.Devices;
using Peldenor.Devices.Products.PX409RS485;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Peldenor.Cake.Desktop
{
    /// <summary>
    /// Detects the PX409-RS485 devices on the buses of the configured serial ports: a standalone
    /// (unaddressed) device, or else every addressed device on the bus.
    /// </summary>
    public class RS485SensorManager : ISensorManager
    {
        public RS485SensorManager()
        {
            Sensors = new ReadOnlyObservableCollection<ISensor>(detectedSensors);
            PX409RS485Busses = new Dictionary<string, PX409RS485Bus>();

            // A null list would make the foreach in DetectSensors throw, so an empty one takes its
            // place.
            if (Properties.Settings.Default.PX409RS485PortNames == null)
            {
                Properties.Settings.Default.PX409RS485PortNames = new System.Collections.Specialized.StringCollection();
            }
        }

        public ReadOnlyObservableCollection<ISensor> Sensors { get; private set; }

        /// <summary>
        /// One bus per configured port, keyed by its resource name; a closed bus is opened again by
        /// the next detection.
        /// </summary>
        public Dictionary<string, PX409RS485Bus> PX409RS485Busses { get; private set; }

        ObservableCollection<ISensor> detectedSensors = new ObservableCollection<ISensor>();

        public void DetectSensors()
        {
            List<string> idsDetected = new List<string>();

            string[] availablePorts = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string resource in Properties.Settings.Default.PX409RS485PortNames)
            {
                // Missing ports are skipped, so their sensors get no identifier in idsDetected and
                // are removed at the end. For example, with COM3 and COM5 stored and only COM3
                // present, a sensor on COM5 is disposed and dropped.
                if (availablePorts.Contains(resource))
                {
                    // The sensors already on this bus keep it; detecting again would talk over them.
                    List<ISensor> sensors = Sensors.Where(s => s.ConnectionResourceName == resource).ToList();
                    if (sensors.Any())
                    {
                        idsDetected.AddRange(sensors.Select(s => s.Identifier));
                    }
                    else
                    {
                        try
                        {
                            PX409RS485Bus bus;
                            // The bus stays in the dictionary after RemoveSensor closes it, so
                            // Initialized is checked separately below.
                            if (!PX409RS485Busses.TryGetValue(resource, out bus))
                            {
                                bus = new PX409RS485Bus();
                                PX409RS485Busses.Add(resource, bus);
                            }

                            if (!bus.Initialized)
                            {
                                bus.Initialize(resource, false, false, string.Empty);
                            }

                            PX409RS485UnaddressedDevice unaddressedDevice = bus.DetectUnaddressedDevice();
                            // Finding a standalone device rules out the addressed scan.
                            if (unaddressedDevice != null)
                            {
                                var sensor = new PX409RS485UnaddressedDeviceWrapper(bus, unaddressedDevice);
                                idsDetected.Add(sensor.Identifier);
                                AddSensor(sensor);
                            }
                            else
                            {
                                foreach (PX409RS485AddressedDevice addressedDevice in bus.DetectDevices().ToList())
                                {
                                    var sensor = new PX409RS485AddressedDeviceWrapper(bus, addressedDevice);
                                    idsDetected.Add(sensor.Identifier);
                                    AddSensor(sensor);
                                }
                            }
                        }
                        catch (DeviceException ex)
                        {
                            // Only DeviceException is caught, so a failing port is logged and the
                            // other ports are still visited.
                            Trace.TraceError("Error detecting PX409-RS485 devices on {0}: {1}", resource, ex);
                        }
                    }
                }
            }

            // Adds from this pass are queued, so new sensors may not be in Sensors yet. Their
            // identifiers are in idsDetected either way, so only older unseen sensors are removed.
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

            // Returns false for sensors this manager doesn't hold, which lets the aggregate ask
            // every manager.
            if (Sensors.Contains(sensor))
            {
                RemoveSensorsFromCollection(new List<ISensor> { sensor });
                removed = true;

                // A bus left without sensors is closed, so its port is free for the RS-485 wizard or
                // the firmware programmer until the next detection opens it again.
                PX409RS485Bus bus;
                // The removal above is synchronous, so this check already excludes the removed
                // sensor.
                if (PX409RS485Busses.TryGetValue(sensor.ConnectionResourceName, out bus) &&
                    !Sensors.Any(s => s.ConnectionResourceName == sensor.ConnectionResourceName))
                {
                    bus.Close();
                }
            }

            return removed;
        }

        /// <summary>
        /// Both monitoring calls are empty, so the aggregate's fan-out has no effect here.
        /// </summary>
        public void StartMonitoring()
        {
        }

        public void StopMonitoring()
        {
        }

        private void AddSensorToCollection(ISensor sensor)
        {
            if (!detectedSensors.Contains(sensor))
            {
                try
                {
                    // If Initialize throws, the sensor is never added.
                    sensor.Initialize();

                    // BeginInvoke queues the add and returns at once, so the caller may go on
                    // before Sensors shows the sensor.
                    Application.Current.Dispatcher.BeginInvoke(
                        new Action<ISensor>(s =>
                        {
                            detectedSensors.Add(s);
                        }), sensor);
                }
                catch (Exception ex)
                {
                    // Sensor, device and timeout failures are logged and leave the sensor out; any
                    // other exception propagates unchanged.
                    if (ex is SensorException || ex is DeviceException || ex is TimeoutException)
                    {
                        Trace.TraceError("Error initializing sensor ({0}): {1}", sensor.Identifier, ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        private void RemoveSensorsFromCollection(List<ISensor> sensors)
        {
            foreach (ISensor sensor in sensors)
            {
                sensor.Dispose();

                // Invoke, not BeginInvoke, so the collection is current when the caller goes on.
                Application.Current.Dispatcher.Invoke(
                    new Action<ISensor>(s =>
                    {
                        detectedSensors.Remove(s);
                    }), sensor);
            }
        }

        public void Dispose()
        {
            // Sensors are disposed before the buses they were created over, and the collection
            // itself is not emptied.
            foreach (ISensor sensor in detectedSensors)
                sensor.Dispose();

            foreach (PX409RS485Bus bus in PX409RS485Busses.Values)
                bus.Dispose();
        }
    }
}
