/*
 * Walks a selected pressure or load sensor through a firmware update and hands it back to the
 * sensor manager afterwards. The view refreshes the sensor list, picks an .s19 file and starts
 * programming through commands. Programming detaches the sensor from the manager and finds its
 * serial port, either through the RS-485 bus or by asking the FTDI driver. It then switches the
 * device into its bootloader on a worker task and launches the external programmer, whose output
 * drives the status and percentage properties. When the programmer exits, or any step fails,
 * monitoring restarts and the sensor is added back or re-detected. The command's CanExecute is
 * gated by the shared programmerProcess field and the CanQuit flag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Cake.Sensors;
using Peldenor.Cake.Sensors.Usb;
using Peldenor.Devices.IO;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Ports;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.PX409RS485;

namespace Peldenor.Cake.Desktop.ViewModels
{
    /// <summary>
    /// Exposes bindable state and commands to the firmware update view; all sensor access goes
    /// through the injected sensor manager.
    /// </summary>
    public class FirmwareUpdaterViewModel : ViewModelBase
    {
        /// <summary>
        /// Executable started for every programming run; its arguments are filled in only after the
        /// bootloader handshake succeeds.
        /// </summary>
        private const string firmwareProgrammerPath = @"usbhprg.exe";

        /// <summary>
        /// Every RS-485 path casts this to AggregateSensorManager, so those paths need that
        /// concrete type and would throw InvalidCastException otherwise.
        /// </summary>
        private ISensorManager sensorManager;
        /// <summary>
        /// Non-null from SetupProcess until the programmer exits, the bootloader step fails or the
        /// user cancels, and CanExecute_ProgramSensorCommand uses it as the "busy" marker.
        /// </summary>
        private Process programmerProcess;

        public FirmwareUpdaterViewModel(ISensorManager sensorManager)
        {
            this.sensorManager = sensorManager;

            AvailableSensors = new ObservableCollection<ProgrammableUsbSensorViewModel>();

            FindFirmwareFileCommand = new RelayCommand(Executed_FindFirmwareFileCommand);
            // Only this command has a CanExecute; WPF re-queries it on UI input or after
            // CommandManager.InvalidateRequerySuggested.
            ProgramSensorCommand = new RelayCommand(Executed_ProgramSensorCommand, CanExecute_ProgramSensorCommand);
            RefreshSensorListCommand = new RelayCommand(Executed_RefreshSensorListCommand);
            ResetViewModelCommand = new RelayCommand(Executed_ResetViewModelCommand);
        }

        private ProgrammableUsbSensorViewModel selectedSensor;
        public ProgrammableUsbSensorViewModel SelectedSensor
        {
            get { return this.selectedSensor; }
            set
            {
                Set(() => SelectedSensor, ref selectedSensor, value);
            }
        }

        public ObservableCollection<ProgrammableUsbSensorViewModel> AvailableSensors { get; private set; }

        /// <summary>
        /// Wraps any programmable sensor for the list; the same wrapper type is used for USB and
        /// RS-485 devices.
        /// </summary>
        public class ProgrammableUsbSensorViewModel : ViewModelBase
        {
            public ProgrammableUsbSensorViewModel(ISensor sensor)
            {
                Sensor = sensor;
                // Stays null for the RS-485 wrappers, and ProgramSensor uses that null to choose
                // between the USB and the RS-485 path.
                UsbSensor = sensor as IUsbSensor;
            }

            public ISensor Sensor { get; private set; }
            public IUsbSensor UsbSensor { get; private set; }

            public string Description { get { return string.Format("{0}", Sensor.Identifier); } }
        }

        private string firmwareFilePath;
        public string FirmwareFilePath
        {
            get { return this.firmwareFilePath; }
            set
            {
                // Set returns true only when the value actually changed, so re-selecting the same
                // path does not re-run validation.
                if (Set(() => FirmwareFilePath, ref firmwareFilePath, value))
                {
                    ValidateFirmwareFile();
                }
            }
        }

        /// <summary>
        /// Tri-state, but the shown code only ever sets true (file exists) or null, so false never
        /// appears.
        /// </summary>
        private bool? isFirmwareFileValid = null;
        public bool? IsFirmwareFileValid
        {
            get { return this.isFirmwareFileValid; }
            set
            {
                Set(() => IsFirmwareFileValid, ref isFirmwareFileValid, value);
            }
        }

        private readonly object programmerOutputLock = new object();
        private string programmerOutput;
        public string ProgrammerOutput
        {
            get { return this.programmerOutput; }
            set
            {
                Set(() => ProgrammerOutput, ref programmerOutput, value);
            }
        }

        private string programmerStatus;
        public string ProgrammerStatus
        {
            get { return this.programmerStatus; }
            set
            {
                Set(() => ProgrammerStatus, ref programmerStatus, value);
            }
        }

        private int progressPercentage;
        public int ProgressPercentage
        {
            get { return this.progressPercentage; }
            set
            {
                Set(() => ProgressPercentage, ref progressPercentage, value);
            }
        }

        private bool? programmingSuccessful = null;
        public bool? ProgrammingSuccessful
        {
            get { return this.programmingSuccessful; }
            set
            {
                Set(() => ProgrammingSuccessful, ref programmingSuccessful, value);
            }
        }

        /// <summary>
        /// Cleared while a sensor is detached for programming; set back to true by the re-add and
        /// re-detect helpers.
        /// </summary>
        private bool canQuit = true;
        public bool CanQuit
        {
            get { return this.canQuit; }
            set
            {
                Set(() => CanQuit, ref canQuit, value);
            }
        }

        public ICommand ResetViewModelCommand { get; private set; }
        public ICommand RefreshSensorListCommand { get; private set; }
        public ICommand FindFirmwareFileCommand { get; private set; }
        public ICommand ProgramSensorCommand { get; private set; }
        #region Commands

        /// <summary>
        /// Rebuilds the list from the manager's current sensors, so existing wrapper instances are
        /// replaced and any previous selection object is no longer in the list.
        /// </summary>
        private void Executed_RefreshSensorListCommand()
        {
            AvailableSensors.Clear();
            sensorManager.Sensors.OfType<IUsbSensor>().ToList().ForEach(
                s =>
                {
                    // Only USB sensors whose description is exactly one of these two strings are
                    // offered; everything else is filtered out.
                    if (s.UsbDescription == "USBPX2" || s.UsbDescription == "USBLC1")
                    {
                        AvailableSensors.Add(new ProgrammableUsbSensorViewModel(s));
                    }
                });

            // Addressed and unaddressed RS-485 wrappers are scanned separately, both filtered on
            // the same firmware name.
            sensorManager.Sensors.OfType<PX409RS485AddressedDeviceWrapper>().ToList().ForEach(
                s =>
                {
                    if (s.FirmwareName == "485PX1")
                    {
                        AvailableSensors.Add(new ProgrammableUsbSensorViewModel(s));
                    }
                });

            sensorManager.Sensors.OfType<PX409RS485UnaddressedDeviceWrapper>().ToList().ForEach(
                s =>
                {
                    if (s.FirmwareName == "485PX1")
                    {
                        AvailableSensors.Add(new ProgrammableUsbSensorViewModel(s));
                    }
                });
        }

        /// <summary>
        /// Returns the view to its starting state after a run; the firmware path and its validity
        /// are kept.
        /// </summary>
        private void Executed_ResetViewModelCommand()
        {
            Executed_RefreshSensorListCommand();
            // Drops the reference so CanExecute_ProgramSensorCommand can allow a new run.
            this.programmerProcess = null;
            this.ProgrammingSuccessful = null;
            this.ProgressPercentage = 0;
            this.ProgrammerStatus = string.Empty;
            this.ProgrammerOutput = string.Empty;
        }

        private void Executed_FindFirmwareFileCommand()
        {
            // Only .s19 files are offered; the chosen path goes through the FirmwareFilePath
            // setter, which validates it.
            var dlg = new OpenFileDialog() { Filter = "Firmware File (*.s19)|*.s19" };
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                this.FirmwareFilePath = dlg.FileName;
            }
        }

        private bool CanExecute_ProgramSensorCommand()
        {
            // All three must hold: an existing file, no run in progress and no detached sensor.
            return IsFirmwareFileValid == true && programmerProcess == null && CanQuit;
        }

        private void Executed_ProgramSensorCommand()
        {
            ProgramSensor();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds a fresh Process per run and wires its events; Start is deferred to the bootloader
        /// continuation.
        /// </summary>
        private void SetupProcess()
        {
            // set up our new programmer process
            this.programmerProcess = new Process();
            this.programmerProcess.StartInfo.FileName = firmwareProgrammerPath;
            // Both streams are redirected and read asynchronously, so output arrives line by line
            // through the two DataReceived handlers.
            this.programmerProcess.StartInfo.RedirectStandardOutput = true;
            this.programmerProcess.StartInfo.RedirectStandardError = true;
            this.programmerProcess.StartInfo.CreateNoWindow = true; // don't show command line tool
            this.programmerProcess.StartInfo.UseShellExecute = false; // so we can redirect stdout
            // Without this the Exited event is not raised and Process_Exited would never reset
            // state.
            this.programmerProcess.EnableRaisingEvents = true;
            this.programmerProcess.OutputDataReceived += Process_OutputDataReceived;
            this.programmerProcess.ErrorDataReceived += Process_ErrorDataReceived;
            this.programmerProcess.Exited += Process_Exited;
        }

        /// <summary>
        /// Any path change resets progress to 0; existence is the only check made.
        /// </summary>
        private void ValidateFirmwareFile()
        {
            ProgressPercentage = 0;
            if (File.Exists(firmwareFilePath))
            {
                IsFirmwareFileValid = true;
            }
            else
            {
                IsFirmwareFileValid = null;
            }
        }

        /// <summary>
        /// Detaches the sensor, resolves its serial port and asks the user to reset it. It then
        /// starts EnterBootloader on a task whose continuation either launches the programmer or
        /// restores the sensor.
        /// </summary>
        private void ProgramSensor()
        {
            // Thrown rather than ignored because the command's CanExecute does not check
            // SelectedSensor.
            if (SelectedSensor == null || string.IsNullOrEmpty(firmwareFilePath))
            {
                throw new InvalidOperationException("Sensor and firmware file path must not be null or empty");
            }

            if (IsFirmwareFileValid == true)
            {
                ProgrammingSuccessful = null;
                ProgressPercentage = 0;

                PX409RS485Bus rs485Bus = null;
                string portName = null;
                // A sensor that is not initialized skips the confirmation and removal and goes
                // straight to port discovery.
                if (SelectedSensor.Sensor.IsInitialized)
                {
                    if (MessageBox.Show("Programming the sensor will interrupt any monitoring, logging, charting you currently have running invloving this sensor.\r\n" +
                        "Do you wish to continue?",
                        "Confirm Programming", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                    else
                    {
                        // Set before the sensor is detached so neither quitting nor a second run
                        // can start while it is away from the manager.
                        CanQuit = false;
                        // A USB sensor is closed and removed so its port is free for
                        // EnterBootloader and the programmer.
                        if (SelectedSensor.UsbSensor != null)
                        {
                            // USB sensors will hold the port void so we'll remove the sensor
                            SelectedSensor.Sensor.Close();

                            sensorManager.RemoveSensor(SelectedSensor.Sensor);
                        }
                        else
                        {
                            // RS485 sensors can dynamically reinitialise
                            // we'll just remove it from the sensor manager for now
                            foreach (var rs485Manager in ((AggregateSensorManager)sensorManager).Managers.OfType<RS485SensorManager>())
                            {
                                // Only the RS-485 manager that owns the selected sensor is
                                // touched.
                                if (rs485Manager.Sensors.Contains(SelectedSensor.Sensor))
                                {
                                    // ToList copies the bus dictionary first because RemoveSensor
                                    // runs inside the loop. The bus whose key appears in the
                                    // selected sensor's resource name supplies rs485Bus and the
                                    // port name.
                                    foreach (var kv in rs485Manager.PX409RS485Busses.ToList())
                                    {
                                        if (SelectedSensor.Sensor.ConnectionResourceName.Contains(kv.Key))
                                        {
                                            rs485Bus = kv.Value;
                                            portName = rs485Bus.ResourceName;
                                        }
                                        // Runs for every bus of this manager, not just the matched
                                        // one, so all of that manager's sensors are removed.
                                        rs485Manager.Sensors.Where(s => s.ConnectionResourceName.Contains(kv.Key)).ToList()
                                            .ForEach(s => rs485Manager.RemoveSensor(s));
                                    }
                                }
                            }
                        }
                    }
                }

                // Called before the port check so programmerProcess is already non-null, which
                // keeps the program command disabled from here on.
                SetupProcess();

                // see if we're dealing with an FTD2XX USB sensor
                // if so, we'll use the FTD2XX library to extract the COM port
                // until we do, we don't know the COM port and can't go any further.
                if (SelectedSensor.UsbSensor != null && Ftd2xxDetection.IsFtd2xxAvailable)
                {
                    // Only runs for USB sensors when the FTDI library is present; RS-485 sensors
                    // already got their port name from the bus.
                    var devices = Ftd2xxDetection.DetectFtd2xxDevices();
                    foreach (var device in devices)
                    {
                        // A device matches only when both its description and serial number equal
                        // the selected USB sensor's values.
                        if (device.Description == SelectedSensor.UsbSensor.UsbDescription &&
                                device.SerialNumber == selectedSensor.UsbSensor.UsbSerialNumber)
                        {
                            FtdiDevice ftdDevice = new FtdiDevice(device);
                            // Connect to the device
                            using (ftdDevice)
                            {
                                ftdDevice.Open();
                                // The COM port name is read from the opened device, and break then
                                // leaves the foreach after the using block disposes it.
                                portName = ftdDevice.ReadPortName();
                                break;
                            }
                        }
                    }
                }

                // portName stays null if no bus or FTDI device matched, or if the sensor was not
                // initialized and is RS-485, so the run stops here.
                if (string.IsNullOrEmpty(portName))
                {
                    MessageBox.Show("There was an error reading information from the device.\r\n" +
                        "Please try again.", "Read Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    programmerProcess = null;
                    if (!CanQuit)
                    {
                        if (SelectedSensor.UsbSensor != null)
                        {
                            Task.Factory.StartNew(new Action<Object>(AddSensorAfterDelay), SelectedSensor.UsbSensor);
                        }
                        else
                        {
                            Task.Factory.StartNew(new Action<Object>(RefreshRs485SensorsAfterDelay), rs485Bus);
                        }
                    }
                    return;
                }

                // Monitoring is halted on all sensors so nothing else polls the port during the
                // bootloader handshake.
                sensorManager.StopMonitoring();

                // WARN THE USER ABOUT THE UNPLUGGING AND REPLUGGING
                var message = "Please unplug the sensor, then plug the sensor back in";
                // RS-485 users get a countdown message instead, because they reset power on the
                // unit rather than replugging a cable.
                if (SelectedSensor.UsbSensor == null)
                {
                    message = "Press OK to begin a countdown. During this countdown please reset power on the specific RS485 sensor.";
                }
                if (MessageBox.Show(message,
                        "Please Reset The Sensor", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    // reboot into serial mode and ENTER the bootloader, specifying the baud rate we want the unit to run at during the bootload.
                    string localPort = portName;
                    // Local copies are captured so the continuation uses the values of this run,
                    // not later field changes.
                    PX409RS485Bus localBus = rs485Bus;
                    // EnterBootloader runs on a worker task, and the continuation runs after it
                    // completes whether it faulted or not.
                    Task.Factory.StartNew(() => EnterBootloader(localPort)).ContinueWith(t => 
                        {
                            if (t.IsFaulted)
                            {
                                ProgressPercentage = 100;
                                ProgrammingSuccessful = false;
                                // Task faults wrap the real exception in an AggregateException, so
                                // the TimeoutException thrown by EnterBootloader is found as
                                // InnerException.
                                if (t.Exception != null && t.Exception.InnerException is TimeoutException)
                                {
                                    ProgrammerStatus = "Unable to communicate with newly power-cycled device. Please try again.";
                                }
                                else
                                {
                                    ProgrammerStatus = "Error entering bootloader on device. It may need to be power cycled to be detected by software.";
                                    Trace.TraceError("Error entering bootloader on device: {0}", new object[] { t.Exception.InnerException });
                                }
                                // Failure unwinds what the method set up: clears the busy marker,
                                // restarts monitoring and returns the sensor to the manager after
                                // a delay.
                                programmerProcess = null;
                                sensorManager.StartMonitoring();

                                if (SelectedSensor.UsbSensor != null)
                                {
                                    // re-add sensor
                                    Task.Factory.StartNew(new Action<Object>(ReAddSensorAfterDelay), SelectedSensor.UsbSensor);
                                }
                                else if (localBus != null)
                                {
                                    // refresh sensors
                                    Task.Factory.StartNew(new Action<Object>(RedetectRs485SensorsAfterDelay), localBus);
                                }
                            }
                            else
                            {
                                // Reached only after EnterBootloader saw the device echo the
                                // confirmation byte.
                                ProgrammerStatus = "Starting firmware programmer";
                                ProgressPercentage = 0;
                                // our programmer will take the bootloader through firstword successfully
                                // it will also go into an upload mode which needs the first record
                                programmerProcess.StartInfo.Arguments = string.Format(@"{0}!d 38400 I ""{1}""", localPort, firmwareFilePath);
                                // For port COM5 and file fw.s19, the arguments become: COM5!d
                                // 38400 I "fw.s19".
                                try
                                {
                                    programmerProcess.Start();
                                }
                                catch (Exception ex)
                                {
                                    ProgressPercentage = 100;
                                    ProgrammingSuccessful = false;
                                    ProgrammerStatus = "Unable to start the firmware programmer.";
                                    Trace.TraceError("Error starting firmware programmer: {0}", new object[] { ex });
                                    programmerProcess = null;
                                    sensorManager.StartMonitoring();
                                    if (SelectedSensor.UsbSensor != null)
                                    {
                                        Task.Factory.StartNew(new Action<Object>(ReAddSensorAfterDelay), SelectedSensor.UsbSensor);
                                    }
                                    else if (localBus != null)
                                    {
                                        Task.Factory.StartNew(new Action<Object>(RedetectRs485SensorsAfterDelay), localBus);
                                    }
                                    return;
                                }
                                // Asynchronous reads must start after Start; from now on progress
                                // comes from Process_OutputDataReceived.
                                programmerProcess.BeginOutputReadLine();
                                programmerProcess.BeginErrorReadLine();
                            }
                        });
                }
                else
                {
                    // The user cancelled the reset prompt, so the same restore steps as the
                    // failure path run and no programmer is started.
                    programmerProcess = null;
                    this.sensorManager.StartMonitoring();
                    if (SelectedSensor.UsbSensor != null)
                    {
                        // re-add sensor
                        Task.Factory.StartNew(new Action<Object>(AddSensorAfterDelay), SelectedSensor.UsbSensor);
                    }
                    else if (rs485Bus != null)
                    {
                        // refresh sensors
                        Task.Factory.StartNew(new Action<Object>(RefreshRs485SensorsAfterDelay), rs485Bus);
                    }
                }
            }
        }

        /// <summary>
        /// Appends each non-blank programmer line to the log and, for lines ending in "%", splits
        /// them into a status text and an integer percentage.
        /// </summary>
        private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data))
            {
                lock (programmerOutputLock)
                {
                    ProgrammerOutput += Environment.NewLine + e.Data;
                }

                // get the status and the progress percent
                if (e.Data.EndsWith(@"%"))
                {
                    // The number is taken between the last space and the trailing "%".
                    var indexOfSpace = e.Data.LastIndexOf(' ');
                    if (indexOfSpace != -1)
                    {
                        // substring to get the progress percent, avoiding any error checking
                        var startIndex = indexOfSpace + 1;
                        // For "Programming 45%", the space is at index 11, so startIndex is 12 and
                        // length is 15 - 1 - 12 = 2. That yields 45, with status "Programming".
                        var length = e.Data.Length - 1 - startIndex;
                        ProgressPercentage = Int32.Parse(e.Data.Substring(startIndex, length));
                        // substring to get the status
                        ProgrammerStatus = e.Data.Substring(0, startIndex - 1);
                    }
                }
                else
                {
                    // Lines without a percentage replace the status text whole and leave the
                    // progress value unchanged.
                    ProgrammerStatus = e.Data;
                }
            }
        }

        /// <summary>
        /// Error lines only go to the log, prefixed with "ERR: ", and never change status or
        /// progress.
        /// </summary>
        private void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(e.Data))
            {
                lock (programmerOutputLock)
                {
                    ProgrammerOutput += Environment.NewLine + "ERR: " + e.Data;
                }
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread when the programmer ends; exit code 0 counts as success.
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            ProgressPercentage = 100;
            // Reads the field, which is still the process that exited because it is cleared only
            // at the end of this handler.
            ProgrammingSuccessful = programmerProcess.ExitCode == 0;
            this.sensorManager.StartMonitoring();

            // On a non-zero exit code the sensor is handed back through the delayed helpers
            // instead.
            if (ProgrammingSuccessful == true)
            {
                if (SelectedSensor.UsbSensor != null)
                {
                    // re-add sensor
                    this.sensorManager.AddSensor(SelectedSensor.UsbSensor);
                    CanQuit = true;
                }
                else
                {
                    ProgrammerStatus = "Waiting for unit to restart.";
                    // Blocks this event thread for 8 seconds so the reset RS-485 unit can restart
                    // before detection runs.
                    Thread.Sleep(8000);
                    foreach (var rs485Manager in ((AggregateSensorManager)sensorManager).Managers.OfType<RS485SensorManager>())
                    {
                        rs485Manager.DetectSensors();
                    }

                    // The list rebuild is marshalled to the UI thread because AvailableSensors is
                    // bound to the view.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Thread.Sleep(500);
                            // The identifier is read from the old wrapper so the same sensor can
                            // be reselected among the new wrappers; FirstOrDefault leaves the
                            // selection null if it did not come back.
                            var previousSensorId = SelectedSensor.Sensor.Identifier;
                            this.Executed_RefreshSensorListCommand();
                            this.SelectedSensor = this.AvailableSensors.FirstOrDefault(s => s.Sensor.Identifier == previousSensorId);
                            CanQuit = true;
                            // CanQuit and programmerProcess changed off UI input, so WPF is told
                            // to re-evaluate CanExecute.
                            CommandManager.InvalidateRequerySuggested();
                        }));
                }

                ProgrammerStatus = "Programming successful!";
            }
            else
            {
                if (SelectedSensor.UsbSensor != null)
                {
                    Task.Factory.StartNew(new Action<Object>(ReAddSensorAfterDelay), SelectedSensor.UsbSensor);
                }
                else
                {
                    Task.Factory.StartNew(new Action<Object>(RedetectRs485SensorsAfterDelay), null);
                }
            }

            // Clearing the marker lets the program command run again.
            programmerProcess = null;
        }
        #endregion

        /// <summary>
        /// Opens the port at 38400 8N1, sends "4" every 300 ms for up to 60 seconds until the
        /// device answers 0xFC, then confirms by sending 0xFC and expecting it echoed back.
        /// </summary>
        private void EnterBootloader(string portName)
        {
            using (SerialPort port = new SerialPort())
            {
                port.PortName = portName;
                port.BaudRate = 38400;
                port.DataBits = 8;
                port.Parity = Parity.None;
                port.StopBits = StopBits.One;
                port.Handshake = Handshake.None;
                port.Open();
                port.Write("4");

                // We know that the device can take up to 60s to dump its firmware at 38400 baud
                // so we will wait the duration + some buffer waiting for a response
                // NOTE: this will make the device repeat '4' when in firmware but not when in
                // bootloader - unfortunate quirk of firmware.
                // Also, it is important to keep the sampling for 4 BELOW 1Hz or the device will go into
                // rapid sampling mode, not bootload mode.
                var totalBootCommandSentTime = TimeSpan.FromSeconds(60.0);
                var now = DateTime.Now;
                var elapsedWaitTime = DateTime.Now - now;
                // Progress counts down rather than up: after 15 s it is 100 - 15 * 100 / 60 = 75,
                // and the status reads "Waiting 45s".
                ProgressPercentage = (int)(100.0 - (elapsedWaitTime.TotalSeconds * 100 / totalBootCommandSentTime.TotalSeconds));
                ProgrammerStatus = string.Format("Waiting {0:0}s for device to respond.", (totalBootCommandSentTime - elapsedWaitTime).TotalSeconds);
                int receivedByte = -1;
                // The loop ends either by break on the expected byte, with elapsed time still
                // within the limit, or by the time check; the test after the loop tells the two
                // apart.
                while (elapsedWaitTime <= totalBootCommandSentTime)
                {
                    elapsedWaitTime = DateTime.Now - now;
                    ProgressPercentage = (int)(100.0 - (elapsedWaitTime.TotalSeconds * 100 / totalBootCommandSentTime.TotalSeconds));
                    ProgrammerStatus = string.Format("Waiting {0:0}s for device to respond.", (totalBootCommandSentTime - elapsedWaitTime).TotalSeconds);
                    // this sleep should give the device be time to complete its current transmission
                    // and then TRIGGER on our next command.
                    Thread.Sleep(300);
                    port.Write("4");
                    // Only one byte is read per pass; any other byte is logged and the rest of the
                    // input buffer discarded so stale echoes do not count as a reply.
                    if (port.BytesToRead > 0)
                    {
                        receivedByte = port.ReadByte();
                        if (receivedByte == 0xfc)
                        {
                            break;
                        }
                        else
                        {
                            // invalid data received
                            Trace.TraceInformation("Received unexpected data while trying to enter bootloader: 0x{0:X2}", receivedByte);
                            port.DiscardInBuffer();
                        }
                    }
                }

                // elapsedWaitTime can exceed the limit only when the loop ended without a break,
                // so this means no 0xFC arrived in time.
                if (elapsedWaitTime > totalBootCommandSentTime)
                {
                    throw new TimeoutException("No response from device.");
                }
                else
                {
                    // A second exchange of the same byte confirms the bootloader is answering
                    // before the programmer is launched; any other reply is an IOException.
                    port.ReadTimeout = (int)totalBootCommandSentTime.TotalMilliseconds;
                    port.Write(new byte[] { 0xfc }, 0, 1);
                    receivedByte = port.ReadByte();
                    if (receivedByte != 0xFC)
                    {
                        throw new IOException("Unable to verify bootloader baud rate.");
                    }
                }
            }
        }
        
        /// <summary>
        /// Used after a failed bootloader step: waits half a second, hands the USB sensor back to
        /// the manager and unlocks quitting and the command.
        /// </summary>
        private void ReAddSensorAfterDelay(object obj)
        {
            Thread.Sleep(500);
            this.sensorManager.AddSensor(obj as ISensor);
            CanQuit = true;
            CommandManager.InvalidateRequerySuggested();
        }
        
        /// <summary>
        /// Used after a failed bootloader step on RS-485: re-runs detection on every RS-485
        /// manager, then rebuilds the list on the UI thread and reselects the sensor by identifier.
        /// </summary>
        private void RedetectRs485SensorsAfterDelay(object obj)
        {
            Thread.Sleep(500);
            foreach (var rs485Manager in ((AggregateSensorManager)sensorManager).Managers.OfType<RS485SensorManager>())
            {
                rs485Manager.DetectSensors();
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Thread.Sleep(500);
                var previousSensorId = SelectedSensor.Sensor.Identifier;
                this.Executed_RefreshSensorListCommand();
                this.SelectedSensor = this.AvailableSensors.FirstOrDefault(s => s.Sensor.Identifier == previousSensorId);
                CanQuit = true;
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        /// <summary>
        /// Used when the user cancels the reset prompt; performs the same steps as
        /// ReAddSensorAfterDelay.
        /// </summary>
        private void AddSensorAfterDelay(object obj)
        {
            Thread.Sleep(500);
            this.sensorManager.AddSensor(obj as ISensor);
            CanQuit = true;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Used when the user cancels the reset prompt; filters managers with a cast and null
        /// check, which selects the same RS-485 managers as the OfType used elsewhere.
        /// </summary>
        private void RefreshRs485SensorsAfterDelay(object obj)
        {
            Thread.Sleep(500);
            foreach (var rs485Manager in ((AggregateSensorManager)sensorManager).Managers
                .Select(m => m as RS485SensorManager)
                .Where(m => m != null))
            {
                rs485Manager.DetectSensors();
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Thread.Sleep(500);
                var previousSensorId = SelectedSensor.Sensor.Identifier;
                this.Executed_RefreshSensorListCommand();
                this.SelectedSensor = this.AvailableSensors.FirstOrDefault(s => s.Sensor.Identifier == previousSensorId);
                CanQuit = true;
                CommandManager.InvalidateRequerySuggested();
            }));
        }
    }
}
