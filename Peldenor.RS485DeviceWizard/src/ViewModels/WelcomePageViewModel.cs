/*
 * Drives the wizard's first page: it finds PX409-RS485 devices through the injected service,
 * selects one, and loads that device's configuration into DeviceConfiguration. Detection starts in
 * the constructor and runs on a background task. It scans either every serial port or only the
 * port given as the first command-line argument, and a second argument can name the serial number
 * to select. Assigning DetectedDevices raises WelcomeMessage, chooses a device if needed and reads
 * its configuration. IsBusy blocks a second detection until the task's finally block clears it.
 */
namespace Peldenor.RS485DeviceWizard.ViewModels
{
    using Peldenor.Devices;
    using Peldenor.RS485DeviceWizard.Services;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Linq;
    using System.IO.Ports;
    using GalaSoft.MvvmLight.CommandWpf;

    /// <summary>
    /// Represents the view model for the welcome page.
    /// </summary>
    public class WelcomePageViewModel : WizardPageViewModelBase
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomePageViewModel"/> class.
        /// </summary>
        /// <param name="rs485Service">The RS485 device service.</param>
        public WelcomePageViewModel(IRS485DeviceService rs485Service)
        {
            this.rs485Service = rs485Service;
            this.DisplayName = Resources.Strings.WelcomePageTitle;

            // GetCommandLineArgs puts the executable path at index 0, so args[1] is the first real
            // argument, e.g. COM3 in "wizard.exe COM3 12345".
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length >= 2)
            {
                this.rs485PortName = args[1];
            }

            // Starts detection right away; the returned task is not awaited, so the constructor
            // finishes while the scan is still running.
            this.ExecuteDetectDevicesCommand();
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the welcome message.
        /// </summary>
        /// <value>
        /// The welcome message.
        /// </value>
        public string WelcomeMessage
        {
            get
            {
                // DetectedDevices stays null until the first detection assigns a list, so until
                // then only the selection prompt is shown.
                if (this.DetectedDevices == null)
                {
                    return Resources.Strings.WelcomePageSelectSensorPrompt;
                }

                string formatStr = Resources.Strings.WelcomePageDetectedSensorsFormat;
                string contentMsg = Resources.Strings.WelcomePageSelectSensorPrompt;

                if (this.DetectedDevices.Count == 1)
                {
                    formatStr = Resources.Strings.WelcomePageOneDetectedDeviceFormat;
                }
                else if (this.DetectedDevices.Count == 0)
                {
                    formatStr = Resources.Strings.WelcomePageNoDevicesFound;
                    contentMsg = Resources.Strings.WelcomePageAttachDevicePrompt;
                }

                // The format string and the second line are joined before formatting, so {0} in
                // either one receives the count. For example, 3 devices give the plural format
                // with the selection prompt, while 0 devices swap in the not-found text and the
                // attach prompt.
                return string.Format(formatStr + Environment.NewLine + contentMsg, DetectedDevices.Count);
            }
        }

        /// <summary>
        /// Gets the status message.
        /// </summary>
        /// <value>
        /// The status message.
        /// </value>
        public string StatusMessage
        {
            get
            {
                return this.statusMessage;
            }

            set
            {
                this.Set(() => this.StatusMessage, ref this.statusMessage, value);
            }
        }

