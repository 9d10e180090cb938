using System;
using System.Diagnostics;
using System.Threading;

using Peldenor.Cake.Measures;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.LC411Usbh;
using Peldenor.Devices.Products.PX409Usbh;

namespace Peldenor.Cake.Sensors {
	/// <summary>
	/// A polling-capable wrapper around an <see cref="ISensor"/>.
	/// </summary>
	public class PollingSensor : ISensor, IStreamMeasurements {
		static readonly TimeSpan infiniteInterval = TimeSpan.FromMilliseconds(Timeout.Infinite);

		#region Fields

		ISensor sensor;
		Timer pollingTimer;
		TimeSpan pollingInterval;
		ManualResetEvent donePollingEvent;
		object sensorLock = new object();

		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="PollingSensor"/> class.
		/// </summary>
		/// <param name="sensor">The sensor.</param>
		public PollingSensor(ISensor sensor) {
			this.sensor = sensor;

			//Create a timer but don't start it yet.
			pollingTimer = new Timer(PollingTimer_Callback);
			PollingInterval = TimeSpan.FromSeconds(1);

			donePollingEvent = new ManualResetEvent(true);
		}

		/// <summary>
		/// An event raise when the sensor want to make measurement available to the UI.
		/// </summary>
		public event EventHandler<MeasurementsAvailableEventArgs> MeasurementsAvailable;

		/// <summary>
		/// Gets the underlying sensor.
		/// </summary>
		/// <value>The sensor.</value>
		public ISensor Sensor {
			get { return sensor; }
		}

