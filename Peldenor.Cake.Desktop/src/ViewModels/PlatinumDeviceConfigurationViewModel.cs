/*
 * Backs the settings dialog for one serial sensor, with the same read, copy, reload and apply
 * cycle as the other device dialogs. It adds commands that open a download page and launch an
 * external configurator from a Start menu shortcut. The configurator command stops this sensor's
 * channel, pauses the chart if the channel is plotted, closes the sensor, and waits on a
 * background task for the configurator to exit. A continuation on the UI thread then reinitializes
 * the sensor and rereads its settings. It clears the grid row's readings when the settings changed
 * and restarts streaming; a SensorException makes it remove the channel instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using CommonServiceLocator;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Sensors;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class PlatinumDeviceConfigurationViewModel : ViewModelBase
    {
        private PlatinumSerialDeviceWrapper sensor;
        private PlatinumDeviceConfiguration originalConfiguration;
        private PlatinumDeviceConfiguration configuration;

        /// <summary>
        /// Static, so once the configurator is launched from any instance the command is disabled
        /// in every instance until the continuation clears it.
        /// </summary>
        private static bool isRunningConfigurator = false;
        /// <summary>
        /// Signalled when the background task starts and again after the process starts; the
        /// continuation consumes it with WaitOne(0) to decide whether to reload the sensor.
        /// </summary>
        AutoResetEvent shouldReloadAfterConfigurator = new AutoResetEvent(false);

        public PlatinumDeviceConfigurationViewModel(PlatinumSerialDeviceWrapper sensor)
        {
            this.sensor = sensor;

            originalConfiguration = PlatinumDeviceConfiguration.ReadFromSensor(sensor);
            Configuration = originalConfiguration.Copy();

            ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
            ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);

            OpenPlatinumDownloadLinkCommand = new RelayCommand(() => Process.Start("http://www.vendor.example/Software/CnPt_r.html"));
            OpenPlatinumConfiguratorCommand = new RelayCommand(OpenPlatinumConfiguratorCommand_Executed, OpenPlatinumConfiguratorCommand_CanExecute);
        }

        public PlatinumDeviceConfiguration Configuration
        {
            get { return configuration; }
            private set { Set(() => Configuration, ref configuration, value); }
        }

        public ICommand ReloadSensorSettingsCommand { get; private set; }
        public ICommand ApplySensorSettingsCommand { get; private set; }
        public ICommand OpenPlatinumDownloadLinkCommand { get; private set; }
        public ICommand OpenPlatinumConfiguratorCommand { get; private set; }
        

        /// <summary>
        /// Evaluated on every read, so it reflects whether the shortcut file exists at the moment
        /// it is asked.
        /// </summary>
        public bool IsConfiguratorInstalled
        {
            get { return File.Exists(PlatinumShortcutPath); }
        }

        public bool IsConfiguratorNotInstalled
        {
            get { return !IsConfiguratorInstalled; }
        }

        /// <summary>
        /// The current user's Start menu Programs folder plus a fixed chain of subfolders ending in
        /// an .appref-ms shortcut; both the installed check and the launch use this path.
        /// </summary>
        private static string PlatinumShortcutPath
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
                    "Programs", "PELDENOR Engineering", "Modbus Monitor", "Platinum.appref-ms");
            }
        }

        private void ReloadFromSensor_Executed()
        {
            // undo any changes made since opening the dialog or last applying new pid settings
            Configuration = originalConfiguration.Copy();
        }

        private void ApplySensorSettings_Executed()
        {
            // only apply if there are changes
            if (originalConfiguration.Equals(Configuration))
                return;

            if (MessageBox.Show(
                    "This will temporarally interrupt any monitoring, logging, or charting that is using this sensor.\r\n\r\n" +
                    "Do you wish to continue?", "Interupt Sensor Streaming",
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
                var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();

                // Records whether this method stopped the chart, so only a chart it interrupted is
                // resumed.
                bool shouldResumeCharting = false;

                // stop communication with the sensor before applying changes
                var channel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);

                if (channel != null)
                {
                    channel.StopListening();

                    if (chart.IsCharting && chart.StopChartingCommand.CanExecute(null))
                    {
                        chart.StopChartingCommand.Execute(null);
                        shouldResumeCharting = true;
                    }
                }

                // On failure the edits remain and are not reread, so Apply stays enabled; the
                // channel is asked to reconnect rather than being restarted.
                try
                {
                    // apply the (modified) entity
                    Configuration.ApplyChangesToSensor(originalConfiguration, sensor);

                    // refetch from the device (refreshing 'original' entity)
                    originalConfiguration = PlatinumDeviceConfiguration.ReadFromSensor(sensor);

                    // reconstitute a copy of the original (now modified) entity
                    Configuration = originalConfiguration.Copy();

                    // if the sensor was streaming, restart it
                    if (channel != null)
                    {
                        channel.StartListening();

                        if (chart != null && shouldResumeCharting)
                            chart.StartChartingCommand.Execute(null);
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Error applying settings to sensor {0}: {1}", sensor.Identifier, ex);
                    MessageBox.Show(Application.Current.MainWindow, "There was an error applying the settings to the device.\r\nAttempting to reconnect to the device.",
                        "Device Error", MessageBoxButton.OK, MessageBoxImage.Error);

                    if (channel != null)
                        channel.ReconnectToOfflineSensor();
                }
            }
        }

        private bool ApplySensorSettings_CanExecute()
        {
            // Enabled only while the edited copy differs from the last read; a successful apply
            // makes both come from the same read and disables it.
            return !originalConfiguration.Equals(Configuration);
        }

        private void OpenPlatinumConfiguratorCommand_Executed()
        {
            if (MessageBox.Show(
                    "This will temporarally interrupt any monitoring, logging, or charting that is using this sensor.\r\n\r\n" +
                    "Do you wish to continue?", "Interupt Sensor Streaming",
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
                var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();
                var grid = ServiceLocator.Current.GetInstance<ChannelGridViewModel>();

                // Set only when the chart was running and this channel is included in it, so
                // charting resumes afterward only if this method paused it.
                bool shouldResumeCharting = false;

                // stop communication with the sensor before loading configurator
                var channel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);

                if (channel != null)
                {
                    channel.StopListening();

                    // Unlike Apply, the chart is stopped here only when this channel is actually
                    // plotted.
                    if (chart.IsCharting
                        && chart.StopChartingCommand.CanExecute(null)
                        && chart.Channels.Any(c => c.Channel == channel && c.IncludeInChart))
                    {
                        chart.StopChartingCommand.Execute(null);
                        shouldResumeCharting = true;
                    }

                    // Closed only when the sensor has a channel; a sensor with no channel is left
                    // open and is not reloaded in the continuation.
                    sensor.Close();
                }

                // Runs off the UI thread because it blocks until the configurator exits.
                Task.Factory.StartNew(() =>
                {
                    // Signalled before the launch is attempted, so the continuation reloads the
                    // sensor whether or not the process actually starts.
                    shouldReloadAfterConfigurator.Set();

                    var si = new ProcessStartInfo
                    {
                        FileName = PlatinumShortcutPath
                    };
                    using (var p = new Process { EnableRaisingEvents = true, StartInfo = si })
                    if (p.Start())
                    {
                        // Raised only after a successful start; the continuation clears it on
                        // every outcome.
                        isRunningConfigurator = true;
                        shouldReloadAfterConfigurator.Set();

                        p.WaitForExit();

                        Process.GetProcesses();

                        // After the launched process exits, a running process named Platinum is
                        // waited on too, so the continuation runs only once that process has
                        // closed; if none is found the wait ends here.
                        var cp = Process.GetProcessesByName("Platinum").FirstOrDefault();

                        if (cp != null)
                        {
                            cp.EnableRaisingEvents = true;
                            cp.WaitForExit();
                            cp.Dispose();
                        }
                    }
                }).ContinueWith(tt =>
                {
                    // A fault is only traced; the flag is still cleared and the reload still
                    // attempted.
                    if (tt.Exception != null)
                        Trace.TraceError("Error running configurator for sensor {0}: {1}", sensor.Identifier, tt.Exception);

                    isRunningConfigurator = false;
                    CommandManager.InvalidateRequerySuggested();

                    // only do this if the sensor is still in the table (was not disconnected during platinum config)
                    if (channel != null && shouldReloadAfterConfigurator.WaitOne(0))
                    {
                        try
                        {
                            // The sensor was closed before the launch, so it is initialized again
                            // before its settings are read.
                            sensor.Initialize();

                            var newConfig = PlatinumDeviceConfiguration.ReadFromSensor(sensor);

                            // Only when the reread settings differ from the last snapshot are the
                            // grid row's high/low, tare, alarm and overload-alarm values cleared;
                            // an unchanged device keeps them.
                            if (!originalConfiguration.Equals(newConfig) && grid != null)
                            {
                                var gridItem = grid.Channels.FirstOrDefault(c => c.Channel == channel);

                                if (gridItem != null)
                                {
                                    gridItem.ClearHighLowCommand.Execute(null);
                                    gridItem.ClearTareCommand.Execute(null);
                                    gridItem.ClearAlarmsCommand.Execute(null);
                                    gridItem.ClearOverloadAlarmsCommand.Execute(null);
                                }
                            }

                            // The reread values become the new baseline, which discards any
                            // unapplied edits made in the dialog before the configurator ran.
                            originalConfiguration = newConfig;

                            Configuration = originalConfiguration.Copy();

                            channel.StartListening();

                            if (chart != null && shouldResumeCharting)
                                chart.StartChartingCommand.Execute(null);
                        }
                        catch (SensorException)
                        {
                            MessageBox.Show(
                                "Error connecting to configured sensor. Please close any other applications that might be communicating with this device and run the Detect Sensors tool.",
                                "Communication Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            channelManager.Channels.Remove(channel);

                            return;
                        }
                        finally
                        {
                            // Runs on every path through the reload, including the early return,
                            // so the event is left unsignalled for the next launch.
                            shouldReloadAfterConfigurator.Reset();
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private bool OpenPlatinumConfiguratorCommand_CanExecute()
        {
            // Example: with the shortcut present and no configurator running this is true; after a
            // launch the static flag makes it false for every instance until the continuation
            // clears the flag and requeries.
            return File.Exists(PlatinumShortcutPath) && !isRunningConfigurator;
        }
    }
}
