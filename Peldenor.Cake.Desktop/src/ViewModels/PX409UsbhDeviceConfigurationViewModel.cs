/*
 * Lets a user edit a PX409 USB device's configuration against a snapshot read from the sensor,
 * then write the changes back. The constructor reads the snapshot and exposes a copy as
 * Configuration for editing. The reload command discards edits by copying the snapshot again. The
 * apply command, enabled only while the copy differs from the snapshot, pauses the sensor's
 * channel and chart, writes the changes, rereads the snapshot and resumes.
 */
using System;
using GalaSoft.MvvmLight;
using Peldenor.Cake.Sensors.Usb;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using CommonServiceLocator;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class PX409UsbhDeviceConfigurationViewModel : ViewModelBase
    {
        private PX409UsbhDeviceConfiguration configuration;
        private PX409UsbhDeviceConfiguration originalConfiguration;
        private PX409UsbhDeviceWrapper sensor;

        public PX409UsbhDeviceConfigurationViewModel(PX409UsbhDeviceWrapper sensor)
        {
            this.sensor = sensor;
            originalConfiguration = PX409UsbhDeviceConfiguration.ReadFromSensor(sensor);
            // Edits go to a copy so the snapshot stays intact. If the snapshot itself were edited,
            // Equals would always be true and Apply would stay disabled.
            Configuration = originalConfiguration.Copy();

            ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
            ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
        }

        public PX409UsbhDeviceConfiguration Configuration
        {
            get { return configuration; }
            // Set raises PropertyChanged, so bound views switch to the new copy after Reload or
            // Apply.
            private set { Set(() => Configuration, ref configuration, value); }
        }

        public ICommand ReloadSensorSettingsCommand { get; private set; }

        public ICommand ApplySensorSettingsCommand { get; private set; }

        /// <summary>
        /// Restores the snapshot taken at construction or after the last successful apply. It does
        /// not read from the sensor again.
        /// </summary>
        private void ReloadFromSensor_Executed()
        {
            this.Configuration = originalConfiguration.Copy();
        }

        private void ApplySensorSettings_Executed()
        {
            if (!originalConfiguration.Equals(Configuration))
            {
                if (MessageBox.Show("This will temporarally interrupt any monitoring, logging, or charting that is using this sensor.\r\n\r\nDo you wish to continue?", "Interupt Sensor Streaming", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
                    var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();
                    bool restartChart = false;

                    // Only the first channel bound to this sensor is paused. With no such channel,
                    // the settings are written without pausing anything.
                    var channel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);
                    if (channel != null)
                    {
                        channel.StopListening();

                        // Charting is stopped only if it is running and the command allows it.
                        // restartChart records this so charting is resumed after a successful
                        // write.
                        if (chart.IsCharting && chart.StopChartingCommand.CanExecute(null))
                        {
                            chart.StopChartingCommand.Execute(null);
                            restartChart = true;
                        }
                    }

                    try
                    {
                        Configuration.ApplyChangesToSensor(originalConfiguration, sensor);
                        // Rereading after the write makes the snapshot match what the device now
                        // holds. The fresh copy then equals it, which disables Apply until the
                        // next edit.
                        originalConfiguration = PX409UsbhDeviceConfiguration.ReadFromSensor(sensor);
                        Configuration = originalConfiguration.Copy();
                        if (channel != null)
                        {
                            channel.StartListening();
                            if (chart != null && restartChart)
                                chart.StartChartingCommand.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the snapshot and the edited copy stay as they were, and
                        // charting is not restarted. The channel, if there is one, is asked to
                        // reconnect instead of resuming listening.
                        Trace.TraceError("Error applying settings to sensor {0}: {1}", sensor.Identifier, ex);
                        MessageBox.Show(Application.Current.MainWindow, "There was an error applying the settings to the device.\r\nAttempting to reconnect to the device.", "Device Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        if (channel != null)
                            channel.ReconnectToOfflineSensor();
                    }
                }
            }
        }

        private bool ApplySensorSettings_CanExecute()
        {
            return !originalConfiguration.Equals(Configuration);
        }
    }
}
