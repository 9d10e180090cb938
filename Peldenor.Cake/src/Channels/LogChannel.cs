/*
 * Wraps another channel and, while logging is on, writes each reading it reports to a text file,
 * one tab-separated timestamp and value per line. Incoming readings are converted and queued, then
 * a background task drains the queue under a lock, writes the lines and updates the count,
 * extremes, last reading and end time. The handler is attached only in StartLogging, so no reading
 * is recorded before that call. StopLogging closes the file and, for streamed readings, rewrites
 * EndTime so that ReadLogEntries can spread timestamps evenly.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Peldenor.Cake.Measures;
using Peldenor.Cake.Sensors;

namespace Peldenor.Cake.Channels
{
	public class LogChannel:Channel, IDisposable
	{
		/// <summary>
		/// Immutable timestamp and value pair that ReadLogEntries yields for each line of the log
		/// file.
		/// </summary>
		public struct TimeValuePair
		{
			private readonly DateTime time;
			private readonly double value;

			public TimeValuePair(DateTime time, double value)
			{
				this.time = time;
				this.value = value;
			}

			public DateTime Time
			{
				get
				{
					return this.time;
				}
			}

			public double Value
			{
				get
				{
					return this.value;
				}
			}
		}

    	private Channel channel;

		private bool isLogging;
		private string logFilePath;
		private TextWriter logWriter;
		private int loggedMeasurementCount;
		private DateTime? startTime;
		private DateTime? endTime;

		/// <summary>
		/// Filled by the event handler and drained by WriteToLog, so readings that arrive while a
		/// write runs wait for the next drain.
		/// </summary>
		private ConcurrentQueue<Measurement> measurementsToLog = new ConcurrentQueue<Measurement>();

		/// <summary>
		/// Held by WriteToLog and StopLogging, so the writer is never closed while a batch is being
		/// written, and the statistics are updated as one step.
		/// </summary>
		private object logLock = new object();

    	/// <summary>
    	/// Copies the source channel's title, unit and process scaling into this channel's own
    	/// configuration; ConvertChannelMeasurement later reads both sets.
    	/// </summary>
    	public LogChannel(Channel channel)
    	{
			this.channel = channel;
    		Configuration.Title = this.channel.Configuration.Title;
			Configuration.ChannelUnit = this.channel.Configuration.ChannelUnit;
			Configuration.ProcessFactor = this.channel.Configuration.ProcessFactor;
			Configuration.ProcessOffset = this.channel.Configuration.ProcessOffset;
			Configuration.ProcessUnitName = this.channel.Configuration.ProcessUnitName;
			this.channel.PropertyChanged += Channel_PropertyChanged;
    	}

    	public Channel Channel { get { return this.channel; } }
		
		public bool IsLogging
		{
			get
			{
				return this.isLogging;
			}
			private set
			{
				this.Set(() => IsLogging, ref isLogging, value);
			}
		}

		public string LogFilePath
		{
			get
			{
				return this.logFilePath;
			}
		}

		public int LoggedMeasurementsCount
		{
			get
			{
				return this.loggedMeasurementCount;
			}
			private set
			{
				this.Set(() => LoggedMeasurementsCount, ref this.loggedMeasurementCount, value);
			}
		}

    	public DateTime? StartTime
    	{
    		get
    		{
    			return this.startTime;
    		}
			private set
			{
				this.Set(() => StartTime, ref this.startTime, value);
			}
    	}

		public DateTime? EndTime
		{
			get
			{
				return this.endTime;
			}
			private set
			{
				this.Set(() => EndTime, ref this.endTime, value);
			}
		}

		/// <summary>
		/// Does nothing when already logging. The flag is set and the handler attached before the
		/// file exists; the handler checks for a writer, so readings that arrive in that gap are
		/// skipped.
		/// </summary>
		public void StartLogging(string dir)
		{
			if (!IsLogging)
			{
				this.IsLogging = true;
				this.Channel.MeasurementsAvailable += Channel_MeasurementsAvailable;

				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}

				// Every character that is invalid in a file name becomes 'X', so the title can be
				// used as the file name.
				string sanitizedTitle = this.Channel.Configuration.Title;
				foreach (char c in Path.GetInvalidFileNameChars())
				{
					sanitizedTitle = sanitizedTitle.Replace(c, 'X');
				}

				string logFileName = sanitizedTitle + "-log.txt";

				this.logFilePath = Path.Combine(dir, logFileName);
				// An existing file is never overwritten: a title "Tank" tries Tank-log.txt, then
				// Tank_1-log.txt, Tank_2-log.txt and so on until a free name is found.
				int duplicates = 1;
				while (File.Exists(this.logFilePath))
				{
					logFileName = sanitizedTitle + "_" + duplicates + "-log.txt";
					this.logFilePath = Path.Combine(dir, logFileName);
					duplicates++;
				}

				this.logWriter = File.CreateText(this.logFilePath);
			}
		}

		public void StopLogging()
		{
			if (IsLogging)
			{
				if (this.logWriter != null)
				{
					// Taking the lock waits for any running WriteToLog, so the count and EndTime
					// used below include every batch written so far.
					lock (this.logLock)
					{
						// Readings already queued are written before the file is closed.
						WriteToLog();

						SensorChannel sensorChannel = this.Channel as SensorChannel;
						if (this.LoggedMeasurementsCount > 0 && sensorChannel != null && sensorChannel.Sensor is IStreamMeasurements)
						{
							// If we were trying to poll at a specified rate, then we have exact times.
							if (!sensorChannel.PollingRate.HasValue)
							{
								// If we were trying to stream values, we don't have exact times. And the real resolution
								// that values were read at is going to be dependent upon various stuff - data transfer
								// speed over the device and our polling rate, mainly.
								// So, let's guess the frequency that polls for data happen, then do a bunch of math to
								// allocate time for each reading.
								//
								// Right now we just guess that the times are spread evenly from the StartTime to the EndTime.
								TimeSpan totalTime = this.EndTime.Value - this.StartTime.Value;

								// Divides by the count, then steps count minus one intervals from
								// StartTime: with 10 s between the first and last reading and 5
								// readings, the interval is 2 s and EndTime becomes StartTime plus
								// 8 s, which ReadLogEntries then divides by 4 to get 2 s steps
								// again.
								TimeSpan perReadingInterval = new TimeSpan(totalTime.Ticks / this.LoggedMeasurementsCount);

								DateTime newEndTime = this.StartTime.Value;
								for (int i = 1; i < this.LoggedMeasurementsCount; i++)
								{
									newEndTime += new TimeSpan(perReadingInterval.Ticks);
								}
								this.EndTime = newEndTime;
							}
						}

						// Because the writer is cleared inside the lock, any later WriteToLog
						// dequeues readings without writing or counting them.
						this.logWriter.Flush();
						this.logWriter.Close();
						this.logWriter.Dispose();
						this.logWriter = null;
					}
				}
				this.Channel.MeasurementsAvailable -= Channel_MeasurementsAvailable;

				this.IsLogging = false;
			}
		}

    	/// <summary>
    	/// Resets statistics only when logging is off; the file and LogFilePath are left as they
    	/// are.
    	/// </summary>
    	public void ClearLog()
    	{
			if (!this.IsLogging)
			{
				this.LoggedMeasurementsCount = 0;
				this.StartTime = null;
				this.EndTime = null;

				this.LastMeasurement = null;
				this.LowestMeasurement = null;
				this.HighestMeasurement = null;
			}
    	}

    	/// <summary>
    	/// Because this is an iterator, nothing runs until enumeration starts; StartTime and
    	/// EndTime must both be set by then, or reading their Value throws
    	/// InvalidOperationException.
    	/// </summary>
    	public IEnumerable<TimeValuePair> ReadLogEntries()
        {
			// If we were trying to stream values, we don't have exact times. And the real resolution
			// that values were read at is going to be dependent upon various stuff - data transfer
			// speed over the device and our polling rate, mainly.
			// The time recorded with each measurement was just whatever the system clock was when the
			// measurement was converted (or read from the device) and is likely more dependent upon
			// background tasks running at the time that anything else. So, we shouldn't trust that timestamp
			// for single measurements.
			// However, our StartTime and EndTime are based on the Start of Reading and End of Reading basically,
			// and those still tell us the total reading time. So we'll just guess that readings are evenly
			// distributed between StartTime and EndTime and use that to assign more exact times to all of
			// our measurements. Not ideal, but good enough.
			bool shouldSmooth = false;
			// Smoothing applies only to sensor channels without a polling rate in their
			// configuration.
			SensorChannel sensorChannel = this.Channel as SensorChannel;
			if (sensorChannel != null)
			{
				shouldSmooth = !sensorChannel.Configuration.PollingRate.HasValue;
			}

			TimeSpan totalTime = this.EndTime.Value - this.StartTime.Value;

			// Count readings have count minus one gaps between them, so the first line gets
			// StartTime and the last gets EndTime; with one reading or none the interval is zero.
			TimeSpan perReadingInterval = this.LoggedMeasurementsCount > 1
				? new TimeSpan(totalTime.Ticks / (this.LoggedMeasurementsCount - 1))
				: TimeSpan.Zero;

			DateTime smoothedTime = this.StartTime.Value;

        	using (StreamReader reader = File.OpenText(this.logFilePath))
        	{
        		string line = reader.ReadLine();
				while (line != null)
				{
					// Splits at the first tab only, giving the timestamp written in the O format
					// and the value written in the invariant culture.
					string[] parts = line.Split(new char[] { '\t' }, 2);

					// The file's own timestamp is parsed only when not smoothing; the smoothed
					// time still advances after every line.
					DateTime time = shouldSmooth ? smoothedTime : DateTime.Parse(parts[0]);
					double value = double.Parse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture);

					yield return new TimeValuePair(time, value);

					line = reader.ReadLine();
					smoothedTime += perReadingInterval;
				}
			}
        }

		/// <summary>
		/// Stops logging first, so the file is flushed and closed before the handlers are detached.
		/// </summary>
		public void Dispose()
		{
			this.StopLogging();
			this.Channel.MeasurementsAvailable -= Channel_MeasurementsAvailable;
			this.Channel.PropertyChanged -= Channel_PropertyChanged;
		}

		/// <summary>
		/// Applies three steps in order. First, the reversed process scaling of the source channel,
		/// built as a conversion from its unit to the same unit, with factor and offset defaulting
		/// to 1 and 0. Second, a unit conversion from the default graph when this channel's unit
		/// differs from the incoming unit and a path exists. Third, this channel's own factor and
		/// offset when either is set.
		/// </summary>
		private Measurement ConvertChannelMeasurement(Measurement channelMeasurement)
		{
			Measurement measurement = channelMeasurement;

			UnitConversionGraph unitConversions = UnitConversionGraph.Default;

			UnitConversion conversion = null;
			EngineeringUnit outputUnit = this.Channel.Configuration.ChannelUnit;

			EngineeringUnit thisOutputUnit = this.Channel.Configuration.ChannelUnit;

			var uc = (new UnitConversion(outputUnit, thisOutputUnit, this.Channel.Configuration.ProcessFactor ?? 1, this.Channel.Configuration.ProcessOffset ?? 0)).Reverse();

			measurement = measurement.Convert(uc);

			if (Configuration.ChannelUnit != channelMeasurement.UnitOfMeasure && unitConversions.TryFindConversion(measurement.UnitOfMeasure, Configuration.ChannelUnit, out conversion))
			{
				measurement = measurement.Convert(conversion);
			}

			if (Configuration.ProcessFactor != null || Configuration.ProcessOffset != null)
			{
				measurement =
					measurement.Convert(new UnitConversion(Configuration.ChannelUnit, Configuration.ChannelUnit,
														   Configuration.ProcessFactor ?? 1,
														   Configuration.ProcessOffset ?? 0));
			}

			return measurement;
		}

		/// <summary>
		/// Keeps the title and unit in step with the source channel, but never while logging, so
		/// they stay fixed for the length of a log.
		/// </summary>
		private void Channel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!IsLogging)
			{
				this.Configuration.Title = this.channel.Configuration.Title;
				this.Configuration.ChannelUnit = this.channel.Configuration.ChannelUnit;
			}
		}

		private void Channel_MeasurementsAvailable(object sender, MeasurementsAvailableEventArgs e)
		{
			if (logWriter != null && isLogging)
			{
				// The readings are copied into a list here, so the event's sequence is enumerated
				// only once.
				LogMeasurements(e.Measurements.ToList());
			}
		}

		private void LogMeasurements(IEnumerable<Measurement> measurements)
		{
			var toLog = measurements.Select(m => ConvertChannelMeasurement(m)).ToList();
			toLog.ForEach(m => this.measurementsToLog.Enqueue(m));

			// StartTime comes from the first converted reading of the first batch.
			if (!this.startTime.HasValue)
			{
				var first = toLog.FirstOrDefault();
				if (first != null)
				{
					this.StartTime = first.TimeTaken;
				}
			}

			// Each batch starts its own task; tasks run one at a time under logLock, and one may
			// find the queue already drained by an earlier task and write nothing.
			Task.Factory.StartNew(() => WriteToLog());
		}

		private void WriteToLog()
		{
			lock (this.logLock)
			{
				//Get All of the Measurements to write

				Measurement measurement;
				// The extremes and the count are gathered per batch and merged into the running
				// values once the queue is empty.
				Measurement newLowest = null;
				Measurement newHighest = null;
				Measurement lastMeasurement = null;
				int measurementCount = 0;

				while (this.measurementsToLog.TryDequeue(out measurement))
				{
					try
					{
						if (this.logWriter != null)
						{
							if (measurement != null)
							{
								// One line per reading: the round-trip timestamp, a tab, then the
								// value in the invariant culture, matching what ReadLogEntries
								// parses.
								this.logWriter.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:O}\t{1}", measurement.TimeTaken, measurement.Value));

								if (newLowest == null || ((newLowest.Value > measurement.Value)))
								{
									newLowest = measurement;
								}
								if (newHighest == null || ((newHighest.Value < measurement.Value)))
								{
									newHighest = measurement;
								}
								lastMeasurement = measurement;

								measurementCount++;
							}
						}
					}
					catch (Exception ex)
					{
						// A failure on one reading is traced and the loop goes on with the next;
						// that reading is not counted.
						Trace.WriteLine("Error writing to log: " + ex.ToString());
					}
				}

				// Replaces the running lowest when none exists yet or this batch went below it;
				// with an empty batch and no earlier value it stays null.
				if ((this.LowestMeasurement == null) || (newLowest != null && newLowest.Value < this.LowestMeasurement.Value))
				{
					this.LowestMeasurement = newLowest;
				}

				if ((this.HighestMeasurement == null) || (newHighest != null && newHighest.Value > this.HighestMeasurement.Value))
				{
					this.HighestMeasurement = newHighest;
				}

				this.LoggedMeasurementsCount += measurementCount;

				if (lastMeasurement != null)
				{
					this.LastMeasurement = lastMeasurement;
					// EndTime becomes the timestamp of the last reading written.
					this.EndTime = this.LastMeasurement.TimeTaken;
				}

				if (this.logWriter != null)
				{
					// Flushing after every batch keeps the file on disk current while logging
					// continues.
					this.logWriter.Flush();
				}
			}
		}
	}
}