		/// <summary>
		/// Gets a value indicating whether this sensor is streaming.
		/// </summary>
		/// <value><c>true</c> if this sensor is streaming; otherwise, <c>false</c>.</value>
		public bool IsStreaming { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is initialized.
		/// </summary>
		/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
		public bool IsInitialized {
			get { return sensor.IsInitialized; }
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Identifier {
			get { return sensor.Identifier; }
		}

		/// <summary>
		/// Gets the connection resource name.
		/// </summary>
		/// <value>The connection resource name.</value>
		public string ConnectionResourceName {
			get { return sensor.ConnectionResourceName; }
		}

		/// <summary>
		/// Gets or sets the polling interval.
		/// </summary>
		/// <value>The polling interval.</value>
		public TimeSpan PollingInterval {
			get { return pollingInterval; }
			set {
				if(pollingInterval != value) {
					pollingInterval = value;

					if(IsStreaming)
						pollingTimer.Change(TimeSpan.FromMilliseconds(0), PollingInterval);
				}
			}
		}

		#region ISensor Members

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public void Initialize() {
			lock(sensorLock) {
				Sensor.Initialize();
			}
		}

		/// <summary>
		/// Closes this instance.
		/// </summary>
		public void Close() {
			lock(sensorLock) {
				StopStreaming();
				Sensor.Close();
			}
		}

		/// <summary>
		/// Gets the current measurement.
		/// </summary>
		/// <value>The measurement.</value>
		public Measurement GetMeasurement() {
			lock(sensorLock) {
				return Sensor.GetMeasurement();
			}
		}

		/// <summary>
		/// Starts streaming.
		/// </summary>
		public void StartStreaming() {
			IsStreaming = true;

			//Set the sample rate used while streaming.
			var lcSensor = sensor as Usb.LC411UsbhDeviceWrapper;
			if(lcSensor != null)
				lcSensor.SampleRate = PX409HighSpeedSampleRate.Sps640;

			var px409Sensor = sensor as Usb.PX409UsbhDeviceWrapper;
			if(px409Sensor != null)
				px409Sensor.SampleRate = PX409HighSpeedSampleRate.Sps1000;

			var px51Sensor = sensor as Usb.PX51UsbhDeviceWrapper;
			if(px51Sensor != null)
				px51Sensor.SampleRate = PX409HighSpeedSampleRate.Sps5;

			var ilUsb = sensor as Usb.InlineUsbhDeviceWrapper;
			if(ilUsb != null)
				ilUsb.SampleRate = PX409HighSpeedSampleRate.Sps5;
			//Start polling for data.
			pollingTimer.Change(TimeSpan.FromMilliseconds(0), PollingInterval);
		}

		/// <summary>
		/// Stops streaming.
		/// </summary>
		public void StopStreaming() {
			IsStreaming = false;
			pollingTimer.Change(infiniteInterval, infiniteInterval);
			donePollingEvent.WaitOne(1000);
		}

		#endregion

		#region IDisposable Members

		public void Dispose() {
			IsStreaming = false;

			pollingTimer.Dispose();

			lock(sensorLock) {
				Sensor.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// Called when measurements are available.
		/// </summary>
		/// <param name="args">Event args.</param>
		protected virtual void OnMeasurementsAvailable(MeasurementsAvailableEventArgs args) {
			try {
				var measurementsAvailable = MeasurementsAvailable;
				if(measurementsAvailable != null)
					measurementsAvailable(this, args);
			} catch(Exception ex) {
				Trace.TraceError("Error in {0} MeasurementsAvailable handler: {1}", GetType().Name, ex.Message);
			}
		}

		#region Polling Timer - stuff that is measurement related, most potential for error

		/// <summary>
		/// Called when the polling timer expires.
		/// </summary>
		/// <param name="state">Not used.</param>
		void PollingTimer_Callback(object state) {
			//Only trigger an event, and read, if something is interested in getting the data.
			//One poll, with its recovery, runs at a time and hands on its reading; a tick that comes meanwhile is skipped.
			if(IsStreaming && Monitor.TryEnter(sensorLock)) {
				try {
					donePollingEvent.Reset();

					Measurement measurement = null;
					//Fire an event with the current measurements.
					lock(sensorLock) {
						var currentTime = DateTime.Now;

						measurement = Sensor.GetMeasurement();
						var cpMeasurement = measurement as PressureMeasurement;
						if(cpMeasurement != null) {
							measurement = new PressureMeasurement(
								measurement.Value,
								measurement.UnitOfMeasure,
								currentTime,
								cpMeasurement.PressureReferenceType);
						} else {
							measurement = new Measurement(measurement.Value, measurement.UnitOfMeasure, currentTime);
						}
					}

					OnMeasurementsAvailable(new MeasurementsAvailableEventArgs(new[] { measurement }));
				} catch(Exception ex) {
					//Output debug trace.
					SensorDiagnostics.SensorSource.TraceException(
						TraceEventType.Error,
						0,
						"{1:O} Error polling sensor {2}: {0}",
						ex,
						DateTime.Now,
						sensor.Identifier);

					//If we get an exception which indicates a communications error, we
					//NEED to try to resolve it. They can represent errors that get thrown
					//after momentary connection loss or device disconnect.

					if(ex is SensorException ||
						ex is Ftd2xxException ||
						ex is System.IO.IOException ||
						ex is Peldenor.Devices.DeviceException ||
						ex is System.TimeoutException ||
						ex is System.InvalidOperationException ||
						ex is NullReferenceException) {
						//Only try recovery (i.e., close/open and restart polling) if the sensor is initialized.
						//If it isn't, then just close polling. We can't close/reopen a sensor that isn't open,
						//and we expect client code to respond to the "not polling" state. We don't want to
						//have some sort of recurring sequence of successive COM exceptions forever retrying to
						//open the sensor.

						//By checking the sensor's initialized state ONLY when there was an exception in the processing we
						//ensure that only this processing path where an exception occurs will do the testing. The exception
						//will most likely have been caused by the sensor actually disappearing, making this recovery meaningful.

						if(sensor.IsInitialized) {
							try {
								//Don't try recovery on errors that the sensor or device reports itself.
								if(!(ex is SensorException) && !(ex is Peldenor.Devices.DeviceException) && !(ex is Ftd2xxException)) {
									Sensor.Close();
									Sensor.Initialize();
								}
							} catch(Exception) {
								//Recovery failed, so stop polling.
								IsStreaming = false;
							}
						} else
							IsStreaming = false;
					} else {
						//These are programming errors and need to be fixed.
						IsStreaming = false;
						throw;
					}
				} finally {
					donePollingEvent.Set();
					Monitor.Exit(sensorLock);
				}
			}
		}

		#endregion


	}
}
