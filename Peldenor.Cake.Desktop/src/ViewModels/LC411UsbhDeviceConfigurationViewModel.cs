/*
 * Backs a settings dialog for one USB sensor by reading the device's settings once into an
 * unedited snapshot and binding the view to a separate copy that the user edits. Reload discards
 * edits by copying the snapshot again. Apply is enabled only while the edited copy differs from
 * the snapshot. After the user confirms, Apply stops that sensor's channel and the chart, writes
 * the edits, rereads the device into a new snapshot and restarts streaming. If writing fails, the
 * error is traced and shown and the channel is asked to reconnect instead of being restarted.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using CommonServiceLocator;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Sensors.Usb;

namespace Peldenor.Cake.Desktop.ViewModels
{
	public class LC411UsbhDeviceConfigurationViewModel : ViewModelBase
	{
	    /// <summary>
	    /// The device whose settings are read and written; Apply finds its channel by comparing
	    /// each channel's sensor with this field.
	    /// </summary>
	    private LC411UsbhDeviceWrapper sensor;
        /// <summary>
        /// Last values read from the device, never edited directly; it is the baseline for Equals
        /// and is replaced only after a successful apply.
        /// </summary>
        private LC411UsbhDeviceConfiguration originalConfiguration;
        private LC411UsbhDeviceConfiguration configuration;

        public LC411UsbhDeviceConfigurationViewModel(LC411UsbhDeviceWrapper sensor)
        {
            this.sensor = sensor;

            originalConfiguration = LC411UsbhDeviceConfiguration.ReadFromSensor(sensor);
            // A copy rather than the snapshot itself, so edits in the view leave
            // originalConfiguration untouched and Equals can detect them.
            Configuration = originalConfiguration.Copy();

	        ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
			ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
        }

        public LC411UsbhDeviceConfiguration Configuration
        {
            get { return configuration; }
            private set { Set(() => Configuration, ref configuration, value); }
        }

        public ICommand ReloadSensorSettingsCommand { get; private set; }
        public ICommand ApplySensorSettingsCommand { get; private set; }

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
                
                // Set only when this method stopped the chart itself, so a chart the user had
                // already stopped is not started again afterward.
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

                // If any step throws, originalConfiguration keeps the old values and Configuration
                // keeps the edits, so Apply stays enabled for a retry; listening and charting are
                // not restarted on that path.
                try
                {
                    // apply the (modified) entity
                    Configuration.ApplyChangesToSensor(originalConfiguration, sensor);

                    // refetch from the device (refreshing 'original' entity)
                    originalConfiguration = LC411UsbhDeviceConfiguration.ReadFromSensor(sensor);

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
            // Example: after the user changes one field, Equals is false and Apply is enabled;
            // after a successful apply both objects come from the same fresh read, Equals is true
            // and Apply disables until the next edit.
            return !originalConfiguration.Equals(Configuration);
        }
	}
}
