/*
 * View models behind the sensor configuration screens, plus a factory that picks the right one for
 * a channel's sensor. Each view model reads a snapshot of the device settings, exposes an editable
 * copy as Configuration, and enables Apply only while the copy differs from the snapshot. Applying
 * pauses the sensor's channel and the shared chart, writes the changes, re-reads the device and
 * resumes. The RS485 and Inline view models can also start an external wizard executable on a
 * background task. A continuation on the UI thread then reloads the affected sensors, and a static
 * flag keeps the wizard command disabled while a wizard runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Sensors;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Diagnostics;
using Peldenor.Cake.Desktop.Views;
using Peldenor.Cake.Sensors.Usb;

namespace Peldenor.Cake.Desktop.ViewModels
{
	/// <summary>
	/// Edits the settings of one unaddressed RS485 sensor and can start the RS485 device wizard for
	/// the whole bus that sensor sits on.
	/// </summary>
	public class PX409RS485UnaddressedDeviceConfigurationViewModel : ViewModelBase
	{
		#region Fields
		private PX409RS485UnaddressedDeviceWrapper sensor;
		/// <summary>
		/// Snapshot of what the device last reported; Equals against it decides whether Apply is
		/// enabled.
		/// </summary>
		private PX409RS485UnaddressedDeviceConfiguration originalConfiguration;
		/// <summary>
		/// Editable copy bound to the UI; it must never be the same object as
		/// originalConfiguration, or edits would change the snapshot too.
		/// </summary>
		private PX409RS485UnaddressedDeviceConfiguration configuration;

		/// <summary>
		/// Static, so one running wizard disables ConfigureRS485Command on every instance of this
		/// class, not just the one that started it.
		/// </summary>
		private static bool isRunningRS485Wizard;
		/// <summary>
		/// Signaled once the wizard process has started, or when the wizard task faults. The
		/// continuation tests it to decide whether the bus sensors must be reloaded.
		/// </summary>
		private AutoResetEvent shouldReloadAfterWizard = new AutoResetEvent(false);
		#endregion

		#region Cosntructor
		/// <summary>
		/// Construction reads the device synchronously, so creating this view model already talks
		/// to the sensor and fails if it cannot.
		/// </summary>
		public PX409RS485UnaddressedDeviceConfigurationViewModel(PX409RS485UnaddressedDeviceWrapper sensor)
		{
			this.sensor = sensor;

			originalConfiguration = PX409RS485UnaddressedDeviceConfiguration.ReadFromSensor(sensor);
			Configuration = originalConfiguration.Copy();

			ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
			ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
			ConfigureRS485Command = new RelayCommand(ConfigureRS485Command_Executed, ConfigureRS485Command_CanExecute);
		}
		#endregion

		#region Public Properties
		public PX409RS485UnaddressedDeviceConfiguration Configuration
		{
			get { return configuration; }
			private set
			{
				// Set raises PropertyChanged, so bindings refresh when the whole Configuration
				// object is replaced rather than edited.
				Set(() => Configuration, ref configuration, value);
			}
		}

		public ICommand ReloadSensorSettingsCommand { get; private set; }
		public ICommand ApplySensorSettingsCommand { get; private set; }
		public ICommand ConfigureRS485Command { get; private set; }
		#endregion

		#region Private Methods
		/// <summary>
		/// Discards unsaved edits by copying the cached snapshot again; the device itself is not
		/// re-read.
		/// </summary>
		private void ReloadFromSensor_Executed()
		{
			Configuration = originalConfiguration.Copy();
		}

		private void ApplySensorSettings_Executed()
		{
			if (!originalConfiguration.Equals(Configuration))
			{
				var res = MessageBox.Show("This will temporarally interrupt any monitoring, logging, or charting " +
					"that is using this sensor.\r\n\r\n" +
					"Do you wish to continue?", "Interupt Sensor Streaming", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

				if (res == MessageBoxResult.Yes)
				{
					var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
					var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();

					bool shouldResumeCharting = false;
					// Only the first channel whose Sensor is this exact wrapper instance is
					// paused. If none matches, the settings are written with no stop or resume.
					var channel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);
					if (channel != null)
					{
						channel.StopListening();

						// Charting is stopped for the whole chart whenever it is running, and
						// shouldResumeCharting records that this method stopped it so it is
						// restarted only in that case.
						if (chart.IsCharting && chart.StopChartingCommand.CanExecute(null))
						{
							chart.StopChartingCommand.Execute(null);
							shouldResumeCharting = true;
						}
					}
					try
					{
						// Both the edited values and the old snapshot go to the configuration's
						// apply method.
						Configuration.ApplyChangesToSensor(originalConfiguration, sensor);
						// Re-reading after the write makes the snapshot reflect what the device
						// actually holds; the fresh copy then equals it, so Apply disables itself.
						originalConfiguration = PX409RS485UnaddressedDeviceConfiguration.ReadFromSensor(sensor);
						Configuration = originalConfiguration.Copy();

						if (channel != null)
						{
							channel.StartListening();
							if (chart != null && shouldResumeCharting)
								chart.StartChartingCommand.Execute(null);
						}
					}
					catch (Exception ex)
					{
						// On failure the snapshot is not refreshed, so the edits stay and Apply
						// remains enabled. Listening and charting are not resumed here; the
						// channel is only asked to reconnect.
						Trace.TraceError("Error applying settings to sensor {0}: {1}", sensor.Identifier, ex);
						MessageBox.Show(Application.Current.MainWindow, "There was an error applying the settings to the device.\r\n" +
							"Attempting to reconnect to the device.", "Device Error", MessageBoxButton.OK, MessageBoxImage.Error);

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

		/// <summary>
		/// Stops and closes every channel on the same bus and closes the bus itself. It then runs
		/// RS485DeviceWizard.exe with the bus name and this sensor's serial number, and afterwards
		/// removes those sensors and runs sensor detection again.
		/// </summary>
		private void ConfigureRS485Command_Executed()
		{
			var manager = ServiceLocator.Current.GetInstance<ChannelManager>();
			var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();
			var grid = ServiceLocator.Current.GetInstance<ChannelGridViewModel>();

    		var busResourceName = sensor.ConnectionResourceName;
    		var res = MessageBox.Show("This will remove all channels using the RS485 bus on " + busResourceName + " " +
    			"from any logging or charting.\r\n\r\nDo you wish to continue?", "Interupt Sensor Streaming", MessageBoxButton.YesNo,
    			MessageBoxImage.Exclamation);

			if (res == MessageBoxResult.Yes)
			{
				// Deferred query: it is re-evaluated at Any, at the loop and again inside the
				// continuation, so the continuation sees the channel list as it is at that later
				// time.
				var rs485Channels = manager.Channels.Where(c => c.Sensor.ConnectionResourceName == busResourceName);
				if (rs485Channels.Any())
				{
					foreach (var ch in rs485Channels)
					{
						ch.StopListening();
						ch.Sensor.Close();
					}
				}

				// The casts throw if the application's sensor manager is not an
				// AggregateSensorManager, and First throws if it holds no RS485SensorManager.
				var rs485SensorManager = ((AggregateSensorManager)((App)Application.Current).SensorManager).Managers.First(m => m is RS485SensorManager) as RS485SensorManager;
				var bus = rs485SensorManager.PX409RS485Busses[busResourceName];
	  			// The bus is closed before the external process starts, after all channels on it
	  			// have been closed.
	  			bus.Close();

				// The process is waited on from a thread-pool task, so WaitForExit does not block
				// the UI thread.
				Task.Factory.StartNew(() =>
				{
					var info = new ProcessStartInfo()
					{
						FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "RS485DeviceWizard.exe"),
						Arguments = string.Format("{0} {1}", busResourceName, sensor.SerialNumber)
					};
					using (var proc = new Process() {})
					{
						proc.EnableRaisingEvents = true;
						proc.StartInfo = info;

						// The flag and the event are set only after a successful start; until then
						// the command can still execute.
						if (proc.Start())
						{
							isRunningRS485Wizard = true;
							shouldReloadAfterWizard.Set();
							proc.WaitForExit();
						}
					}
				}).ContinueWith(tt =>
				{
					// Runs after the task ends, faulted or not, on the synchronization context
					// captured when the command ran, so MessageBox and the main window can be used
					// here.
					isRunningRS485Wizard = false;
					// Makes WPF query CanExecute again now that the flag is cleared; otherwise the
					// button could stay disabled until some other UI event.
					CommandManager.InvalidateRequerySuggested();

					// For example, if the executable is missing, Process.Start throws and the task
					// faults. The event is still signaled, because the bus sensors were already
					// closed and must be reloaded.
					if (tt.IsFaulted)
					{
						Trace.TraceError("Error running RS485 device wizard: {0}", tt.Exception);
						MessageBox.Show(Application.Current.MainWindow, "There was an error running the RS485 device wizard.",
							"Device Error", MessageBoxButton.OK, MessageBoxImage.Error);
						shouldReloadAfterWizard.Set();
					}

					// WaitOne(0) tests the event without blocking; on an AutoResetEvent a
					// successful test also consumes the signal. Nothing is reloaded when no
					// channels used the bus.
					if (rs485Channels.Any() && shouldReloadAfterWizard.WaitOne(0))
	                {
	                    // ToList evaluates the deferred query once, so the loop walks a fixed list
	                    // while sensors are removed.
	                    foreach (var ch in rs485Channels.ToList())
	                        rs485SensorManager.RemoveSensor(ch.Sensor);

	                    ((MainWindow)Application.Current.MainWindow).DetectSensors();
	                    // Leaves the event unsignaled for the next wizard run.
	                    shouldReloadAfterWizard.Reset();
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}
		}

		private bool ConfigureRS485Command_CanExecute()
		{
			// False while any instance's wizard is running, because the flag is static.
			return !isRunningRS485Wizard;
		}
		#endregion
	}


	/// <summary>
	/// Edits the settings of one PX51 USBH sensor with the same snapshot, copy and apply flow as
	/// the RS485 view model, without a wizard.
	/// </summary>
	public class PX51UsbhDeviceConfigurationViewModel : ViewModelBase
	{
		#region Fields
		private PX51UsbhDeviceWrapper sensor;
		private PX51UsbhDeviceConfiguration originalConfiguration;
		private PX51UsbhDeviceConfiguration configuration;
		#endregion

		#region Cosntructor
		public PX51UsbhDeviceConfigurationViewModel(PX51UsbhDeviceWrapper sensor)
		{
			this.sensor = sensor;

			// The device is read during construction, and the editable copy is kept separate from
			// the snapshot.
			originalConfiguration = PX51UsbhDeviceConfiguration.ReadFromSensor(sensor);
			Configuration = originalConfiguration.Copy();

			ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
			ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
		}
		#endregion

		#region Public Properties
		public PX51UsbhDeviceConfiguration Configuration
		{
			get { return configuration; }
			private set
			{
				Set(() => Configuration, ref configuration, value);
			}
		}

		public ICommand ReloadSensorSettingsCommand { get; private set; }
		public ICommand ApplySensorSettingsCommand { get; private set; }
		#endregion

		#region Private Methods
		private void ReloadFromSensor_Executed()
		{
			Configuration = originalConfiguration.Copy();
		}

		/// <summary>
		/// Pauses the matching channel and any running chart, writes the changes and re-reads the
		/// device. On error it asks the channel to reconnect and leaves the edits in place.
		/// </summary>
		private void ApplySensorSettings_Executed()
		{
			if (!originalConfiguration.Equals(Configuration))
			{
				var res = MessageBox.Show("This will temporarally interrupt any monitoring, logging, or charting " +
					"that is using this sensor.\r\n\r\n" +
					"Do you wish to continue?", "Interupt Sensor Streaming", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

				if (res == MessageBoxResult.Yes)
				{
					var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
					var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();

					bool shouldResumeCharting = false;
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
					try
					{
						Configuration.ApplyChangesToSensor(originalConfiguration, sensor);
						// The snapshot is refreshed only after a successful write, so Apply
						// disables itself only when the write succeeded.
						originalConfiguration = PX51UsbhDeviceConfiguration.ReadFromSensor(sensor);
						Configuration = originalConfiguration.Copy();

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
						MessageBox.Show(Application.Current.MainWindow, "There was an error applying the settings to the device.\r\n" +
							"Attempting to reconnect to the device.", "Device Error", MessageBoxButton.OK, MessageBoxImage.Error);

						if (channel != null)
							channel.ReconnectToOfflineSensor();
					}
				}
			}
		}

		private bool ApplySensorSettings_CanExecute()
		{
			// Enabled exactly while the editable copy differs from the device snapshot.
			return !originalConfiguration.Equals(Configuration);
		}
		#endregion
	}


	/// <summary>
	/// Maps a channel's sensor, by its runtime type, to the matching configuration view model.
	/// </summary>
	public class SensorConfigurationViewModelFactory
	{
		/// <summary>
		/// Returns null when the channel or its sensor is null, or when no branch below matches.
		/// </summary>
		public ViewModelBase CreateConfigurationViewModel(SensorChannel sensorChannel)
		{
			ViewModelBase viewModel = null;
			if (sensorChannel != null && sensorChannel.Sensor != null)
			{
				var platinumSensor = sensorChannel.Sensor as PlatinumSerialDeviceWrapper;
				var rs485Addressed = sensorChannel.Sensor as PX409RS485AddressedDeviceWrapper;
				var rs485Unaddressed = sensorChannel.Sensor as PX409RS485UnaddressedDeviceWrapper;
				var pxUsbh = sensorChannel.Sensor as PX51UsbhDeviceWrapper;
				var inlineUsbh = sensorChannel.Sensor as InlineUsbhDeviceWrapper;

				var lcUsbh = sensorChannel.Sensor as LC411UsbhDeviceWrapper;
				var px409Usbh = sensorChannel.Sensor as PX409UsbhDeviceWrapper;
				var px409Usb = sensorChannel.Sensor as PX409UsbDeviceWrapper;
				var irUsb = sensorChannel.Sensor as IRUsbDeviceWrapper;
				var xxUsb = sensorChannel.Sensor as UtcUsbDeviceWrapper;
				var tjUsb = sensorChannel.Sensor as TJUsbDeviceWrapper;
				var rhUsb = sensorChannel.Sensor as RHUsbDeviceWrapper;

				// Checks run in this order, so if a wrapper is an instance of more than one of
				// these types, the earliest branch wins.
				if (lcUsbh != null)
				{
					viewModel = new LC411UsbhDeviceConfigurationViewModel(lcUsbh);
				}
				else if (px409Usbh != null)
				{
					viewModel = new PX409UsbhDeviceConfigurationViewModel(px409Usbh);
				}
				else if (px409Usb != null)
				{
					viewModel = new PX409UsbDeviceConfigurationViewModel(px409Usb);
				}
				else if (irUsb != null)
				{
					viewModel = new IRUsbDeviceConfigurationViewModel(irUsb);
				}
				else if (xxUsb != null)
				{
					viewModel = new UtcUsbDeviceConfigurationViewModel(xxUsb);
				}
				else if (tjUsb != null)
				{
					viewModel = new TJUsbDeviceConfigurationViewModel(tjUsb);
				}
				else if (rhUsb == null)
				{
					if (pxUsbh != null)
					{
						viewModel = new PX51UsbhDeviceConfigurationViewModel(pxUsbh);
					}
					else if (inlineUsbh != null)
					{
						viewModel = new InlineUsbhDeviceConfigurationViewModel(inlineUsbh);
					}
					else if (rs485Unaddressed != null)
					{
						viewModel = new PX409RS485UnaddressedDeviceConfigurationViewModel(rs485Unaddressed);
					}
					else if (rs485Addressed != null)
					{
						viewModel = new PX409RS485AddressedDeviceConfigurationViewModel(rs485Addressed);
					}
					else if (platinumSensor != null)
					{
						viewModel = new PlatinumDeviceConfigurationViewModel(platinumSensor);
					}
				}
			}
			return viewModel;
		}
	}


	/// <summary>
	/// Edits the settings of one Inline USBH sensor and can run the USBH calibration wizard for it.
	/// After calibration it rebuilds the channel's saturation alarms.
	/// </summary>
	public class InlineUsbhDeviceConfigurationViewModel : ViewModelBase
	{
		#region Fields
		/// <summary>
		/// Fixed excitation used to turn the sensor's ratiometric outputs into absolute outputs in
		/// the constructor.
		/// </summary>
		private const double temporaryInlineProvidedExcitation = 4.096;

		private InlineUsbhDeviceWrapper sensor;
		private InlineUsbhDeviceConfiguration originalConfiguration;
		private InlineUsbhDeviceConfiguration configuration;

		private double userSensorZeroScaleRatiometricOutput, userSensorFullScaleRatiometricOutput;
		private double? userSensorZeroScaleOutput, userSensorFullScaleOutput, userSensorExcitation;

		/// <summary>
		/// Static, so one running calibration wizard disables CalibrateInlineCommand on every
		/// instance.
		/// </summary>
		private static bool isRunningUsbhWizard;
		/// <summary>
		/// Signaled when the wizard process starts or the wizard task faults, and consumed by the
		/// continuation.
		/// </summary>
		private AutoResetEvent shouldReloadAfterWizard = new AutoResetEvent(false);
		#endregion

		#region Cosntructor
		public InlineUsbhDeviceConfigurationViewModel(InlineUsbhDeviceWrapper sensor)
		{
			this.sensor = sensor;

			originalConfiguration = InlineUsbhDeviceConfiguration.ReadFromSensor(sensor);
			Configuration = originalConfiguration.Copy();

			userSensorExcitation = temporaryInlineProvidedExcitation;
			userSensorZeroScaleRatiometricOutput = this.sensor.UserSensorZeroScaleRatiometricOutput;
			userSensorFullScaleRatiometricOutput = this.sensor.UserSensorFullScaleRatiometricOutput;
			// For example, a ratiometric output of 0.1 gives 0.1 × 4.096 = 0.4096.
			userSensorZeroScaleOutput = userSensorZeroScaleRatiometricOutput * userSensorExcitation;
			userSensorFullScaleOutput = userSensorFullScaleRatiometricOutput * userSensorExcitation;

			ReloadSensorSettingsCommand = new RelayCommand(ReloadFromSensor_Executed);
			ApplySensorSettingsCommand = new RelayCommand(ApplySensorSettings_Executed, ApplySensorSettings_CanExecute);
			CalibrateInlineCommand = new RelayCommand(CalibrateInlineCommand_Executed, CalibrateInlineCommand_CanExecute);
		}
		#endregion

		#region Public Properties
		public InlineUsbhDeviceConfiguration Configuration
		{
			get { return configuration; }
			private set
			{
				Set(() => Configuration, ref configuration, value);
			}
		}

		public ICommand ReloadSensorSettingsCommand { get; private set; }
		public ICommand ApplySensorSettingsCommand { get; private set; }
		public ICommand CalibrateInlineCommand { get; private set; }
		#endregion

		#region Private Methods
		private void ReloadFromSensor_Executed()
		{
			Configuration = originalConfiguration.Copy();
		}

		private void ApplySensorSettings_Executed()
		{
			if (!originalConfiguration.Equals(Configuration))
			{
				var res = MessageBox.Show("This will temporarally interrupt any monitoring, logging, or charting " +
					"that is using this sensor.\r\n\r\n" +
					"Do you wish to continue?", "Interupt Sensor Streaming", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

				if (res == MessageBoxResult.Yes)
				{
					var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
					var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();

					bool shouldResumeCharting = false;
					var channel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);
					if (channel != null)
					{
						channel.StopListening();

						// Unlike the other apply methods, charting is paused only if this channel
						// is among the chart's channels.
						if (chart.IsCharting && chart.StopChartingCommand.CanExecute(null) && chart.Channels.Any(c => c.Channel == channel))
						{
							chart.StopChartingCommand.Execute(null);
							shouldResumeCharting = true;
						}
					}
					try
					{
						Configuration.ApplyChangesToSensor(originalConfiguration, sensor);
						originalConfiguration = InlineUsbhDeviceConfiguration.ReadFromSensor(sensor);
						Configuration = originalConfiguration.Copy();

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
						MessageBox.Show(Application.Current.MainWindow, "There was an error applying the settings to the device.\r\n" +
							"Attempting to reconnect to the device.", "Device Error", MessageBoxButton.OK, MessageBoxImage.Error);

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

		/// <summary>
		/// Pauses the channel, closes the sensor and runs USBH_Wizard.exe for it. On the UI thread
		/// it then re-initializes the sensor and re-reads its settings, rebuilds the saturation
		/// alarms, clears grid state if settings changed, and resumes.
		/// </summary>
		private void CalibrateInlineCommand_Executed()
		{
			var res = MessageBox.Show("This will temporarally interrupt any monitoring, logging, or charting " +
				"that is using this sensor.\r\n\r\n" +
				"Do you wish to continue?", "Interupt Sensor Streaming", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

			if (res == MessageBoxResult.Yes)
			{
				var channelManager = ServiceLocator.Current.GetInstance<ChannelManager>();
				var chart = ServiceLocator.Current.GetInstance<ChannelChartViewModel>();
				var grid = ServiceLocator.Current.GetInstance<ChannelGridViewModel>();

				bool shouldResumeCharting = false;
				var channel = channelManager.Channels.FirstOrDefault(c => c.Sensor == sensor);
				if (channel != null)
				{
					channel.StopListening();

					// Charting is paused only if this channel is currently included in the chart.
					if (chart.IsCharting && chart.StopChartingCommand.CanExecute(null) &&
						chart.Channels.Any(c => c.Channel == channel && c.IncludeInChart))
					{
						chart.StopChartingCommand.Execute(null);
						shouldResumeCharting = true;
					}

					// The sensor is closed only when a channel uses it, and the reload below also
					// runs only in that case.
					sensor.Close();
				}

				Task.Factory.StartNew(() =>
				{
					var info = new ProcessStartInfo()
					{
						FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "USBH_Wizard.exe"),
						Arguments = sensor.UsbSerialNumber
					};
					using (var proc = new Process() {})
					{
						proc.EnableRaisingEvents = true;
						proc.StartInfo = info;

						if (proc.Start())
						{
							isRunningUsbhWizard = true;
							shouldReloadAfterWizard.Set();
							proc.WaitForExit();
						}
					}
				}).ContinueWith(tt =>
				{
					isRunningUsbhWizard = false;
					// Lets WPF re-enable the calibrate button now that the flag is cleared.
					CommandManager.InvalidateRequerySuggested();

					if (tt.IsFaulted)
					{
						Trace.TraceError("Error running USBH calibration wizard: {0}", tt.Exception);
						MessageBox.Show(Application.Current.MainWindow, "There was an error running the USBH calibration wizard.",
							"Device Error", MessageBoxButton.OK, MessageBoxImage.Error);
						// Forces the reload path after a fault, because the sensor was already
						// closed.
						shouldReloadAfterWizard.Set();
					}

					// Reloads only if a channel exists and the wizard started or faulted;
					// WaitOne(0) also consumes the signal.
					if (channel != null && shouldReloadAfterWizard.WaitOne(0))
					{
						try
						{
							// The sensor was closed before the wizard, so it is initialized again
							// before it is read.
							sensor.Initialize();

							var newConfiguration = InlineUsbhDeviceConfiguration.ReadFromSensor(sensor);

							// If the units changed, the channel unit follows the new units and the
							// channel is later removed from the chart.
							bool shouldResetTare = !(originalConfiguration.UserSensorUnits == newConfiguration.UserSensorUnits);
							if (shouldResetTare)
								channel.Configuration.ChannelUnit = newConfiguration.UserSensorUnits;

							// create alarms
							var slope = (sensor.UserSensorHighOutputScaleValue - sensor.UserSensorLowOutputScaleValue) /
								(sensor.UserFullScaleOutputCounts - sensor.UserZeroScaleOutputCounts);
							// Linear map from output counts to scaled values. For example, low
							// value 0, high value 100, zero counts 0 and full counts 1000 give
							// slope 0.1 and offset 0.
							var offset = sensor.UserSensorLowOutputScaleValue - slope * sensor.UserZeroScaleOutputCounts;

							// With that slope, saturation counts S map to 0.1 × S for the high
							// alarm and to −0.1 × S for the low alarm.
							var highAlarmValue = InlineUsbhDeviceWrapper.SaturationAlarmCounts * slope + offset;
							var lowAlarmValue = -InlineUsbhDeviceWrapper.SaturationAlarmCounts * slope + offset;

							// A negative slope, where the high scale value is below the low one,
							// would invert the pair, so they are swapped to keep high above low.
							if (highAlarmValue < lowAlarmValue)
							{
								var tmp = lowAlarmValue;
								lowAlarmValue = highAlarmValue;
								highAlarmValue = tmp;
							}

							// Replaces any earlier overload alarms with latching, enabled alarms
							// in the sensor's current units.
							channel.Configuration.SensorOverloadAlarmHigh = new ChannelAlarm()
							{
								Title = "Saturation Alarm High",
								IsLowAlarm = false,
								AlarmUnit = sensor.UserSensorUnits,
								TriggerValue = highAlarmValue,
								IsLatchingAlarm = true,
								ColorDescription = "Red",
								IsEnabled = true
							};
							channel.Configuration.SensorOverloadAlarmLow = new ChannelAlarm()
							{
								Title = "Saturation Alarm Low",
								IsLowAlarm = true,
								AlarmUnit = sensor.UserSensorUnits,
								TriggerValue = lowAlarmValue,
								IsLatchingAlarm = true,
								ColorDescription = "Red",
								IsEnabled = true
							};

							// if we updated, to reset tare on the grid
							if (!originalConfiguration.Equals(newConfiguration) && grid != null)
							{
								// Runs only when the settings changed: the channel's grid row has
								// its high/low, tare, alarms and overload alarms cleared.
								var item = grid.Channels.FirstOrDefault(c => c.Channel == channel);
								if (item != null)
								{
									item.ClearHighLowCommand.Execute(null);
									item.ClearTareCommand.Execute(null);
									item.ClearAlarmsCommand.Execute(null);
									item.ClearOverloadAlarmsCommand.Execute(null);
								}
							}

							// The snapshot is replaced only after the whole reload succeeded.
							originalConfiguration = newConfiguration;
							Configuration = originalConfiguration.Copy();

							channel.StartListening();
							if (chart != null && shouldResumeCharting)
							{
								if (shouldResetTare)
								{
									// When units changed, the channel is taken out of the chart
									// before charting restarts, so charting resumes without it.
									var item = chart.Channels.FirstOrDefault(c => c.Channel == channel && c.IncludeInChart);
									if (item != null)
										item.IncludeInChart = false;
								}
								chart.StartChartingCommand.Execute(null);
							}
						}
						catch (SensorException)
						{
							MessageBox.Show("Error connecting to configured sensor. " +
								"Please close any other applications that might be " +
								"communicating with this device and run the Detect Sensors tool.", "Communication Error",
								MessageBoxButton.OK, MessageBoxImage.Error);

							// A sensor that cannot be reached after calibration is dropped from
							// the channel manager instead of being restarted.
							channelManager.Channels.Remove(channel);
						}
						finally
						{
							// Runs on success and failure alike, leaving the event unsignaled for
							// the next run.
							shouldReloadAfterWizard.Reset();
						}
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}
		}

		private bool CalibrateInlineCommand_CanExecute()
		{
			// False while any instance's calibration wizard is running.
			return !isRunningUsbhWizard;
		}
		#endregion
	}
}
