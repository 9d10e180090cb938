/*
 * Lets the user edit a PX409UsbDeviceWrapper's settings and write them to the device.
 * originalConfiguration holds the last state read from the sensor, and Configuration is a separate
 * copy that the view edits; the two differ exactly while edits are pending, and that difference
 * enables the apply command. Applying pauses the channel using this sensor and any active
 * charting, writes the changes, re-reads the device and resumes both. A failure instead logs the
 * error, alerts the user and asks the channel to reconnect.
 */
using GalaSoft.MvvmLight.CommandWpf;
using CommonServiceLocator;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Sensors.Usb;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Peldenor.Cake.Desktop.ViewModels
{
   public class PX409UsbDeviceConfigurationViewModel : GalaSoft.MvvmLight.ViewModelBase
   {
      private PX409UsbDeviceWrapper sensor;
      private PX409UsbDeviceConfiguration originalConfiguration;
      /// <summary>
      /// This must never be the same instance as originalConfiguration; otherwise edits would
      /// change both, Equals would stay true and Apply would stay disabled.
      /// </summary>
      private PX409UsbDeviceConfiguration configuration;

      public PX409UsbDeviceConfigurationViewModel(PX409UsbDeviceWrapper sensor)
      {
         this.sensor = sensor;
         originalConfiguration = PX409UsbDeviceConfiguration.ReadFromSensor(sensor);
         Configuration = originalConfiguration.Copy();
         ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
         ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
      }

      public PX409UsbDeviceConfiguration Configuration
      {
         get { return configuration; }
         // Set raises PropertyChanged, so bindings pick up each new copy.
         private set { Set(() => Configuration, ref configuration, value); }
      }
      public System.Windows.Input.ICommand ReloadSensorSettingsCommand { get; private set; }
      public System.Windows.Input.ICommand ApplySensorSettingsCommand { get; private set; }

      /// <summary>
      /// Discards edits by copying the stored snapshot again. It does not read the device.
      /// </summary>
      private void ReloadFromSensor_Executed()
      {
         Configuration = originalConfiguration.Copy();
      }

      private void ApplySensorSettings_Executed()
      {
         // When the configurations are equal or the user answers No, nothing is touched.
         if (!originalConfiguration.Equals(Configuration) &&
             MessageBox.Show("This will temporarally interrupt any monitoring, logging, or charting that is using this sensor.\r\n\r\nDo you wish to continue?",
                             "Interupt Sensor Streaming", 
                             MessageBoxButton.YesNo, 
                             MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
         {
            var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
            var chartViewModel = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();

            bool restartCharting = false;
            // Only the first channel bound to this sensor is paused. With no such channel, the
            // settings are written without pausing anything.
            var airChannel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);
            if (airChannel != null)
            {
               airChannel.StopListening();

               // restartCharting records that this method stopped the charts, so only charting it
               // interrupted is started again.
               if (chartViewModel.IsCharting && chartViewModel.StopChartingCommand.CanExecute(null))
               {
                  chartViewModel.StopChartingCommand.Execute(null);
                  restartCharting = true;
               }
            }

            try
            {
               // Only save the values that have been changed. This saves us from doing something that we've never intended.
               Configuration.ApplyChangesToSensor(originalConfiguration, sensor);

               // Re-read the configuration so it is in-sync between the sensor and the configuration
               // states. This should catch those cases where the sensor doesn't actually make the change
               // that we requested or during the reading it may alter the requested value for testing, etc.
               originalConfiguration = PX409UsbDeviceConfiguration.ReadFromSensor(sensor);
               // A fresh copy keeps the edited object apart from the new snapshot and disables
               // Apply until the next edit.
               Configuration = originalConfiguration.Copy();

               if (airChannel != null)
               {
                  airChannel.StartListening();

                  // Restart the charts if the charts were active previously
                  if (chartViewModel != null && restartCharting)
                  {
                     chartViewModel.StartChartingCommand.Execute(null);
                  }
               }
            }
            catch (Exception ex)
            {
               Trace.TraceError("Error applying settings to sensor {0}: {1}", sensor.Identifier, ex);
               MessageBox.Show(System.Windows.Application.Current.MainWindow, 
                               "There was an error applying the settings to the device.\r\nAttempting to reconnect to the device.",
                               "Device Error",
                               MessageBoxButton.OK,
                               MessageBoxImage.Error);
               // On this path, listening and charting are not resumed and the edits stay in
               // Configuration; only the reconnect runs.
               if (airChannel != null)
               {
                  airChannel.ReconnectToOfflineSensor();
               }
            }
         }
      }

      /// <summary>
      /// Serves as the apply command's CanExecute, so the command is available only while edits are
      /// pending.
      /// </summary>
      private bool ApplySensorSettings_CanExecute()
      {
         return !originalConfiguration.Equals(Configuration);
      }
   }
}