        /// <summary>
        /// Gets or sets the detected devices.
        /// </summary>
        /// <value>
        /// The detected devices.
        /// </value>
        public List<DetectedRS485Info> DetectedDevices
        {
            get
            {
                return this.detectedDevices;
            }

            set
            {
                // Set reports a change only for a different list reference, so WelcomeMessage and
                // the selection logic run once per detection result.
                if (this.Set(() => this.DetectedDevices, ref this.detectedDevices, value))
                {
                    RaisePropertyChanged(() => this.WelcomeMessage);

                    if (this.DetectedDevices != null)
                    {
                        // Contains uses reference equality because DetectedRS485Info does not
                        // override Equals, so each fresh detection list replaces the previous
                        // selection.
                        if (this.SelectedDevice == null || !this.DetectedDevices.Contains(this.SelectedDevice))
                        {
                            // Try to open with the parameter passed in from LabView,
                            // or the first device in the list
                            string[] args = Environment.GetCommandLineArgs();
                            DetectedRS485Info selected = null;
                            if (args.Length >= 3)
                            {
                                // With a serial number argument there is no fallback: if no device
                                // matches, selected stays null and IsValid returns false.
                                selected = this.DetectedDevices.FirstOrDefault(d => d.SerialNumber == args[2]);
                            }
                            else
                            {
                                selected = this.DetectedDevices.FirstOrDefault();
                            }

                            // Assigns the base property directly so the override's own
                            // configuration read is skipped; the read happens once just below.
                            base.SelectedDevice = selected;
                        }

                        if (this.SelectedDevice != null)
                        {
                            try
                            {
                                var c = this.rs485Service.ReadConfiguration(this.SelectedDevice);

                                // The as cast leaves DeviceConfiguration null if the service
                                // returns any other configuration type.
                                this.DeviceConfiguration = c as PX409RS485Configuration;
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceError("Error reading configuration: {0}", ex);

                                this.DeviceConfiguration = null;
                                // Clearing through the override re-enters its setter with null,
                                // which stores null and reads nothing.
                                this.SelectedDevice = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected device.
        /// </summary>
        /// <value>
        /// The selected device.
        /// </value>
        public override DetectedRS485Info SelectedDevice
        {
            get
            {
                return base.SelectedDevice;
            }

            set
            {
                // object.Equals falls back to reference equality here, so selecting the same
                // instance again does not read the configuration again.
                if (!object.Equals(base.SelectedDevice, value))
                {
                    base.SelectedDevice = value;

                    if (this.SelectedDevice != null)
                    {
                        try
                        {
                            var c = this.rs485Service.ReadConfiguration(this.SelectedDevice);

                            this.DeviceConfiguration = c as PX409RS485Configuration;
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError("Error reading configuration: {0}", ex);

                            this.DeviceConfiguration = null;
                            this.SelectedDevice = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the detect devices command.
        /// </summary>
        public RelayCommand DetectDevicesCommand
        {
            get
            {
                if (this.detectDevicesCommand == null)
                {
                    // CanExecute follows IsBusy, so the command is disabled during a scan once the
                    // command manager re-queries it.
                    this.detectDevicesCommand = new RelayCommand(this.ExecuteDetectDevicesCommand, this.CanExecuteDetectDevicesCommand);
                }

                return this.detectDevicesCommand;
            }
        }

        #endregion
        #region ICommand Callback Methods

        /// <summary>
        /// Executes the detect devices command.
        /// </summary>
        private void ExecuteDetectDevicesCommand()
        {
            if (this.CanExecuteDetectDevicesCommand())
            {
                this.DetectRS485DevicesTask();
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute detect devices command].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can execute detect devices command]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteDetectDevicesCommand()
        {
            return !this.IsBusy;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Determines whether this presentation instance is valid.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsValid()
        {
            // The page is valid only while a device is selected, which also means its
            // configuration read did not fail.
            return this.SelectedDevice != null;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Detects the RS485 devices task.
        /// </summary>
        /// <returns></returns>
        private Task DetectRS485DevicesTask()
        {
            // The body runs on a thread-pool thread, so StatusMessage, IsBusy and DetectedDevices
            // raise change notifications off the UI thread, and the configuration read that
            // DetectedDevices triggers also runs there.
            return Task.Factory.StartNew(() =>
                {
                    // Checked again inside the task because a scan may have started between the
                    // caller's check and this point.
                    if (this.CanExecuteDetectDevicesCommand())
                    {
                        this.IsBusy = true;
                        this.StatusMessage = "Detecting devices.";

                        // Queued to the UI dispatcher so that bound commands re-query CanExecute
                        // there and see the new IsBusy value.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CommandManager.InvalidateRequerySuggested();
                        }));

                        try
                        {
                            if (string.IsNullOrEmpty(this.rs485PortName))
                            {
                                var allDevices = new List<DetectedRS485Info>();
                                // Each port is tried separately; a failure on one port is logged
                                // and skipped, so devices found on other ports are kept.
                                foreach (var portName in SerialPort.GetPortNames())
                                {
                                    this.StatusMessage = string.Format("Detecting devices on {0}", portName);
                                    try
                                    {
                                        allDevices.AddRange(this.rs485Service.DetectRS485Devices(portName).ToList());
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.TraceError("Error detecting devices on {0}: {1}", portName, ex);
                                    }
                                }

                                // The combined list is assigned once, after every port is scanned,
                                // so selection and the configuration read happen only a single
                                // time.
                                this.DetectedDevices = allDevices;
                            }
                            else
                            {
                                this.StatusMessage = string.Format("Detecting devices on {0}", this.rs485PortName);
                                // With a port from the command line, any failure falls through to
                                // the outer catch instead of being skipped.
                                this.DetectedDevices = this.rs485Service.DetectRS485Devices(this.rs485PortName).ToList();
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError("Error detecting devices: {0}", ex);

                            // An empty list rather than null, so WelcomeMessage reports that no
                            // devices were found.
                            this.DetectedDevices = new List<DetectedRS485Info>();
                        }
                        finally
                        {
                            // Runs on success or failure, clearing the busy state and status text
                            // so detection can run again.
                            this.IsBusy = false;
                            this.StatusMessage = string.Empty;

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                CommandManager.InvalidateRequerySuggested();
                            }));
                        }
                    }
                });
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// _detected devices.
        /// </summary>
        private List<DetectedRS485Info> detectedDevices;

        /// <summary>
        /// _command (RelayCommand) for the detect devices Command ICommand
        /// </summary>
        private RelayCommand detectDevicesCommand;

        /// <summary>
        /// _status message
        /// </summary>
        private string statusMessage;

        /// <summary>
        /// RS485 port name.
        /// </summary>
        private string rs485PortName;

        /// <summary>
        /// RS485 device service.
        /// </summary>
        private IRS485DeviceService rs485Service;

        #endregion
    }
}
