/*
 * Tracks FTDI-based USB sensors and publishes them through a read-only observable collection.
 * Sensors arrive in two ways. DetectSensors performs a full scan and compares description|serial
 * keys. Plug-and-play events are also handled: device IDs are queued in pending add and remove
 * sets, and a one-shot timer processes them one second after the last event. usbSensors is the
 * manager's own list, and detectedSensors mirrors it on the dispatcher thread. Both lists and the
 * pending sets are changed from the event handler, the timer callback and the public methods.
 */
using Peldenor.Cake.Sensors;
using Peldenor.Cake.Sensors.Usb;
using Peldenor.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace Peldenor.Cake.Desktop
{
    public class UsbSensorManager : ISensorManager
    {
        /// <summary>
        /// A period of -1 ms disables periodic signaling, so each Change call arms the timer to
        /// fire exactly once.
        /// </summary>
        static readonly TimeSpan infinite = TimeSpan.FromMilliseconds(-1);
        static readonly TimeSpan waitAfterPnpEvent = TimeSpan.FromSeconds(1.0);

        Timer waitToUpdateTimer;
        List<IUsbSensor> usbSensors = new List<IUsbSensor>();
        HashSet<string> deviceIdsToRemove = new HashSet<string>();
        HashSet<string> deviceIdsToAdd = new HashSet<string>();
        PnpDeviceChangeListener pnpEventListener = new PnpDeviceChangeListener();

        public UsbSensorManager()
        {
            Sensors = new ReadOnlyObservableCollection<ISensor>(detectedSensors);

            pnpEventListener.PnpDeviceChangedEvent += new EventHandler<PnpDeviceChangeEventArgs>(PnpEventListener_PnpDeviceChanged);
            // Created without a due time, so the callback never fires until a PnP event calls
            // Change.
            waitToUpdateTimer = new Timer(WaitToDetectTimer_Callback);

            // A COMException from the listener is only logged, so the manager is still
            // constructed, just without plug-and-play updates.
            try
            {
                pnpEventListener.Start();
            }
            catch (COMException ex)
            {
                Trace.TraceError("Unable to start PnP event listener: {0}", ex);
            }
        }

        public ReadOnlyObservableCollection<ISensor> Sensors { get; private set; }

        public void StartMonitoring()
        {
            pnpEventListener.Start();
        }

        public void StopMonitoring()
        {
            pnpEventListener.Stop();
        }

        public void AddSensor(ISensor sensor)
        {
            var usb = sensor as IUsbSensor;
            // Only IUsbSensor instances can be tracked, because removal and PnP matching rely on
            // UsbSerialNumber.
            if (usb == null)
                throw new ArgumentException("sensor must be a USB sensor");

            AddSensorToCollection(usb);
        }

        public bool RemoveSensor(ISensor sensor)
        {
            var usb = sensor as IUsbSensor;
            bool removed = false;

            if (usb != null && Sensors.Contains(sensor))
            {
                RemoveSensorsFromCollection(new List<IUsbSensor> { usb });
                removed = true;
            }

            return removed;
        }

        public void DetectSensors()
        {
            // Sensors are keyed by UsbDescription and UsbSerialNumber joined with '|'. For
            // example, suppose the existing keys are {A|1} and a scan finds {A|1, B|2}. Then
            // newSensorIds is {B|2}, and only the freshly detected B|2 instance is added; the
            // scanned A|1 instance is not used.
            var existingSensorsTemp = usbSensors.Select(s => new { Sensor = s, Id = s.UsbDescription + "|" + s.UsbSerialNumber }).ToList();
            var sensorsDetected = UsbSensorDetection.DetectSensors(true).ToList().Select(s => new { Sensor = s, Id = s.UsbDescription + "|" + s.UsbSerialNumber }).ToList();

            IEnumerable<string> detectedSensorIds = sensorsDetected.Select(s => s.Id);
            IEnumerable<string> currentSensorIds = existingSensorsTemp.Select(s => s.Id);

            List<string> newSensorIds = detectedSensorIds.Except(currentSensorIds).ToList();   // Sensors that were previously undetected
            // Removal here selects only existing sensors whose IsInitialized is false, whether or
            // not the scan still finds them; an initialized sensor missing from the scan is left
            // in place.
            List<IUsbSensor> sensorsToRemove = existingSensorsTemp.Where(s => !s.Sensor.IsInitialized).Select(s => s.Sensor).ToList();  // Sensors that were previously detected but failed to initialize
            List<IUsbSensor> sensorsToAdd = sensorsDetected.Where(s => newSensorIds.Contains(s.Id)).Select(s => s.Sensor).ToList();     // Sensors that were just newly detected

            // Removals run before additions, so a failed sensor's slot is cleared before new
            // instances are initialized.
            RemoveSensorsFromCollection(sensorsToRemove);
            AddSensorsToCollection(sensorsToAdd);

        }


        ObservableCollection<ISensor> detectedSensors = new ObservableCollection<ISensor>();

        #region Cleanup

        public void Dispose()
        {
            pnpEventListener.Dispose();
            waitToUpdateTimer.Dispose();

            foreach (ISensor sensor in detectedSensors)
                sensor.Dispose();
        }

        #endregion


        #region Parse add/remove sensors

        /// <summary>
        /// Handles two device ID forms and returns an empty string for null, empty or unrecognized
        /// input. In the FTDIBUS form the result is the text after the last '+' up to the next 'A',
        /// so "FTDIBUS\VID_0403+PID_6001+XY12A\0000" gives "XY12", and no 'A' gives an empty
        /// string. In the USB form it is everything after the last backslash, so
        /// "USB\VID_0403&amp;PID_6001\XY12" gives "XY12".
        /// </summary>
        static string ParseSerialNumberFromFtdibusDeviceId(string deviceId)
        {
            string usbSerialNumber = string.Empty;

            if (string.IsNullOrEmpty(deviceId))
            {
                return string.Empty;
            }

            if (deviceId.StartsWith("FTDIBUS\\VID_0403+PID_6001+"))
            {
                int startIndex = deviceId.LastIndexOf('+') + 1;
                if (startIndex != -1)
                {
                    int endIndex = deviceId.IndexOf('A', startIndex);
                    if (endIndex != -1)
                    {
                        usbSerialNumber = deviceId.Substring(startIndex, endIndex - startIndex);
                    }
                }
            }
            else if (deviceId.StartsWith("USB\\VID_0403&PID_6001\\"))
            {
                int index = deviceId.LastIndexOf('\\') + 1;
                if (index != -1)
                {
                    usbSerialNumber = deviceId.Substring(index, deviceId.Length - index);
                }
            }

            return usbSerialNumber;
        }

        void PnpEventListener_PnpDeviceChanged(object sender, PnpDeviceChangeEventArgs e)
        {
            if (e.DeviceId.StartsWith("USB\\VID_0403&PID_6001\\"))    // This indicates a type cake device
            {
                // Connects and disconnects go to separate sets, and a HashSet ignores an ID that
                // is already pending.
                if (e.IsConnected)
                {
                    deviceIdsToAdd.Add(e.DeviceId);
                }
                else
                {
                    deviceIdsToRemove.Add(e.DeviceId);
                }

                // Each matching event pushes the due time back to one second from now, so a burst
                // of events is handled by a single callback.
                waitToUpdateTimer.Change(waitAfterPnpEvent, infinite);
            }
        }

        void WaitToDetectTimer_Callback(object state)
        {
            UpdateSensors();
        }

        /// <summary>
        /// Runs on a timer thread; pending removals are processed before pending additions.
        /// </summary>
        void UpdateSensors()
        {
            RemoveSensorsByDeviceId(deviceIdsToRemove);
            AddSensorsByDeviceId(deviceIdsToAdd);
        }

        #endregion


        #region Sensor collection updates

        void AddSensorToCollection(IUsbSensor sensor)
        {
            if (!detectedSensors.Contains(sensor))
            {
                try
                {
                    sensor.Initialize();

                    // Pending add IDs containing this serial number are dropped, so a queued PnP
                    // add for a sensor that is already added is not detected again. The match is
                    // by substring.
                    deviceIdsToAdd.RemoveWhere(d => d.Contains(sensor.UsbSerialNumber));
                    usbSensors.Add(sensor);

                    Application.Current.Dispatcher.BeginInvoke(new Action<IUsbSensor>(s => detectedSensors.Add(s)), sensor);
                }
                catch (Exception ex)
                {
                    if (ex is SensorException || ex is DeviceException || ex is TimeoutException)
                    {
                        // The message chains every inner exception, one indented line each with
                        // its type name and message, below the outer exception's message.
                        var erorMessage = string.Format("Error initializing sensor ({0} - {1}): {2}", sensor.UsbDescription, sensor.UsbSerialNumber, ex.Message);
                        Exception inner = ex.InnerException;
                        while (inner != null)
                        {
                            erorMessage += string.Format("\r\n    {0}: {1}", inner.GetType().Name, inner.Message);
                            inner = inner.InnerException;
                        }
                        Trace.TraceError(erorMessage);
                        sensor.Dispose();
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }



        void AddSensorsToCollection(List<IUsbSensor> sensors)
        {
            foreach (IUsbSensor sensor in sensors)
                AddSensorToCollection(sensor);
        }

        void RemoveSensorsFromCollection(List<IUsbSensor> sensors)
        {
            foreach (IUsbSensor sensor in sensors)
            {
                sensor.Dispose();

                // Pending remove IDs for this serial are cleared. The collection update is queued
                // with BeginInvoke, so it may still be pending when this method returns.
                deviceIdsToRemove.RemoveWhere(d => d.Contains(sensor.UsbSerialNumber));
                usbSensors.Remove(sensor);
                Application.Current.Dispatcher.BeginInvoke(new Action<IUsbSensor>(s => detectedSensors.Remove(s)), sensor);
            }
        }

        void RemoveSensorsByDeviceId(IEnumerable<string> devices)
        {

            IEnumerable<string> serialNumbers = devices
                .Select(d => ParseSerialNumberFromFtdibusDeviceId(d))
                .Where(s => !string.IsNullOrEmpty(s));

            // serialNumbers is lazy and is re-evaluated for each sensor. ToList materializes the
            // matches before RemoveSensorsFromCollection changes deviceIdsToRemove, which is the
            // same set UpdateSensors passes in as devices.
            var usbSensorsToRemove = usbSensors.Where(s => serialNumbers.Contains(s.UsbSerialNumber)).ToList();
            RemoveSensorsFromCollection(usbSensorsToRemove.ToList());

            // Every processed ID is cleared, including those whose serial matched no tracked
            // sensor.
            deviceIdsToRemove.RemoveWhere(d => devices.Contains(d));
        }

        Object updatelock = new object();
        void AddSensorsByDeviceId(IEnumerable<string> devices)
        {
            // The lock keeps overlapping timer callbacks from running detection and additions
            // concurrently; the removal path does not take it.
            lock (updatelock)
            {
                if (devices.Any())
                {
                    // The serial list is built with ToList before detection. AddSensorToCollection
                    // later removes entries from deviceIdsToAdd, and that set is devices itself.
                    // Detection waits up to 30 seconds. IDs whose sensor is not found remain
                    // pending for the next timer callback.
                    List<IUsbSensor> sensors = UsbSensorDetection.DetectSensorsWithSerialNumbers(
                        devices.Select(d => ParseSerialNumberFromFtdibusDeviceId(d))
                            .Where(s => !string.IsNullOrEmpty(s)).ToList(),
                        TimeSpan.FromSeconds(30), true).ToList();
                    AddSensorsToCollection(sensors);
                }
            }
        }

        #endregion

    }
}
