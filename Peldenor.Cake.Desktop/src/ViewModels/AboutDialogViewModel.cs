using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Cake.Desktop.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class AboutDialogViewModel : ViewModelBase
    {
        private static List<DependencyDetails> dependencies = new List<DependencyDetails>()
        {
            new DependencyDetails() { Name = "Galasoft.MvvmLight", Website = "http://mvvmlight.codeplex.com/" },
            new DependencyDetails() { Name = "Microsoft Common Service Locator", Website = "http://commonservicelocator.codeplex.com/" },
            new DependencyDetails() { Name = "JSON.NET", Website = "http://james.newtonking.com/json" },
            new DependencyDetails() { Name = "EPPlus", Website = "http://epplus.codeplex.com/" },
            new DependencyDetails() { Name = "OxyPlot", Website = "http://oxyplot.codeplex.com/" },
            new DependencyDetails() { Name = "Extended WPF Toolkit™ Community Edition", Website = "http://wpftoolkit.codeplex.com/" },
            new DependencyDetails() { Name = "XAML Vector Artwork", CopyrightLine = "\"Warning\" icon - Jordan Reed from Jigsoar, \"Download\" icon - Casey Lane from The Design Office, The Noun Project", Website = "http://www.thexamlproject.com" }
        };

        private static FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        private static string productName = fileVersionInfo.ProductName;
        private static string productVersion = fileVersionInfo.ProductVersion;
        private static string legalCopyright = fileVersionInfo.LegalCopyright;
        private static string licensesDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Licenses");

        private double? localDataSpaceUsed;
        private bool shouldCheckForUpdates;

        public AboutDialogViewModel()
        {
            this.ViewLicensesCommand = new RelayCommand(
                () => Process.Start(licensesDirectory),
                () => Directory.Exists(licensesDirectory));

            this.shouldCheckForUpdates = !Settings.Default.DoNotCheckForUpdates;
        }

        /// <summary>
        /// Provides a command that will allow the user to view the application's licenses, granted it exists
        /// </summary>
        public ICommand ViewLicensesCommand { get; private set; }

        /// <summary>
        /// Gets the product's name
        /// </summary>
        public string ProductName
        {
            get
            {
                return AboutDialogViewModel.productName;
            }
        }

        /// <summary>
        /// Gets the product's version number
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return AboutDialogViewModel.productVersion;
            }
        }

        /// <summary>
        /// Gets the legal copyright information
        /// </summary>
        public string LegalCopyright
        {
            get
            {
                return AboutDialogViewModel.legalCopyright;
            }
        }

        /// <summary>
        /// Gets a list of dependency information
        /// </summary>
        public IEnumerable<DependencyDetails> Dependencies
        {
            get
            {
                return AboutDialogViewModel.dependencies;
            }
        }

        /// <summary>
		/// Gets the amount of disk space used by local application data
		/// </summary>
		/// <returns>Amount of disk space used by application data, in megabytes</returns>
		public double LocalDataSpaceUsedInMegabytes
		{
			get
			{
                if (this.localDataSpaceUsed == null)
                {
                    this.localDataSpaceUsed = this.CalculateDirectorySpaceUsed(App.LocalUserAppDataPath) / 1000000;
                }
                
                return this.localDataSpaceUsed.Value;
			}
		}

        /// <summary>
		/// A view-model property that indicates whether an update check should be performed upon loading the application
		/// </summary>
		public bool ShouldCheckForUpdates
		{
			get
			{
				return this.shouldCheckForUpdates;
			}

			set
			{
				if (this.Set(() => this.ShouldCheckForUpdates, ref this.shouldCheckForUpdates, value))
				{
					// Set the settings property and save
					Settings.Default.DoNotCheckForUpdates = !value;
					Settings.Default.Save();
				}
			}
		}

        private RelayCommand refreshLocalDataSpaceUsedCommand;

        /// <summary>
        /// Command executed to refresh the local data space used
        /// </summary>
        public RelayCommand RefreshLocalDataSpaceUsedCommand
        {
            get
            {
                if (this.refreshLocalDataSpaceUsedCommand == null)
                {
                    this.refreshLocalDataSpaceUsedCommand = new RelayCommand(this.Executed_RefreshLocalDataSpaceUsedCommand);
                }

                return this.refreshLocalDataSpaceUsedCommand;
            }
        }

        private RelayCommand clearDataLogFilesCommand;

        public RelayCommand ClearDataLogFilesCommand
        {
            get
            {
                if (this.clearDataLogFilesCommand == null)
                {
                    this.clearDataLogFilesCommand = new RelayCommand(this.Executed_ClearDataLogFilesCommand, this.CanExecute_ClearDataLogFilesCommand);
                }

                return this.clearDataLogFilesCommand;
            }
        }

        private void Executed_RefreshLocalDataSpaceUsedCommand()
        {
            // Forget the cached value, so it is calculated again when next read
            this.localDataSpaceUsed = null;
            this.RaisePropertyChanged(() => this.LocalDataSpaceUsedInMegabytes);
        }

        private void Executed_ClearDataLogFilesCommand()
        {
            // Find the owner window, so we can show our confirmation as a child window (instead of the main window)
            var appCrashWindow = Application.Current.Windows.Cast<Window>().Where(w => w.DataContext == this).FirstOrDefault();

            if (MessageBox.Show(appCrashWindow, "This will delete all data log files not currently in use.\r\nAre you sure you wish to delete the log files?", "Confirm Delete Files", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                // Deletion was not confirmed
                return;
            }

            var dataLogDirectory = Path.Combine(App.LocalUserAppDataPath, "Data Logs");
            var currentLogChannels = (Application.Current as App).VMLocator.ChannelLoggingVM.Channels.Where(lc => lc.LogChannel != null).Select<ChannelLoggingViewModel.ChannelLoggingItemViewModel, Peldenor.Cake.Channels.LogChannel>(lc => lc.LogChannel);
            var files = Directory.GetFiles(dataLogDirectory);

            foreach (var file in files)
            {
                // Only delete the log file if it is not in use by a currently charting or logging channel
                if (!currentLogChannels.Any(lc => lc.LogFilePath == file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Unable to delete log file \"{0}\": {1}", file, ex);
                    }
                }
            }

            // Refresh the space used by local data
            this.Executed_RefreshLocalDataSpaceUsedCommand();
        }

        private bool CanExecute_ClearDataLogFilesCommand()
        {
            var dataLogDirectory = Path.Combine(App.LocalUserAppDataPath, "Data Logs");
            if (!Directory.Exists(dataLogDirectory))
            {
                // No data log directory exists, so can't execute
                return false;
            }

            var vmLocator = (Application.Current as App).VMLocator;
            var channelVMs = vmLocator.ChannelLoggingVM;
            var currentLogChannels = channelVMs.Channels.Where(lc => lc.LogChannel != null).Select<ChannelLoggingViewModel.ChannelLoggingItemViewModel, Peldenor.Cake.Channels.LogChannel>(lc => lc.LogChannel);
            var files = Directory.EnumerateFiles(dataLogDirectory);

            // We can only delete the log file if it is not in use...
            return files.Any(f => !currentLogChannels.Any(lc => lc.LogFilePath == f));
        }

        /// <summary>
		/// Calculates the total disk space used by files in specified directory and in its immediate subdirectories
		/// </summary>
		/// <param name="directory">Directory to calculate space for</param>
		/// <returns>Disk space used in bytes</returns>
		private double CalculateDirectorySpaceUsed(string directory)
		{
			var rootDirectory = new DirectoryInfo(directory);
			return rootDirectory.GetFiles().Concat(rootDirectory.GetDirectories().SelectMany(ddi => ddi.GetFiles())).Sum(fi => fi.Length);
		}

        /// <summary>
        /// A simple class representing a dependency's name and website
        /// </summary>
        public class DependencyDetails
        {
            public DependencyDetails()
            {
                this.LaunchWebsiteCommand = new RelayCommand(() => Process.Start(Website));
            }

            /// <summary>
            /// Gets or sets the name of the dependency
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the copyright line for the dependency
            /// </summary>
            public string CopyrightLine { get; set; }

            /// <summary>
            /// Gets or sets the website for the dependency
            /// </summary>
            public string Website { get; set; }

            /// <summary>
            /// Gets the command which will launch the website in the web browser
            /// </summary>
            public ICommand LaunchWebsiteCommand { get; private set; }
        }
    }
}
