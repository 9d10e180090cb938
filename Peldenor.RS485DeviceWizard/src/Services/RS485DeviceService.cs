/*
 * Talks to PX409 RS485 devices over serial ports through a PX409RS485Bus, opening and disposing a
 * fresh bus connection for each operation. DetectRS485Devices streams what it finds, records each
 * port's unit addresses in addressesInUseByPort and points AddressesInUse at that port's set.
 * ReadConfiguration switches AddressesInUse to the set of the selected device's port, and
 * WriteConfiguration edits that set when it changes an address. A device is either standalone,
 * reached through DetectUnaddressedDevice, or on a multi-drop bus, reached by its unit address,
 * and every operation branches on IsStandalone.
 */
using Peldenor.Devices;
using Peldenor.Devices.Products.PX409RS485;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading.Tasks;

namespace Peldenor.RS485DeviceWizard.Services
{
    public class RS485DeviceService : IRS485DeviceService
    {
        public RS485DeviceService()
        {
            // Starts empty rather than null, which the assertion in DetectRS485Devices relies on;
            // it stays this set until a detection or read replaces it.
            AddressesInUse = new HashSet<int>();
        }

        /// <summary>
        /// Returns the static path, so every instance logs to the same file.
        /// </summary>
        public string LogFilePath { get { return logFilePath; } }
        public ISet<int> AddressesInUse { get; private set; }

        /// <summary>
        /// Detects all supported RS485 devices attached to the system.
        /// When no resource name is given, every serial port is searched.
        /// </summary>
        /// <param name="resourceName">Serial port to search, or null/empty to search all ports.</param>
        /// <returns></returns>
        public IEnumerable<DetectedRS485Info> DetectRS485Devices(string resourceName)
        {
            Debug.Assert(AddressesInUse != null);

            // this method is intended to be a forward enumerator and supply results asap.
            if (String.IsNullOrEmpty(resourceName))
            {
                // Nothing runs until the caller enumerates. Each recursive call replaces
                // AddressesInUse with that port's fresh set, so once all ports are enumerated
                // AddressesInUse refers to the last port's set. With no ports, nothing is yielded
                // and the set is left unchanged.
                foreach (var portName in SerialPort.GetPortNames())
                {
                    foreach (var result in DetectRS485Devices(portName))
                    {
                        AddressesInUse.Add(result.UnitAddress);
                        yield return result;
                    }
                }
            }
            else
            {
                // a fresh set of the addresses in use on this port since we are detecting again
                AddressesInUse = addressesInUseByPort[resourceName] = new HashSet<int>();
                // Being inside an iterator, the bus is disposed when enumeration finishes or when
                // the caller stops early and disposes the enumerator.
                using (var bus = new PX409RS485Bus())
                {
                    bus.Initialize(resourceName, false, false, String.Empty);

                    // The unaddressed check comes first. If a device answers, it is reported as
                    // the only device on the port with IsStandalone true, and the addressed scan
                    // is skipped.
                    var detectedUnaddressedDevice = bus.DetectUnaddressedDevice();
                    if (detectedUnaddressedDevice != null)
                    {
                        string serialNumber = null;
                        byte unitAddress;
                        // The device is disposed before the result is yielded, so the caller
                        // receives only the copied values and holds no open device connection.
                        using (detectedUnaddressedDevice)
                        {
                            detectedUnaddressedDevice.Initialize(resourceName, false, false, String.Empty);
                            serialNumber = detectedUnaddressedDevice.SerialNumber;
                            unitAddress = detectedUnaddressedDevice.UnitAddress;
                        }
                        AddressesInUse.Add(unitAddress);
                        yield return new DetectedRS485Info
                        {
                            PortName = resourceName,
                            SerialNumber = serialNumber,
                            UnitAddress = unitAddress,
                            IsStandalone = true
                        };
                    }
                    else
                    {
                        // Each device from the addressed scan is reported with IsStandalone false.
                        // An empty scan yields nothing and leaves the port's new set empty.
                        foreach (var detectedDevice in bus.DetectDevices())
                        {
                            string serialNumber = null;
                            using (detectedDevice)
                            {
                                detectedDevice.Initialize(resourceName, false, false, String.Empty);
                                serialNumber = detectedDevice.SerialNumber;
                            }
                            AddressesInUse.Add(detectedDevice.UnitAddress);
                            yield return new DetectedRS485Info
                            {
                                PortName = resourceName,
                                SerialNumber = serialNumber,
                                UnitAddress = detectedDevice.UnitAddress,
                                IsStandalone = false
                            };
                        }
                    }
                };
            }
        }

