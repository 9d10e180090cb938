/*
 * Runs the program's startup and shutdown around a named mutex: only the process that claims it
 * goes on, and any later one brings the running window forward and exits with code 99. The winning
 * process truncates the trace file and points one file listener at the general, sensor and device
 * trace sources. It then logs version and WMI hardware details, copies the older data folder,
 * upgrades settings, shows the first-run window when there is no channels.json, loads channel
 * setups and prunes data logs, in that order. Application_Exit saves state unless the exit code
 * is 99. An AppDomain handler logs any unhandled exception and shows a crash dialog on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Peldenor.Cake.Desktop.ViewModels;
using Peldenor.Cake.Desktop.Views;
using Peldenor.Cake.Sensors;
using Peldenor.Devices.IO.Ftd2xx;
using CommonServiceLocator;

namespace Peldenor.Cake.Desktop
{
	public partial class App : Application
    {
        #region constants

        /// <summary>
        /// Its string form names the mutex, so every copy of the program contends for the same one.
        /// </summary>
        static readonly Guid applicationGuid = new Guid("{3AE26422-49F4-4A97-847D-7F6B9A7624F3}");
        /// <summary>
        /// Per-user root for the trace file, channels.json, data logs and the crash report. Startup
        /// creates it before anything writes there.
        /// </summary>
        static readonly string localUserAppDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Peldenor", "Digital Transducer Application");
        /// <summary>
        /// Each start overwrites this file, so it holds only the current run, which is what the
        /// crash report attaches.
        /// </summary>
        static string traceFile = Path.Combine(localUserAppDataPath, "trace.txt");
        #endregion

        #region fields
        /// <summary>
        /// Set in IsOnlyApplication before any early shutdown, so Application_Exit can dispose it
        /// on both exit paths.
        /// </summary>
        Mutex applicationMutex;
        #endregion

        #region properties

        public static string LocalUserAppDataPath
        {
            get { return localUserAppDataPath; }
        }

        public static string TraceFilePath 
        { 
            get { return traceFile; } 
        }

		public ViewModelLocator VMLocator
		{
			// The first FindResource call creates the locator declared in app.xaml; later calls
			// return that same object.
			get { return FindResource("VMLocator") as ViewModelLocator; }
		}

		public ISensorManager SensorManager 
		{
			// Looked up through ServiceLocator on every access; the result is not cached here.
			get { return ServiceLocator.Current.GetInstance<ISensorManager>(); }
		}

		public ChannelManager ChannelManager
		{
			get { return ServiceLocator.Current.GetInstance<ChannelManager>(); }
		}

        #endregion
        #region methods

		/// <summary>
		/// Brings forward the first other process with this process's name, restoring its main
		/// window if it is minimized; break stops after one match.
		/// </summary>
		static void FocusRunningApplication()
		{
			Process currentProcess = Process.GetCurrentProcess();
			foreach (Process process in Process.GetProcessesByName(currentProcess.ProcessName))
				if (process.Id != currentProcess.Id)
				{
					NativeMethods.SetForegroundWindow(process.MainWindowHandle);
					if (NativeMethods.IsIconic(process.MainWindowHandle))
						NativeMethods.ShowWindowAsync(process.MainWindowHandle, (int)NativeMethods.ShowWindowConstants.Restore);
					break;
				}
		}

        /// <summary>
        /// Flush pushes the startup details to the trace file right away rather than leaving them
        /// buffered.
        /// </summary>
        static void TraceInitializationInformation()
        {
            var assemblyVersion = FileVersionInfo.GetVersionInfo(typeof(App).Assembly.Location);
            Trace.TraceInformation("{0} version {1} started", assemblyVersion.ProductName, assemblyVersion.ProductVersion);
            TraceSystemInformation();
            if (Ftd2xxDetection.IsFtd2xxAvailable)
                Trace.TraceInformation("FTD2XX library version {0}", Ftd2xxDetection.Ftd2xxLibraryVersion);
            else
                Trace.TraceInformation("FTD2XX library not detected.");
            Trace.Flush();
        }

        static private void TraceSystemInformation()
        {
            Trace.TraceInformation("OS: {0} {1}", Environment.OSVersion, Environment.Is64BitOperatingSystem ? "(64 bit)" : string.Empty);
            TraceProcessorInformation();
            TraceGraphicsInformation();
            TraceMemoryInformation();
        }

        /// <summary>
        /// WMI returns one Win32_PhysicalMemory row per module, and their Capacity values in bytes
        /// are summed.
        /// </summary>
        static void TraceMemoryInformation()
        {
            try
            {
                ulong totalMemory = 0;
                using (ManagementObjectSearcher memSearcher = new ManagementObjectSearcher("SELECT Capacity FROM Win32_PhysicalMemory"))
                {
                    foreach (ManagementObject memory in memSearcher.Get())
                        totalMemory += (ulong)memory.GetPropertyValue("Capacity");
                }
                // Integer division truncates: 17179869184 bytes gives 16, and 12.5 GB of modules
                // would print 12.
                Trace.TraceInformation("MEMORY: {0} GB", totalMemory / (1024 * 1024 * 1024));
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to determine physical memory size: " + ex.Message);
            }
        }

        static private void TraceProcessorInformation()
        {
            try
            {
                using (ManagementObjectSearcher cpuSearcher = new ManagementObjectSearcher("SELECT Name FROM Win32_Processor"))
                {
                    foreach (ManagementObject cpu in cpuSearcher.Get())
                        Trace.TraceInformation("CPU: {0}", cpu.GetPropertyValue("Name").ToString());
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to determine CPU type: " + ex.Message);
            }
        }

        static private void TraceGraphicsInformation()
        {
            try
            {
                using (ManagementObjectSearcher gpuSearcher = new ManagementObjectSearcher("SELECT Name FROM Win32_VideoController"))
                {
                    foreach (ManagementObject gpu in gpuSearcher.Get())
                        Trace.TraceInformation("GPU: {0}", gpu.GetPropertyValue("Name").ToString());
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to determine GPU type: " + ex.Message);
            }
        }

        /// <summary>
        /// Any file in Data Logs last written before midnight seven days ago is deleted, whether
        /// listed or not. Listed files that are newer are written back to exported_logs.txt, and
        /// unlisted newer files are left alone.
        /// </summary>
        internal void ClearExportedLogFiles()
        {
            var exportedLogFilePath = Path.Combine(App.LocalUserAppDataPath, "Data Logs", "exported_logs.txt");
            // Starting empty means a missing or unreadable list counts no file as exported, and
            // pruning still runs.
            string[] exportedLogFileNames = new string[] { };
            try
            {
                if (File.Exists(exportedLogFilePath))
                    exportedLogFileNames = File.ReadAllLines(exportedLogFilePath);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to read exported log file list \"{0}\": {1}", exportedLogFilePath, ex);
            }

            var remainingLogFileNames = new List<string>();
            // For example, a file written eight days ago is deleted and one written six days ago
            // is kept.
            var oldestAllowableLogDay = (DateTime.Today - TimeSpan.FromDays(7));
            var logDirPath = Path.GetDirectoryName(exportedLogFilePath);
            if (!Directory.Exists(logDirPath))
                return;
            var logDir = new DirectoryInfo(logDirPath);
            // Errors are caught per file, so one locked file doesn't stop the rest; the list file
            // itself can be removed here by age.
            foreach (var file in logDir.GetFiles())
            {
                try
                {
                    if (exportedLogFileNames.Contains(file.Name))
                    {
                        if (file.LastWriteTime < oldestAllowableLogDay)
                            file.Delete();
                        else 
                            remainingLogFileNames.Add(file.Name);
                    }
                    else if (file.LastWriteTime < oldestAllowableLogDay)
                        file.Delete();
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Unable to delete exported log file \"{0}\": {1}", file.Name, ex);
                }
            }

            try
            {
                // The list is rebuilt from the survivors or removed when none remain, so names of
                // deleted files drop out.
                if (remainingLogFileNames.Any())
                    File.WriteAllLines(exportedLogFilePath, remainingLogFileNames);
                else
                    File.Delete(exportedLogFilePath);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unable to update exported log file list \"{0}\": {1}", exportedLogFilePath, ex);
            }
        }

        /// <summary>
        /// The constructor's out value is true only when this call created the named mutex and took
        /// ownership, so only the first instance returns true; WaitOne(0) checks ownership without
        /// blocking.
        /// </summary>
        bool IsOnlyApplication()
        {
            bool alreadyRunning;
            applicationMutex = new Mutex(true, applicationGuid.ToString(), out alreadyRunning);
            return alreadyRunning && applicationMutex.WaitOne(0);
        }

		bool IsFirstRun()
		{
			// channels.json is the file whose absence counts as a first run.
			return !File.Exists(Path.Combine(LocalUserAppDataPath, "channels.json"));
		}

		void Application_Startup(object sender, StartupEventArgs e)
		{
            // Registered before anything else so a failure anywhere later in startup still reaches
            // the crash dialog.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			if (!IsOnlyApplication())
			{
				// Exit code 99 tells Application_Exit to skip saving, so this instance leaves the
				// running instance's files alone.
				FocusRunningApplication();
				Shutdown(99);
				return;
			}

			// Must come before SetupTraceListeners, because File.Create fails if the folder is
			// missing.
			Directory.CreateDirectory(LocalUserAppDataPath);

			SetupTraceListeners();
			TraceInitializationInformation();

			// Runs after the trace listeners are attached, so migration messages land in the trace
			// file.
			MigrateAppData();

            if (Desktop.Properties.Settings.Default.UpgradeRequired)
			{
				try
				{
					// The flag is cleared and saved only after Upgrade succeeds. If either step
					// throws, false is never saved and the next start tries again.
					Desktop.Properties.Settings.Default.Upgrade();
					Desktop.Properties.Settings.Default.UpgradeRequired = false;
					Desktop.Properties.Settings.Default.Save();
				}
				catch (ConfigurationErrorsException ex)
				{
					Trace.TraceError("Error upgrading settings from previous version: {0}", ex);
				}
			}

			// Without channels.json the user is first asked to connect the USB sensors.
			if (IsFirstRun())
				DisplayFirstRunMessage();

            // Instantiate ViewModelLocator
            VMLocator.GetType();

			// Runs after the VMLocator access above, so the locator resource exists before the
			// ServiceLocator lookup for ChannelManager.
			ChannelManager.LoadConfigurations();
			ClearExportedLogFiles();
		}

		void Application_Exit(object sender, ExitEventArgs e)
		{
			// Exit code 99 means another instance was already running,
			// so there are no channel configurations to persist.
			if (e.ApplicationExitCode != 99)
			{
				ChannelManager.SaveConfigurations();
				Desktop.Properties.Settings.Default.LastRunSensorCount = SensorManager.Sensors.Count;
				Desktop.Properties.Settings.Default.Save();
			}

			// Only the instance that created the locator has a sensor manager to dispose.
			if (e.ApplicationExitCode != 99 && SensorManager is IDisposable) ((IDisposable)SensorManager).Dispose();

			applicationMutex.Dispose();
		}

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Logged and flushed before any UI, so the trace holds the exception even if the
            // dialog fails.
            Trace.TraceError("Unexpected error; showing crash dialog: {0}", e.ExceptionObject);
            Trace.Flush();

            try
            {
                var appCrashDialogViewModel = new AppCrashDialogViewModel()
                {
                    TraceReportFilePath = traceFile,
                    ExceptionString = e.ExceptionObject.ToString(),
                };

                // The handler can run on any thread, and Invoke runs the dialog on the UI thread
                // and blocks until it closes.
                Dispatcher.Invoke((Action<AppCrashDialogViewModel>)((vm) =>
                {
                    var appCrashDialog = new AppCrashDialog() { DataContext = vm };
                    var dialogResult = appCrashDialog.ShowDialog();
                    // A null result from ShowDialog counts as cancel; only a true result writes
                    // the report and opens Explorer with it selected.
                    if (dialogResult ?? false)
                    {
                        var errorFilePath = Path.Combine(localUserAppDataPath, "USBH Application Error Report.txt");
                        AppCrashReport.WriteReport(errorFilePath, vm.UserMessage, e.ExceptionObject as Exception, traceFile);
                        System.Diagnostics.Process.Start("Explorer.exe", "/Select, \"" + errorFilePath + "\"");
                    }
                }), appCrashDialogViewModel);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Unexpected error while showing the error dialog: {0}", ex);
                Trace.Flush();
                MessageBox.Show(string.Format("An unexpected error has occurred when trying to show the error dialog. " +
                    "Please see the trace file located at \"{0}\" for more information.",
                    System.IO.Path.GetFullPath(traceFile)), "Unexpected Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // When the runtime is terminating, the process ends here with exit code 1, and
            // Application_Exit doesn't run.
            if(e.IsTerminating)
                Environment.Exit(1);
        }

        void SetupTraceListeners()
        {
            // Creating and closing the file empties whatever the previous run left.
            File.Create(traceFile).Close();
            TraceSource sensorTraceSource = SensorDiagnostics.SensorSource;
            // The sensor source logs everything except the two sensor diagnostic switches turned
            // off below.
            sensorTraceSource.Switch.Level = SourceLevels.Verbose;
            SensorDiagnostics.HighSpeedStreamSwitch.Enabled = false;
            SensorDiagnostics.GetMeasurementTiming.Enabled = false;
            TextWriterTraceListener traceFileListener = new TextWriterTraceListener(traceFile, "sensorTraceFileListener");
            traceFileListener.Filter = new EventTypeFilter(SourceLevels.Verbose);
            // AutoFlush writes each entry to disk at once, so the file is current even if the
            // process dies abruptly.
            Trace.AutoFlush = true;
            sensorTraceSource.Listeners.Add(traceFileListener);
            Peldenor.Devices.Tracing.DeviceSource.Listeners.Add(traceFileListener);
            // The one listener and file are shared by the sensor, device and general trace
            // sources.
            Trace.Listeners.Add(traceFileListener);
        }

		void DisplayFirstRunMessage()
		{
			// With OnExplicitShutdown, closing this window can't end the program; the mode is set
			// back after the dialog.
			ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
			var firstRunWindow = new FirstRunWindow();
            var usbManager = new UsbSensorManager();
            var viewModel = new FirstRunWindowViewModel(usbManager);
			firstRunWindow.DataContext = viewModel;
			viewModel.FirstRunMessage = "Please make sure all USB sensors are connected and have finished installing before pressing OK";

            // Sensor detection runs in the background while the dialog is open; the continuation
            // only logs a failure and reports its first inner exception.
            Task.Factory.StartNew(() => { usbManager.DetectSensors(); }).ContinueWith(t =>
            {
                if (t.Exception != null)
                    Trace.TraceError("Error detecting sensors: {0}", t.Exception.InnerException);
            });
		
			firstRunWindow.ShowDialog();
            // The view model is cleaned up and the temporary USB manager disposed only after the
            // user closes the dialog.
            viewModel.Cleanup();
            usbManager.Dispose();
			ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
		}

        /// <summary>
        /// Copies each top-level entry of the old data folder into LocalUserAppDataPath, then
        /// deletes the old folder.
        /// </summary>
        void MigrateAppData()
        {
            var dataDirectoryPaths = new List<string> {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peldenor", "USBH Application"),
            };

            foreach (string dataDirPath in dataDirectoryPaths)
            {
                try
                {
                    if (!Directory.Exists(dataDirPath))
                        continue;

                    Trace.TraceInformation("Migrating user data from \"{0}\" to \"{1}\"", dataDirPath, LocalUserAppDataPath);

                    foreach (var srcPath in Directory.EnumerateFileSystemEntries(dataDirPath))
                    {
                        var destPath = Path.Combine(LocalUserAppDataPath, Path.GetFileName(srcPath));
                        // Existing files in the new folder win and are never overwritten by older
                        // copies.
                        if (Directory.Exists(srcPath))
                            CopyDirectory(srcPath, destPath);
                        else if(!File.Exists(destPath))
                            File.Copy(srcPath, destPath);
                    }

                    // Reached only if every copy succeeded; any exception skips the delete, so the
                    // old folder stays and the migration runs again next start.
                    Directory.Delete(dataDirPath, true);
                }
                catch (Exception ex)
                {
                    Trace.TraceInformation("Error migrating user data: {0}", ex);
                }
            }
        }

        static void CopyDirectory(string srcDir, string destDir)
        {
            Directory.CreateDirectory(destDir);
            foreach (var srcPath in Directory.EnumerateFileSystemEntries(srcDir))
            {
                var destPath = Path.Combine(destDir, Path.GetFileName(srcPath));
                if (Directory.Exists(srcPath))
                    CopyDirectory(srcPath, destPath);
                else if (!File.Exists(destPath))
                    File.Copy(srcPath, destPath);
            }
        }
        #endregion
	}
}
