/*
 * Backs the settings dialog for one sensor on an RS485 bus, with the same read, copy, reload and
 * apply cycle as the other device dialogs. It adds a command that hands the whole bus to an
 * external wizard program. Before the wizard starts, every channel whose sensor shares this
 * sensor's connection resource is stopped and its sensor closed, and then the bus object itself is
 * closed. The wizard runs on a background task. A continuation on the UI thread then clears the
 * running flag and reports any fault. If the wizard started or failed, the continuation removes
 * the bus sensors and reruns sensor detection from the main window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using CommonServiceLocator;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Desktop.Views;
using Peldenor.Cake.Sensors;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class PX409RS485AddressedDeviceConfigurationViewModel : ViewModelBase
	{
	    private PX409RS485AddressedDeviceWrapper sensor;
        private PX409RS485AddressedDeviceConfiguration originalConfiguration;
        private PX409RS485AddressedDeviceConfiguration configuration;

        /// <summary>
        /// Static, so while a wizard runs the configure command is disabled in every instance of
        /// this view model, not only in the one that launched it.
        /// </summary>
        private static bool isRunningRS485Wizard = false;
        /// <summary>
        /// Signalled once the wizard process has started; the continuation tests it with
        /// WaitOne(0), which on an AutoResetEvent also clears it, to decide whether the bus must be
        /// re-detected.
        /// </summary>
        AutoResetEvent shouldReloadAfterWizard = new AutoResetEvent(false);
        
        public PX409RS485AddressedDeviceConfigurationViewModel(PX409RS485AddressedDeviceWrapper sensor)
        {
            this.sensor = sensor;

            originalConfiguration = PX409RS485AddressedDeviceConfiguration.ReadFromSensor(sensor);
            Configuration = originalConfiguration.Copy();

	        ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
			ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
		    ConfigureRS485Command = new RelayCommand(ConfigureRS485Command_Executed, ConfigureRS485Command_CanExecute);
        }

        public PX409RS485AddressedDeviceConfiguration Configuration
        {
            get { return configuration; }
            private set { Set(() => Configuration, ref configuration, value); }
        }

        public ICommand ReloadSensorSettingsCommand { get; private set; }
        public ICommand ApplySensorSettingsCommand { get; private set; }
        public ICommand ConfigureRS485Command { get; private set; }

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

                // On failure nothing is reread and the edits remain, so Apply stays enabled; the
                // channel is asked to reconnect rather than being restarted.
                try
                {
                    // apply the (modified) entity
                    Configuration.ApplyChangesToSensor(originalConfiguration, sensor);

                    // refetch from the device (refreshing 'original' entity)
                    originalConfiguration = PX409RS485AddressedDeviceConfiguration.ReadFromSensor(sensor);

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
            return !originalConfiguration.Equals(Configuration);
        }

	    private void ConfigureRS485Command_Executed()
	    {
            var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
            var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();
            var grid = ServiceLocator.Current.GetInstance<ChannelGridViewModel>();

	        // Bus identity: every channel whose sensor reports this same resource name is treated
	        // as being on this bus.
	        string busResourceName = sensor.ConnectionResourceName;

            if (MessageBox.Show(
            "This will remove all channels using the RS485 bus on " + busResourceName + " from any logging or charting.\r\n\r\n" +
            "Do you wish to continue?", "Interupt Sensor Streaming",
            MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // stop communication with the sensors on the bus before loading the wizard
                IEnumerable<SensorChannel> rs485Channels = channelManager.Channels.Where(c => c.Sensor.ConnectionResourceName == busResourceName);

                if (rs485Channels.Any())
                {
                    foreach (var channel in rs485Channels)
                    {
                        channel.StopListening();
                        channel.Sensor.Close();
                    }
                }

                // get the manager and close the bus being worked on
                var rs485SensorManager = ((AggregateSensorManager) ((App) Application.Current).SensorManager).Managers.First(m => m is RS485SensorManager) as RS485SensorManager;
                // The wizard is given this same resource name, so the bus is closed here, after
                // its sensors and before the wizard is launched.
                rs485SensorManager.PX409RS485Busses[busResourceName].Close();

                // Runs off the UI thread because WaitForExit blocks until the wizard closes.
                Task.Factory.StartNew(() =>
                {
                    var si = new ProcessStartInfo
                    {
                        FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "RS485DeviceWizard.exe"),
                        Arguments = string.Format("{0} {1}", busResourceName, sensor.SerialNumber)
                    };
                    using (var p = new Process {EnableRaisingEvents = true, StartInfo = si})
                    {
                        if (p.Start())
                        {
                            // The flag is raised only after a successful start and is cleared in
                            // the continuation whether the task completed or faulted.
                            isRunningRS485Wizard = true;
                            shouldReloadAfterWizard.Set();

                            p.WaitForExit();
                        }
                    }
                }).ContinueWith(tt =>
                {
                    isRunningRS485Wizard = false;
                    // Makes WPF query CanExecute again, so the configure command re-enables now
                    // that the flag is false.
                    CommandManager.InvalidateRequerySuggested();

                    if (tt.IsFaulted)
                    {
                        Trace.TraceError("Error running RS485 wizard on {0}: {1}", busResourceName, tt.Exception);
                        MessageBox.Show(Application.Current.MainWindow, "There was an error running the RS485 configuration wizard.",
                            "Wizard Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    // Reloads when the query still finds channels on the bus and either the wizard
                    // had started (event set) or the task faulted; WaitOne(0) is evaluated only
                    // when Any() is true.
                    if (rs485Channels.Any() && (shouldReloadAfterWizard.WaitOne(0) || tt.IsFaulted))
                    {
                        // ToList fixes the set of channels before any sensor is removed.
                        foreach (var channel in rs485Channels.ToList())
                        {
                            rs485SensorManager.RemoveSensor(channel.Sensor);
                        }

                        var mainWindow = (MainWindow) Application.Current.MainWindow;
                        // After the bus sensors are removed, detection is rerun from the main
                        // window so the bus can be rediscovered.
                        mainWindow.DetectSensors();

                        shouldReloadAfterWizard.Reset();
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
	    }

	    private bool ConfigureRS485Command_CanExecute()
	    {
	        // Reads the static flag, so all instances disable the command together while a wizard
	        // runs.
	        return !isRunningRS485Wizard;
	    }
	}
}