        public PX409RS485Configuration ReadConfiguration(DetectedRS485Info detectedInfo)
        {
            // the addresses in use are those of the selected device's bus
            ISet<int> addressesInUse;
            // The map is filled only by DetectRS485Devices on this instance. For a port it never
            // scanned, AddressesInUse keeps whatever set it already held.
            if (addressesInUseByPort.TryGetValue(detectedInfo.PortName, out addressesInUse))
            {
                AddressesInUse = addressesInUse;
            }

            using (var bus = new PX409RS485Bus())
            {
                bus.Initialize(detectedInfo.PortName, false, false, "DriverSetup=visa=false");
                if (detectedInfo.IsStandalone)
                {
                    using (var device = bus.DetectUnaddressedDevice())
                    {
                        // Null means nothing answered. The exception reaches the caller, or faults
                        // the task when WriteConfiguration calls this for logging.
                        if (device == null)
                        {
                            throw new InvalidOperationException(
                                String.Format("Unable to detect device on {0} at address {1}",
                                    detectedInfo.PortName,
                                    detectedInfo.UnitAddress));
                        }

                        device.Initialize(detectedInfo.PortName, false, false, String.Empty);
                        var result = new PX409RS485Configuration
                        {
                            UnitAddress = detectedInfo.UnitAddress,
                            RSMode = device.RSMode,
                            IsAnalogOutputEnabled = device.IsAnalogOutputEnabled
                        };
                        // switch to multi-channel mode to read the termination resistor status
                        device.Protocol.WriteRSMode(PX409RS485Protocol.RSMode.RS485MultiChannel);
                        // The resistor status is read by address only while in multi-channel mode.
                        // The next line writes back the RSMode captured above, so the device
                        // returns to the mode it reported.
                        result.IsTerminalResistorEnabled = device.Protocol.ReadTerminationResistorStatus((byte)result.UnitAddress);
                        device.Protocol.WriteRSMode((byte)result.UnitAddress, result.RSMode);
                        return result;
                    }
                }
                else
                {
                    // The stored address is cast to a byte to find the device. On a bus device the
                    // resistor status is read directly, with no mode switching.
                    using (var device = bus.DetectAddressedDevice((byte)detectedInfo.UnitAddress))
                    {
                        if (device == null)
                        {
                            throw new InvalidOperationException(
                                String.Format("Unable to detect device on {0} at address {1}",
                                    detectedInfo.PortName,
                                    detectedInfo.UnitAddress));
                        }
                        device.Initialize(detectedInfo.PortName, false, false, String.Empty);
                        return new PX409RS485Configuration
                        {
                            UnitAddress = detectedInfo.UnitAddress,
                            RSMode = device.RSMode,
                            IsAnalogOutputEnabled = device.IsAnalogOutputEnabled,
                            IsTerminalResistorEnabled = device.IsTerminationResistorEnabled
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Creates and starts a task, so exceptions from a missing device or the bus show up as the
        /// task's fault rather than being thrown here. progressChangedHandler must be non-null. It
        /// is called from inside the task with 15, 45, 65, 85 and 95, and with 95 only in some
        /// standalone cases. detectedInfo is changed in place, so the caller's object ends up with
        /// the new address and standalone flag.
        /// </summary>
        public Task WriteConfiguration(DetectedRS485Info detectedInfo,
                                       PX409RS485Configuration px409Configuration,
                                       Action<int, string> progressChangedHandler,
                                       bool writeToLog)
        {
            var task = new Task(() =>
            {
                // ReadConfiguration opens and disposes its own bus before the write opens one, so
                // the two connections never overlap. It also switches AddressesInUse to this
                // port's set.
                if (writeToLog)
                {
                    // Read the original configuration as a separate connection if we are logging
                    WriteConfigurationToLog(ReadConfiguration(detectedInfo),
                                            $"Original Configuration for {detectedInfo.SerialNumber} on {detectedInfo.PortName}");
                }

                using (var bus = new PX409RS485Bus())
                {
                    progressChangedHandler(15, "Initializing serial port.");
                    bus.Initialize(detectedInfo.PortName, false, false, String.Empty);

                    if (detectedInfo.IsStandalone)
                    {
                        using (var device = bus.DetectUnaddressedDevice())
                        {
                            progressChangedHandler(45, "Initializing device communication.");
                            if (device == null)
                            {
                                throw new InvalidOperationException(
                                    String.Format("Unable to communicate with device on {0} at address {1}",
                                        detectedInfo.PortName,
                                        detectedInfo.UnitAddress));
                            }
                            device.Initialize(detectedInfo.PortName, false, false, String.Empty);
                            progressChangedHandler(65, "Writing configuration to device.");
                            device.IsAnalogOutputEnabled = px409Configuration.IsAnalogOutputEnabled;
                            progressChangedHandler(85, "Writing address to device.");
                            // For example, a device at address 1 that is given 5: lastAddress is
                            // 1, detectedInfo.UnitAddress becomes 5 so later reads reach the
                            // device, and the set drops 1 and adds 5. When the address is
                            // unchanged, the set is left alone.
                            int lastAddress = device.UnitAddress;
                            device.UnitAddress = (byte)px409Configuration.UnitAddress;
                            detectedInfo.UnitAddress = device.UnitAddress;
                            if (lastAddress != device.UnitAddress)
                            {
                                AddressesInUse.Remove(lastAddress);
                                AddressesInUse.Add(device.UnitAddress);
                            }

                            // Moving a standalone device to multi-channel mode puts it on the bus,
                            // so detectedInfo is marked non-standalone and later calls find it
                            // with DetectAddressedDevice. The resistor is then written by its new
                            // address.
                            if (px409Configuration.RSMode == PX409RS485Protocol.RSMode.RS485MultiChannel)
                            {
                                progressChangedHandler(95, "Updating RSMode");
                                device.Protocol.WriteRSMode(px409Configuration.RSMode);
                                if (px409Configuration.RSMode == PX409RS485Protocol.RSMode.RS485MultiChannel)
                                {
                                    detectedInfo.IsStandalone = false;

                                    device.Protocol.WriteTerminationResistorStatus(device.UnitAddress,
                                        px409Configuration.IsTerminalResistorEnabled);
                                }
                            }
                            else
                            {
                                // Any other target mode follows the same pattern as
                                // ReadConfiguration: switch to multi-channel mode to write the
                                // resistor, then write the target mode by address.
                                device.Protocol.WriteRSMode(PX409RS485Protocol.RSMode.RS485MultiChannel);
                                device.Protocol.WriteTerminationResistorStatus(device.UnitAddress,
                                    px409Configuration.IsTerminalResistorEnabled);
                                device.Protocol.WriteRSMode(device.UnitAddress, px409Configuration.RSMode);
                            }
                        }
                    }
                    else
                    {
                        using (
                            var device = bus.DetectAddressedDevice((byte)detectedInfo.UnitAddress))
                        {
                            progressChangedHandler(45, "Initializing device communication.");
                            if (device == null)
                            {
                                throw new InvalidOperationException(
                                    String.Format("Unable to communicate with device on {0} at address {1}",
                                        detectedInfo.PortName,
                                        detectedInfo.UnitAddress));
                            }
                            device.Initialize(detectedInfo.PortName, false, false, String.Empty);
                            progressChangedHandler(65, "Writing configuration to device.");
                            device.IsAnalogOutputEnabled = px409Configuration.IsAnalogOutputEnabled;
                            // On a bus device the resistor is set through the property, with no
                            // temporary mode switch.
                            device.IsTerminationResistorEnabled = px409Configuration.IsTerminalResistorEnabled;
                            progressChangedHandler(85, "Writing address to device.");
                            // This is the same address bookkeeping as in the standalone branch,
                            // applied to the bus's set.
                            int lastAddress = device.UnitAddress;
                            device.UnitAddress = (byte)px409Configuration.UnitAddress;
                            detectedInfo.UnitAddress = device.UnitAddress;
                            if (lastAddress != device.UnitAddress)
                            {
                                AddressesInUse.Remove(lastAddress);
                                AddressesInUse.Add(device.UnitAddress);
                            }
                            progressChangedHandler(95, "Updating RSMode");

                            // The mode is written last and uses the new address, because the
                            // device may already answer only at that address. Switching to
                            // single-channel marks detectedInfo standalone, so the next read uses
                            // unaddressed detection.
                            device.Protocol.WriteRSMode(device.UnitAddress, px409Configuration.RSMode);

                            if (px409Configuration.RSMode == PX409RS485Protocol.RSMode.RS485SingleChannel)
                            {
                                detectedInfo.IsStandalone = true;
                            }
                        }
                    }
                }

                // This is reached only if every step above succeeded. It logs the requested
                // configuration as given, not values read back from the device.
                if (writeToLog)
                {
                    WriteConfigurationToLog(px409Configuration,
                                            $"New Configuration for {detectedInfo.SerialNumber} on {detectedInfo.PortName}");
                }
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Appends one block per call and creates the folder first, so the first write works on a
        /// fresh machine. It records the product version of this assembly's file and the local time
        /// in a fixed year-month-day format.
        /// </summary>
        private static void WriteConfigurationToLog(PX409RS485Configuration config, string message)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
            using (var logger = new StreamWriter(logFilePath, true))
            {
                logger.WriteLine(message);
                logger.WriteLine("Software version {0}", FileVersionInfo.GetVersionInfo(typeof(RS485DeviceService).Assembly.Location).ProductVersion);
                logger.WriteLine("Logged on {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                logger.WriteLine("    {0}:{1}", "Address     ", config.UnitAddress);
                logger.WriteLine("    {0}:{1}", "RS Mode     ", config.RSMode);
                logger.WriteLine("    {0}:{1}", "Analog Out  ", config.IsAnalogOutputEnabled);
                logger.WriteLine("    {0}:{1}", "Termination ", config.IsTerminalResistorEnabled);
                logger.WriteLine();
            }
        }

        /// <summary>
        /// Maps a port name to the addresses found on it in the latest scan of that port. Each
        /// rescan replaces the port's set instead of merging into it.
        /// </summary>
        private Dictionary<string, ISet<int>> addressesInUseByPort = new Dictionary<string, ISet<int>>();

        /// <summary>
        /// Static and computed once, so every instance shares one file under the local application
        /// data folder.
        /// </summary>
        private static string logFilePath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                            "Peldenor",
                            "USBH Application",
                            "rs485_device_wizard.log");
    }
}
