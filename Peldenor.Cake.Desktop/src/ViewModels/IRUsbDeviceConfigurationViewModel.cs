/*
 * Holds two configurations for one IR USB sensor: a snapshot read from the sensor and an editable
 * copy exposed through Configuration. Reloading replaces the copy with a fresh copy of the
 * snapshot, without rereading the device. Applying runs only when the two differ and the user
 * confirms. It then stops the sensor's channel and any charting, writes the edits, rereads the
 * sensor into a new snapshot and restarts what it stopped. If writing or rereading throws, the
 * error is traced and the channel, if there is one, is asked to reconnect.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using Peldenor.Cake.Sensors.Usb;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows;
using CommonServiceLocator;
using Peldenor.Cake.Channels;

namespace Peldenor.Cake.Desktop.ViewModels
{
    /// <summary>
    /// The view model for an IR sensor's configuration
    /// </summary>
    public class IRUsbDeviceConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Wrapper that configurations are read from and written to; also matched by reference to
        /// find the channel using this sensor.
        /// </summary>
        private IRUsbDeviceWrapper sensor;
        /// <summary>
        /// Last state read from the sensor; edits are compared against it to decide whether
        /// applying is possible.
        /// </summary>
        private IRUsbDeviceConfiguration originalConfiguration;

        private IRUsbDeviceConfiguration configuration;
        /// <summary>
        /// The current configuration values.
        /// </summary>
        public IRUsbDeviceConfiguration Configuration
        {
            get { return configuration; }
            private set {
                // Set raises property-changed, so bound views pick up whole replacement
                // configurations after a reload or apply.
                Set(() => Configuration, ref configuration, value);
            }
        }

        /// <summary>
        /// Creates a new instance of this view model using the specified sensor
        /// </summary>
        /// <param name="sensor">The sensor to use</param>
        public IRUsbDeviceConfigurationViewModel(IRUsbDeviceWrapper sensor)
        {
            this.sensor = sensor;

            this.originalConfiguration = IRUsbDeviceConfiguration.ReadFromSensor(sensor);
            // A copy rather than the snapshot itself, so edits leave the snapshot intact and
            // Equals can detect a difference.
            this.Configuration = this.originalConfiguration.Copy();

            ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
            ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
        }

        #region Commands

        /// <summary>
        /// The command used to reload the settings existing on the attached sensor
        /// </summary>
        public ICommand ReloadSensorSettingsCommand { get; private set; }

        /// <summary>
        /// Gets the command used to apply the configured settings to the attached sensor
        /// </summary>
        public ICommand ApplySensorSettingsCommand { get; private set; }

        #endregion

        #region Command Implementations
        /// <summary>
        /// Executes the <see cref="ReloadSensorSettingsCommand"/>
        /// </summary>
        private void ReloadFromSensor_Executed()
        {
            // Discards unsaved edits; the snapshot is the one read at construction or after the
            // last successful apply.
            Configuration = originalConfiguration.Copy();
        } 

        /// <summary>
        /// Applies the settings to the attached sensor
        /// </summary>
        private void ApplySensorSettings_Executed()
        {
            if (!originalConfiguration.Equals(Configuration))
            {
                if (System.Windows.MessageBox.Show(
                        "This will temporarally interrupt any monitoring, logging, or charting that is using this sensor.\r\n\r\nDo you wish to continue?",
                        "Interupt Sensor Streaming", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                {
                    ChannelManager channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
                    ChannelChartViewModel chartingVm = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();
                    bool wasCharting = false;

                    // Reference match on the wrapper; null when no channel uses this sensor, and
                    // then nothing is paused or resumed.
                    SensorChannel myChannel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);
                    if(myChannel != null)
                    {
                        myChannel.StopListening();

                        if (chartingVm.IsCharting && chartingVm.StopChartingCommand.CanExecute(null))
                        {
                            chartingVm.StopChartingCommand.Execute(null);
                            // Remembered so charting restarts only if this method stopped it.
                            wasCharting = true;
                        }
                    }

                    try
                    {
                        Configuration.ApplyChangesToSensor(originalConfiguration, sensor);
                        // Rereads instead of reusing the edits, so the snapshot reflects what the
                        // sensor actually holds after the write.
                        originalConfiguration = IRUsbDeviceConfiguration.ReadFromSensor(sensor);
                        Configuration = originalConfiguration.Copy();

                        if (myChannel != null)
                        {
                            // Skipped when the write or reread throws; the catch block then relies
                            // on reconnecting instead.
                            myChannel.StartListening();
                            if (chartingVm != null && wasCharting)
                            {
                                chartingVm.StartChartingCommand.Execute(null);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("Error applying settings to sensor {0}: {1}", sensor.Identifier, e);
                        MessageBox.Show(Application.Current.MainWindow, "There was an error applying the settings to the device.\r\nAttempting to reconnect to the device.", "Device Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        // Try to reconnect to the device
                        if (myChannel != null)
                        {
                            myChannel.ReconnectToOfflineSensor();
                        }
                    }

                    

                }
            }
        }

        /// <summary>
        /// Determines if <see cref="ApplySensorSettingsCommand"/> can execute
        /// </summary>
        private bool ApplySensorSettings_CanExecute()
        {
            // Same test that guards execution: true only when the edits differ from the snapshot.
            return !originalConfiguration.Equals(Configuration);
        } 
        #endregion
    }
}
