using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Peldenor.Devices.IO.Ftd2xx;

namespace Peldenor.Cake.Sensors.Usb
{
    /// <summary>
    /// Detects connected USB sensors.
    /// </summary>
    public class UsbSensorDetection
    {
        static object d2xxDetectLock = new object();
        
        /// <summary>
        /// Detect connected sensors.
        /// </summary>
        /// <param name="waitForVcp">
        /// If true, wait for the VCP driver to wake up before attempting connection.
        /// If false, only ports that are in use will be examined.
        /// </param>
        /// <returns></returns>
        public static IEnumerable<IUsbSensor> DetectSensors(bool waitForVcp = false)
        {
            SensorDiagnostics.SensorSource.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Detecting USB sensors");
            return DetectD2xxUsbSensors(waitForVcp);
        }

        /// <summary>
        /// Detect connected sensors with the given serial number
        /// </summary>
        /// <param name="serialNumber">
        /// The serial number to look for.
        /// </param>
        /// <param name="timeout"></param>
        /// <param name="waitForVcp"></param>
        /// <returns></returns>
        public static IUsbSensor DetectSensorWithSerial(string serialNumber, TimeSpan timeout, bool waitForVcp = false)
        {
            SensorDiagnostics.SensorSource.TraceInformation("Detecting USB sensors with serial = {0}", serialNumber);


            var detectStart = DateTime.Now;
            IUsbSensor found = null;
            while ((found == null) && (DateTime.Now - detectStart < timeout))
            {
                found = DetectSensors(waitForVcp)
                            .ToList()
                            .FirstOrDefault((s) => s.UsbSerialNumber == serialNumber);
                if (found == null)
                {
                    // We didn't find anything yet, wait so we don't burn up resources.
                    Thread.Sleep(250);
                }
            }

            if (found == null)
            {
                SensorDiagnostics.SensorSource.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, "No USB sensor found with serial = {0}", serialNumber);
            }
            else
            {
                SensorDiagnostics.SensorSource.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "Found sensor [{0}] with driver [{1}] for serial = {2}", found.UsbDescription, found.GetType().Name, serialNumber);
            }

            return found;
        }

        /// <summary>
        /// Detect a list of sensors by their serial numbers. 
        /// If we haven't found all sensors within the timeout, fail out and return the ones we found.
        /// </summary>
        /// <param name="serialNumbers"></param>
        /// <param name="timeout"></param>
        /// <param name="waitForVcp"></param>
        /// <returns></returns>
        public static IEnumerable<IUsbSensor> DetectSensorsWithSerialNumbers(List<string> serialNumbers, TimeSpan timeout, bool waitForVcp = false)
        {
            var remainingSerialNumbers = new List<string>(serialNumbers);
            SensorDiagnostics.SensorSource.TraceInformation("Detecting USB sensors with serial numbers " + String.Join(",", remainingSerialNumbers));

            var detectStart = DateTime.Now;
            while (remainingSerialNumbers.Count > 0 && DateTime.Now - detectStart < timeout)
            {
                var found = DetectSensors(waitForVcp)
                            .ToList()
                            .FirstOrDefault((s) => remainingSerialNumbers.Contains(s.UsbSerialNumber));
                if (found != null)
                {
                    remainingSerialNumbers.Remove(found.UsbSerialNumber);
                    yield return found;
                }
                if (remainingSerialNumbers.Count > 0)
                {
                    // We didn't find anything, wait so we don't burn up resources.
                    Thread.Sleep(350);
                }
            }

            // If we didn't find all the serial numbers, indicate a warning.
            if (remainingSerialNumbers.Count > 0)
            {
                string message = "Could not find sensors with serial numbers " + string.Join(",", remainingSerialNumbers);
                SensorDiagnostics.SensorSource.TraceEvent(System.Diagnostics.TraceEventType.Warning, 0, message);
            }
        }

        /// <summary>
        /// Concrete implementation of DetectSensors that uses the FTD2XX driver on Windows.
        /// </summary>
        /// <param name="waitForVcp"></param>
        /// <returns></returns>
        internal static IEnumerable<IUsbSensor> DetectD2xxUsbSensors(bool waitForVcp)
        {
            // Only detect devices if we have the driver available.
            if (Ftd2xxDetection.IsFtd2xxAvailable) 
            {
                lock (d2xxDetectLock)
                {
                    SensorDiagnostics.SensorSource.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Detecting FTDI D2XX sensors");
                    IEnumerable<FTDeviceInfoNode> deviceInfo = null;
                    try
                    {
                        deviceInfo = Ftd2xxDetection.DetectFtd2xxDevices().ToList();
                    }
                    catch (Ftd2xxException)
                    {
                        yield break;
                    }
                    var d2xxProducts = GetUsbSensorTypes().ToList();
                    foreach (var di in deviceInfo)
                    {
                        if (waitForVcp && !di.IsInUse)
                        {
                            // The sensors will enumerate as FTDI until we wake them up with a prolog.
                            bool skip = false;
                            using (var tempDevice = new FtdiDevice(di))
                            {
                                try
                                {
                                    tempDevice.Open();
                                    if (string.IsNullOrEmpty(tempDevice.ReadPortName()))
                                    {
                                        skip = true;
                                    }
                                }
                                catch (Ftd2xxException)
                                {
                                }
                            }
                            if (skip) { continue; }
                        }


                        var type = d2xxProducts.FirstOrDefault((t) =>
                        {
                            return GetD2xxDescriptions(t).Contains(di.Description);
                        });
                        
                        if (type != null)
                        {
                            IUsbSensor sensor = Activator.CreateInstance(type, di) as IUsbSensor;
                            SensorDiagnostics.SensorSource.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Detected sensor with driver: {0} ({1}) using {2}", di.Description, di.SerialNumber, sensor.GetType().Name);
                            yield return sensor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get all the implementations of IUsbSensor that are decorated with the 
        /// UsbDescriptionAttribute.
        /// </summary>
        /// <returns>
        /// An IEnumerable containing the types.
        /// </returns>
        public static IEnumerable<Type> GetUsbSensorTypes()
        {
            return from assembly in AppDomain.CurrentDomain.GetAssemblies()
                   from type in assembly.GetTypes()
                   where Attribute.IsDefined(type, typeof(UsbDescriptionAttribute))
                   select type;
        }
        
        /// <summary>
        /// Get the FTD2XX descriptions for the given type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static IEnumerable<string> GetD2xxDescriptions(Type type)
        {
            return ((IEnumerable)type.GetCustomAttributes(typeof(UsbDescriptionAttribute), false))
                    .Cast<UsbDescriptionAttribute>()
                    .Select(a => a.UsbDescription);
        }
    }

    /// <summary>
    /// Provides meta data on a sensor: its FTD2XX description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class UsbDescriptionAttribute : Attribute
    {
        public UsbDescriptionAttribute(string usbDescription)
        {
            this.UsbDescription = usbDescription;
        }

        public string UsbDescription { get; private set; }
    }
}
