using Peldenor.Cake.Desktop.Properties;
using Peldenor.Cake.Desktop.Services;
using Peldenor.Cake.Desktop.ViewModels;
using Peldenor.Cake.Sensors;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace Peldenor.Cake.Desktop.Views
{
    public partial class MainWindow : Window
    {
        private Window sensorDialog;
        private Window serialConfigurationDialog;
		private CheckForUpdateService.ApplicationDownloadInformation applicationUpgradeInfo;

        public MainWindow()
        {
            InitializeComponent();

            // Clear the Sensor Info hidden status, since the initial size calculations of the window are wrong (throughout this data is static)
            InfoBarBorder.Visibility = System.Windows.Visibility.Collapsed;

            // Listen for events on the sensor manager, to hide "No Sensors Found" notification
            // and to give each newly detected or plugged-in sensor its channel
            ((INotifyCollectionChanged)(Application.Current as App).SensorManager.Sensors).CollectionChanged += (s, e) =>
            {
                (Application.Current as App).ChannelManager.CheckForNewSensors((Application.Current as App).SensorManager.Sensors);
                var hasSensors = (Application.Current as App).SensorManager.Sensors.Any();

                if (hasSensors)
                {
                    this.Dispatcher.Invoke(new Action(() => NoSensorsFoundNotification.Visibility = Visibility.Collapsed));
                }
            };
        }

        public void DetectSensors()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() => DetectSensors()));
                return;
            }

            this.Cursor = Cursors.Wait;
            InfoBarBorder.Visibility = Visibility.Visible;

            // Hide notification for no sensors, in case we only need to detect the sensors attached to the existing controllers
            NoSensorsFoundNotification.Visibility = Visibility.Collapsed;

            Task.Factory.StartNew(() =>
            {
                (Application.Current as App).ChannelManager.CheckForNewSensors((Application.Current as App).SensorManager.Sensors);
                (Application.Current as App).SensorManager.DetectSensors();
            }).ContinueWith((t) =>
            {
                this.Cursor = Cursors.Arrow;
                InfoBarBorder.Visibility = Visibility.Collapsed;

                if (t.Exception != null)
                {
                    Trace.TraceError("Error detecting sensors: {0}", t.Exception.InnerException);
                }

                // Show the notification if we have no sensors now
                NoSensorsFoundNotification.Visibility = (Application.Current as App).ChannelManager.Channels.Any() ? Visibility.Collapsed : Visibility.Visible;

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ToolsSensorsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (sensorDialog == null || !sensorDialog.IsLoaded)
            {
                // No detected sensors window is displayed, so open a new one
                sensorDialog = new Window()
                {
                    MinWidth = 350.0,
                    MinHeight = 150.0,
                    MaxHeight = 400.0,
                    MaxWidth = 700.0,
                    SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                    ResizeMode = System.Windows.ResizeMode.NoResize,
                    Title = "Detected Sensors List",
                    Content = new DetectedSensorsView(),
                    Owner = this
                };

                sensorDialog.Show();
            }
            else
            {
                if (sensorDialog.WindowState == WindowState.Minimized)
                {
                    sensorDialog.WindowState = WindowState.Normal;
                }

                sensorDialog.Focus();
            }
        }

        private void ToolsSerialConfigurationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (serialConfigurationDialog == null || !serialConfigurationDialog.IsLoaded)
            {
                // No serial configuration window is displayed, so open a new one
                serialConfigurationDialog = new SerialPortConfigurationWindow()
                {
                    Owner = this
                };

                serialConfigurationDialog.Show();

                serialConfigurationDialog.Closed += (s, ee) =>
                {
                    // Upon closing, we should trigger a sensor detection
                    this.DetectSensors();
                };
            }
            else
            {
                if (serialConfigurationDialog.WindowState == WindowState.Minimized)
                {
                    serialConfigurationDialog.WindowState = WindowState.Normal;
                }

                serialConfigurationDialog.Focus();
            }
        }

        private void ToolsRedetectSensorsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DetectSensors();
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            new AboutDialog()
            {
                Owner = this
            }.ShowDialog();
        }

        private void FirmwareProgrammerMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var w = new FirmwareUpdaterWindow()
            {
                Owner = this
            };

            w.Show();

            w.Closed += (s, ee) =>
            {
                // Upon closing, we should trigger a sensor detection
                this.DetectSensors();
            };
        }

        private void ViewHelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("hh.exe", Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Documentation.chm"));
        }

        private void ViewDevicesAndPrintersMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), "control.exe"), "/name Microsoft.DevicesAndPrinters");
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var viewModelLocator = (ViewModelLocator)TryFindResource("VMLocator");

            var lvm = viewModelLocator.ChannelLoggingVM;
            var cvm = viewModelLocator.ChannelChartVM;

            if (lvm.HasUnsavedData || cvm.IsCharting)
            {
                // Some measurements are taking place right now
                var result = MessageBox.Show("You are currently charting or logging measurements.\r\nDo you still wish to exit the application?", "Operations In Progress", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                e.Cancel = result != MessageBoxResult.Yes;
            }
		}

		private void ViewTraceFileMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Trace.Flush();
			Process.Start("Explorer.exe", "/Select, \"" + App.TraceFilePath + "\"");
		}

		private void ChannelConfigurationView_LostFocus(object sender, RoutedEventArgs e)
		{
			// As the sensor manager to save channel configurations
			(Application.Current as App).ChannelManager.SaveConfigurations();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Detect sensors when the window is first loaded
			this.DetectSensors();

			// Only check for updates every 7 days
			var update_threshold = DateTime.Today - TimeSpan.FromDays(7);

			if (!Settings.Default.DoNotCheckForUpdates && (Settings.Default.LastCheckForUpdates < update_threshold || Settings.Default.WasUpdateAvailableOnLastCheck))
			{
				this.CheckForUpdates(false);
			}
		}

		private void CheckForUpdateMenuItem_Click(object sender, RoutedEventArgs e)
		{
			this.CheckForUpdates(true);
		}

		private void CheckForUpdates(bool showResult)
		{
			Task.Factory.StartNew(() =>
			{
				this.Dispatcher.Invoke(new Action(() => this.Cursor = Cursors.Wait));

				// CheckForUpdateService may take a while to complete, since it contacts the network
				CheckForUpdateService.ApplicationDownloadInformation upInfo = CheckForUpdateService.LatestApplicationDownloadFileName();

				if (upInfo != null)
				{
					// Successfully checked for updates, store the current date
					Settings.Default.LastCheckForUpdates = DateTime.Now;

					if (CheckForUpdateService.IsUpdate(upInfo))
					{
						// Remember that an update was available on last check, so we can check again later
						Settings.Default.WasUpdateAvailableOnLastCheck = true;

						// Show the Updates Available option in the menu
						this.applicationUpgradeInfo = upInfo;
					}
					else
					{
						// No need to check again later if no update was available on last check
						Settings.Default.WasUpdateAvailableOnLastCheck = false;
					}
					Settings.Default.Save();
				}
				else
				{
					throw new InvalidOperationException("Unable to retrieve update information.");
				}

			}).ContinueWith((t) =>
			{
				string errorMessage = null;

				if (t.IsFaulted)
				{
					// The check failed, so forget any previously found update
					this.applicationUpgradeInfo = null;
					Trace.TraceError("Error checking for updates: {0}", t.Exception.InnerException);
					errorMessage = t.Exception.InnerException.Message;
				}

				this.Dispatcher.Invoke(new Action(() =>
				{
					this.Cursor = Cursors.Arrow;

					if (this.applicationUpgradeInfo != null)
					{
						UpdateAvailableMenuItem.Visibility = Visibility.Visible;
						UpdateAvailableMenuItem.ToolTip = "A new version of the application is available!\r\nClick to download version " + applicationUpgradeInfo.Version.ToString();

						// When this method is invoked from the Check for Updates menu option, show a confirmation box to the user when an update is available
						if (showResult && MessageBox.Show(this, "A new version of the application is available!\r\nWould you like to download version " + applicationUpgradeInfo.Version.ToString(), "Check for updates result", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
						{
							this.UpdateAvailableMenuItem_Click(null, null);
						}
					}
					else
					{
						UpdateAvailableMenuItem.Visibility = Visibility.Collapsed;

						// When this method is invoked from the Check for Updates menu option, show a confirmation box to the user when no update is available
						if (showResult)
						{
							if (string.IsNullOrEmpty(errorMessage))
							{
								MessageBox.Show(this, "You are running the latest version of the application.", "Check for updates result", MessageBoxButton.OK, MessageBoxImage.Information);
							}
							else
							{
								MessageBox.Show(this, "There was an error checking for updates: " + errorMessage, "Error checking for updates", MessageBoxButton.OK, MessageBoxImage.Error);
							}	
						}
					}
				}));
			});
		}

		private void UpdateAvailableMenuItem_Click(object sender, RoutedEventArgs e)
		{
			if (this.applicationUpgradeInfo != null)
			{
				Uri downloadUri;

				if (Uri.TryCreate(applicationUpgradeInfo.FtpLocation, UriKind.Absolute, out downloadUri) &&
					(downloadUri.Scheme == Uri.UriSchemeFtp || downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
				{
					Process.Start(downloadUri.AbsoluteUri);
				}
				else
				{
					Trace.TraceError("Update download location is not a valid download address: {0}", applicationUpgradeInfo.FtpLocation);
				}
			}
		}
    }
}
