/*
 * Manages which serial port names are assigned to each supported serial device type and stores
 * those lists in application settings. Each SerialDeviceType holds its own port list, while
 * AvailablePortNames holds the system's ports that no type has. Ports move from the available list
 * to the selected type either through the add command or by probing each available port. A refresh
 * re-derives the available list from the system and the types' lists. Nothing is saved until
 * SaveChangesCommand has every type copy its list into settings and then saves them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Diagnostics;
using Peldenor.Devices.Products.PX409RS485;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Devices.Products.Platinum;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class SerialPortConfigurationViewModel : ViewModelBase
    {
        private SerialDeviceType selectedDeviceType;
        private string selectedAvailablePortName;
        private RelayCommand refreshAvailablePortNamesCommand;

        /// <summary>
        /// Types are loaded from settings before the first refresh, so their saved ports are
        /// already excluded from AvailablePortNames. That collection must exist before the refresh
        /// fills it.
        /// </summary>
        public SerialPortConfigurationViewModel()
        {
            SupportedSerialDevices = new ObservableCollection<SerialDeviceType>();

            // Load PX409-485 Serial Port configuration settings
            List<string> px409PortNames = Properties.Settings.Default.PX409RS485PortNames.Cast<string>().ToList();
            var px409Type = new PX409RS485SerialDeviceType("PX409-RS485", px409PortNames);
            SupportedSerialDevices.Add(px409Type);

            // Load Platinum Series Serial Port configuration settings
            List<string> platinumPortNames = Properties.Settings.Default.PlatinumSerialPortNames.Cast<string>().ToList();
            var platinumType = new PlatinumSerialDeviceType("Platinum Series", platinumPortNames);
            SupportedSerialDevices.Add(platinumType);

            AvailablePortNames = new ObservableCollection<string>();

            Executed_RefreshAvailablePortNamesCommand();
        }

        public ObservableCollection<SerialDeviceType> SupportedSerialDevices { get; private set; }

        public ObservableCollection<string> AvailablePortNames { get; private set; }

        public SerialDeviceType SelectedDeviceType
        {
            get { return selectedDeviceType; }
            set { Set(() => SelectedDeviceType, ref selectedDeviceType, value); }
        }

        public string SelectedAvailablePortName
        {
            get { return selectedAvailablePortName; }
            set { Set(() => SelectedAvailablePortName, ref selectedAvailablePortName, value); }
        }

        /// <summary>
        /// Builds a new command on each read. A type's save runs only when its CanExecute allows
        /// it, which the base default always does. Settings are written once, after every type has
        /// copied its list.
        /// </summary>
        public RelayCommand SaveChangesCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    foreach (var device in SupportedSerialDevices)
                    {
                        if (device.SaveChangesCommand.CanExecute(null))
                            device.SaveChangesCommand.Execute(null);
                    }

                    Properties.Settings.Default.Save();
                }
                );
            }
        }

        /// <summary>
        /// Enabled only when a type is selected and the port is non-empty and not already on that
        /// type. Taking the port off AvailablePortNames stops it from being offered to another
        /// type.
        /// </summary>
        public RelayCommand<string> AddPortToDeviceTypeCommand
        {
            get
            {
                return new RelayCommand<string>(
                    (s) =>
                    {
                        SelectedDeviceType.PortNames.Add(s);
                        AvailablePortNames.Remove(s);
                    },

                    (s) =>
                    {
                        return SelectedDeviceType != null && !string.IsNullOrEmpty(s) && !SelectedDeviceType.PortNames.Contains(s);
                    }
                    );
            }
        }

        public RelayCommand RefreshAvailablePortNamesCommand
        {
            get
            {
                if (refreshAvailablePortNamesCommand == null)
                    refreshAvailablePortNamesCommand = new RelayCommand(Executed_RefreshAvailablePortNamesCommand);

                return refreshAvailablePortNamesCommand;
            }
        }

        /// <summary>
        /// Refreshes first so that only current, unassigned ports are probed. A port whose probe
        /// throws is logged and skipped, and the scan carries on. The closing refresh drops the
        /// newly assigned ports from AvailablePortNames. Enabled only while a type is selected.
        /// </summary>
        public RelayCommand ScanPortsForSelectedDeviceCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        RefreshAvailablePortNamesCommand.Execute(null);

                        foreach (var port in AvailablePortNames)
                        {
                            try
                            {
                                // The loop adds to the type's PortNames, not to
                                // AvailablePortNames, so the collection being enumerated is not
                                // changed.
                                if (SelectedDeviceType.DetectDeviceOnPort(port))
                                    SelectedDeviceType.PortNames.Add(port);
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceError("Error detecting {0} on port {1}: {2}", SelectedDeviceType.DeviceTypeName, port, ex.Message);
                            }
                        }

                        RefreshAvailablePortNamesCommand.Execute(null);
                    },

                    () =>
                    {
                        return SelectedDeviceType != null;
                    }
                );
            }
        }

        /// <summary>
        /// Recomputes the available ports as the system ports minus every type's ports, then edits
        /// the existing collection in place so bindings keep the same instance. Example: the system
        /// reports COM1, COM3 and COM4, a type holds COM3, and the available list is {COM1, COM5}.
        /// COM5 is removed and COM4 is added, leaving {COM1, COM4}.
        /// </summary>
        private void Executed_RefreshAvailablePortNamesCommand()
        {
            var currentlyAvailablePorts = SerialPort.GetPortNames().Except(SupportedSerialDevices.SelectMany(d => d.PortNames)).ToList();
            var portsToRemove = AvailablePortNames.Except(currentlyAvailablePorts).ToList();
            // portsToAdd is lazy and is evaluated only in the add loop, after the removals have
            // been made.
            var portsToAdd = currentlyAvailablePorts.Except(AvailablePortNames);

            foreach (var port in portsToRemove)
                AvailablePortNames.Remove(port);

            foreach (var port in portsToAdd)
                AvailablePortNames.Add(port);
        }

        /// <summary>
        /// Base device type that detects nothing and saves nothing. A subclass overrides
        /// DetectDeviceOnPort and ExecuteSaveChangesCommand to take part in scanning and saving.
        /// </summary>
        public class SerialDeviceType
        {
            private RelayCommand<string> removePortCommand;
            private RelayCommand saveChangesCommand;

            public SerialDeviceType(string name, IEnumerable<string> ports)
            {
                DeviceTypeName = name;
                PortNames = new ObservableCollection<string>(ports);
            }

            public string DeviceTypeName { get; set; }

            public ObservableCollection<string> PortNames { get; set; }

            /// <summary>
            /// Removing a port does not return it to AvailablePortNames. The next refresh offers it
            /// again if the system still reports it.
            /// </summary>
            public RelayCommand<string> RemovePortCommand
            {
                get
                {
                    if (removePortCommand == null)
                        removePortCommand = new RelayCommand<string>((s) => { PortNames.Remove(s); }, (s) => { return !string.IsNullOrEmpty(s); });

                    return removePortCommand;
                }
            }

            public RelayCommand SaveChangesCommand
            {
                get
                {
                    if (saveChangesCommand == null)
                        saveChangesCommand = new RelayCommand(ExecuteSaveChangesCommand, CanExecuteSaveChangesCommand);

                    return saveChangesCommand;
                }
            }

            public virtual bool DetectDeviceOnPort(string portName) { return false; }

            protected virtual void ExecuteSaveChangesCommand() { }

            protected virtual bool CanExecuteSaveChangesCommand() { return true; }
        }

        public class PX409RS485SerialDeviceType : SerialDeviceType
        {
            public PX409RS485SerialDeviceType(string name, IEnumerable<string> ports)
                : base(name, ports)
            {
            }

            /// <summary>
            /// Reports a device when the bus, opened on the port, finds at least one unit. The
            /// using block disposes the bus even if detection throws, and the exception passes to
            /// the caller.
            /// </summary>
            public override bool DetectDeviceOnPort(string portName)
            {
                using (var bus = new PX409RS485Bus())
                {
                    bus.Initialize(portName, false, false, string.Empty);
                    return bus.DetectDevices().Any();
                }
            }

            /// <summary>
            /// Replaces the stored list with this type's current ports. The list reaches disk only
            /// when the outer command calls Settings.Save.
            /// </summary>
            protected override void ExecuteSaveChangesCommand()
            {
                Properties.Settings.Default.PX409RS485PortNames.Clear();
                Properties.Settings.Default.PX409RS485PortNames.AddRange(PortNames.ToArray());
            }
        }

        public class PlatinumSerialDeviceType : SerialDeviceType
        {
            public PlatinumSerialDeviceType(string name, IEnumerable<string> ports)
                : base(name, ports)
            {
            }

            /// <summary>
            /// Treats a device as present when its firmware version is non-null. The device is
            /// disposed afterwards in either case.
            /// </summary>
            public override bool DetectDeviceOnPort(string portName)
            {
                using (var device = new PlatinumSerialDevice())
                {
                    device.Initialize(portName, false, false, string.Empty);
                    return device.FirmwareVersion != null;
                }
            }

            /// <summary>
            /// Follows the same clear-and-copy pattern as the PX409 type, writing into the Platinum
            /// port setting.
            /// </summary>
            protected override void ExecuteSaveChangesCommand()
            {
                Properties.Settings.Default.PlatinumSerialPortNames.Clear();
                Properties.Settings.Default.PlatinumSerialPortNames.AddRange(PortNames.ToArray());
            }
        }
    }
}
