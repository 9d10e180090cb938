using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using OfficeOpenXml;
using Peldenor.Cake;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Measures;
using Peldenor.Cake.Sensors.Usb;
using Peldenor.Devices.IO.Ftd2xx;
using Xunit;

namespace Peldenor.Tests {
	public class ChannelsTests {
		static string[] Pressure(params string[] readings) {
			return new[] { @"MFILTER\r\n => M = 1\r\n>", @"IFILTER\r\n => I = 1\r\n>", @"UNITS\r\n => U = PSIG\r\n>" }
				.Concat(readings.Select(r => @"P\r\n => " + r + @" PSIG\r\n>")).ToArray();
		}

		static PX409UsbDeviceWrapper Sensor(StandInDevice device, string serial = "PX1") {
			// Each call replaces the registered list, so with two sensors each one is detected and
			// initialized before the next is registered.
			Ftd2xxStandIn.SetDevices(serial + "|USB Pressure|5||" + device.Link);
			// the sensor managers hand on initialized sensors
			var sensor = new PX409UsbDeviceWrapper(Ftd2xxDetection.DetectFtd2xxDevices().Single());
			sensor.Initialize();
			return sensor;
		}

		// Listens as the program does, polled fast, and collects what the channels hand on.
		static List<SensorChannel> Listen(ChannelManager manager, List<Measurement> readings, params PX409UsbDeviceWrapper[] sensors) {
			// CheckForNewSensors adds a channel for each sensor it does not yet have. Handlers are
			// attached only afterwards, so the tests wait for reading counts rather than specific
			// first values.
			manager.CheckForNewSensors(sensors);
			foreach (var channel in manager.Channels) {
				channel.MeasurementsAvailable += (s, e) => { lock (readings) readings.AddRange(e.Measurements); };
				channel.PollingRate = TimeSpan.FromMilliseconds(100);
			}
			return manager.Channels.ToList();
		}

		static void WaitFor(List<Measurement> readings, int count) {
			// The wait gives up after ten seconds and fails the test instead of hanging.
			Assert.True(SpinWait.SpinUntil(() => { lock (readings) return readings.Count >= count; }, 10000));
		}

		[Fact]
		public void ANewSensorBecomesAListeningChannelWhoseReadingsLowHighAndTareFollowIt() {
			using (var device = new StandInDevice(null, Pressure("100.00", "120.00", "90.00")))
			using (var sensor = Sensor(device)) {
				var manager = new ChannelManager();
				var readings = new List<Measurement>();
				var channel = Listen(manager, readings, sensor).Single();
				// Checking the same sensor again adds no second channel.
				manager.CheckForNewSensors(new[] { sensor });
				Assert.Single(manager.Channels);
				// Any three readings in a row cover 100, 120 and 90, so four readings are enough
				// for the lowest to be 90 and the highest 120.
				WaitFor(readings, 4);
				channel.StopListening();
				Assert.Equal(EngineeringUnit.Psi, channel.Configuration.ChannelUnit);
				Assert.Equal(90.0, channel.LowestMeasurement.Value);
				Assert.Equal(120.0, channel.HighestMeasurement.Value);
				Assert.Equal(readings.Last().Value, channel.LastMeasurement.Value);
				// ToggleTare takes the last reading itself, the same object, as the tare.
				channel.ToggleTare();
				Assert.Same(channel.LastMeasurement, channel.TareMeasurement);
				// The title joins the family name and the serial.
				Assert.Equal("PX409-USB;PX1", channel.Configuration.Title);
			}
		}

		[Fact]
		public void AChannelHandsOnItsReadingsOneAtATimeInTheOrderTheyWereRead() {
			var order = new[] { 120.0, 119.5, 119.0, 118.5, 118.0 };
			using (var device = new StandInDevice(null, Pressure("120.00", "119.50", "119.00", "118.50", "118.00")))
			using (var sensor = Sensor(device)) {
				var manager = new ChannelManager();
				manager.CheckForNewSensors(new[] { sensor });
				var channel = manager.Channels.Single();
				var readings = new List<Measurement>();
				int handing = 0, mostAtOnce = 0;
				// each hand-on takes longer than the rate, and the new rate restarts the poller while its first tick is due
				channel.MeasurementsAvailable += (s, e) => {
					lock (readings) mostAtOnce = Math.Max(mostAtOnce, Interlocked.Increment(ref handing));
					Thread.Sleep(50);
					lock (readings) readings.AddRange(e.Measurements);
					Interlocked.Decrement(ref handing);
				};
				channel.PollingRate = TimeSpan.FromMilliseconds(10);
				// the channel took the first 120 for its unit: the next 120 ends a round
				Assert.True(SpinWait.SpinUntil(() => { lock (readings) return readings.Any(m => m.Value == 120); }, 10000));
				channel.StopListening();
				// A slow handler delays later readings instead of running beside them.
				Assert.Equal(1, mostAtOnce);
				// Each reading must follow the one before it in the device's cycle, with the index
				// wrapping by modulo. For example, after 118.0 (index 4), (4 + 1) % 5 = 0 expects
				// 120.0, so no reading is skipped or reordered.
				for (int i = 1; i < readings.Count; i++)
					Assert.Equal(order[(Array.IndexOf(order, readings[i - 1].Value) + 1) % order.Length], readings[i].Value);
				Assert.Equal(readings.Last().Value, channel.LastMeasurement.Value);
				// The first 120 went to the unit, but the closing 120 counts as a reading, so all
				// five values appear and the range is 118 to 120.
				Assert.Equal(118.0, channel.LowestMeasurement.Value);
				Assert.Equal(120.0, channel.HighestMeasurement.Value);
			}
		}

		[Fact]
		public void ProcessScalingAndAlarmsFollowAUnitChangeAndTheConfigurationComesBackOnTheSameSensor() {
			// A fresh data folder keeps configurations saved by earlier runs out of the
			// LoadConfigurations below.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "channels-" + Guid.NewGuid())).FullName);
			using (var device = new StandInDevice(null, Pressure("100.00")))
			using (var sensor = Sensor(device)) {
				var manager = new ChannelManager();
				var readings = new List<Measurement>();
				var channel = Listen(manager, readings, sensor).Single();
				WaitFor(readings, 1);
				channel.Configuration.ProcessFactor = 2;
				channel.Configuration.ProcessOffset = 3;
				var alarm = new ChannelAlarm { Title = "High", TriggerValue = 150, AlarmUnit = EngineeringUnit.Psi, IsEnabled = true };
				channel.Configuration.Alarms.Add(alarm);
				// The unit changes after the alarm is added, and the alarm's trigger value is
				// converted along with the readings.
				channel.Configuration.ChannelUnit = EngineeringUnit.Bar;
				// Readings from before the unit change are cleared, so readings[0] is in bar.
				lock (readings) readings.Clear();
				WaitFor(readings, 1);
				channel.StopListening();
				// 100 psi scaled to 203 psi* is 13.996 bar*; the alarm at 150 psi* is 10.342 bar*
				Assert.Equal(13.996, readings[0].Value, 3);
				Assert.Equal(10.342, alarm.TriggerValue, 3);
				// The scaled reading of 13.996 bar* is above the converted trigger of 10.342 bar*,
				// so the alarm is triggered.
				Assert.True(alarm.IsTriggered);
				// The asterisk marks a unit whose values carry process scaling.
				Assert.Equal("bar*", channel.ChannelUnitAbbreviation);
				// the sensor is gone: its channel goes, its configuration is still saved
				manager.CheckForNewSensors(new PX409UsbDeviceWrapper[0]);
				Assert.Empty(manager.Channels);
				// The configuration of the removed channel is still among those saved.
				manager.SaveConfigurations();
			}
			var loaded = new ChannelManager();
			// Configurations are loaded before any sensor appears, and are applied when a sensor
			// with the same serial, PX1, comes back.
			loaded.LoadConfigurations();
			using (var device = new StandInDevice(null, Pressure("100.00")))
			using (var sensor = Sensor(device)) {
				loaded.CheckForNewSensors(new[] { sensor });
				var configuration = loaded.Channels.Single().Configuration;
				loaded.Channels.Single().StopListening();
				Assert.Equal(EngineeringUnit.Bar, configuration.ChannelUnit);
				Assert.Equal(2, configuration.ProcessFactor);
				// The 100 ms rate that Listen set on the channel was saved with the rest of the
				// configuration.
				Assert.Equal(TimeSpan.FromMilliseconds(100), configuration.PollingRate);
				Assert.Equal("High", configuration.Alarms.Single().Title);
				// The trigger comes back already in bar, not in its original psi value.
				Assert.Equal(10.342, configuration.Alarms.Single().TriggerValue, 3);
			}
		}

		[Fact]
		public void AnAlarmTriggersAndClearsWithItsDeadband() {
			using (var device = new StandInDevice(null, Pressure("101.00", "97.00", "94.00")))
			using (var sensor = Sensor(device)) {
				var manager = new ChannelManager();
				var readings = new List<Measurement>();
				manager.CheckForNewSensors(new[] { sensor });
				var channel = manager.Channels.Single();
				// With a trigger of 100 and a deadband of 5, the alarm sets at 101, stays set at
				// 97 because that is above 100 − 5 = 95, and clears at 94. Latching keeps
				// IsLatched true after it clears.
				var alarm = new ChannelAlarm { TriggerValue = 100, DeadbandValue = 5, AlarmUnit = EngineeringUnit.Psi, IsEnabled = true, IsLatchingAlarm = true };
				channel.Configuration.Alarms.Add(alarm);
				var states = new List<bool>();
				// The state is recorded as each reading is handed on, so the test checks that the
				// alarm is already updated for that reading.
				channel.MeasurementsAvailable += (s, e) => { lock (readings) { readings.AddRange(e.Measurements); states.Add(alarm.IsTriggered); } };
				channel.PollingRate = TimeSpan.FromMilliseconds(100);
				// The channel took one reading for its unit, and the cycle is 97, 94, 101. The
				// first 101 in the list is then third, and six readings hold the two after it.
				WaitFor(readings, 6);
				channel.StopListening();
				var firstHigh = readings.FindIndex(m => m.Value == 101);
				Assert.Equal(new[] { true, true, false }, states.Skip(firstHigh).Take(3));
				Assert.True(alarm.IsLatched);
			}
		}

		[Fact]
		public void LoggingTwoChannelsWritesLogsThatExportToCsvAndExcel() {
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "logs-" + Guid.NewGuid())).FullName;
			using (var first = new StandInDevice(null, Pressure("10.00", "12.00")))
			using (var second = new StandInDevice(null, Pressure("20.00")))
			using (var firstSensor = Sensor(first, "PX1"))
			using (var secondSensor = Sensor(second, "PX2")) {
				var manager = new ChannelManager();
				var readings = new List<Measurement>();
				var channels = Listen(manager, readings, firstSensor, secondSensor);
				// Only the first channel gets an offset, which makes its readings 11 and 13 and
				// its unit psi*.
				channels[0].Configuration.ProcessOffset = 1;
				// log from the first reading that carries the offset on
				Assert.True(SpinWait.SpinUntil(() => { lock (readings) return readings.Any(m => m.Value == 11 || m.Value == 13); }, 10000));
				// Each LogChannel writes its channel's readings to a file in the folder between
				// StartLogging and StopLogging.
				var logs = channels.Select(c => new LogChannel(c)).ToList();
				var changed = new List<string>();
				logs[0].PropertyChanged += (s, e) => { lock (changed) changed.Add(e.PropertyName); };
				logs.ForEach(l => l.StartLogging(folder));
				// The second device repeats its only value, so both logs reach three readings.
				Assert.True(SpinWait.SpinUntil(() => logs.All(l => l.LoggedMeasurementsCount >= 3), 10000));
				logs.ForEach(l => l.StopLogging());
				channels.ForEach(c => c.StopListening());
				// When logging stops, each log has a file and both a start time and an end time.
				Assert.True(logs.All(l => File.Exists(l.LogFilePath) && l.StartTime.HasValue && l.EndTime.HasValue));
				Assert.Contains("StartTime", changed);
				Assert.Contains("EndTime", changed);

				var csv = new DelimitedLogExport(Path.Combine(folder, "export.csv"), ",");
				logs.ForEach(csv.Channels.Add);
				csv.Export();
				var lines = File.ReadAllLines(csv.FilePath);
				// Each channel takes two columns. The header rows put a label in the first column
				// and the value in the second, and the unscaled second channel shows plain psi and
				// "none" for its offset.
				Assert.Equal("PX409-USB;PX1,,PX409-USB;PX2,", lines[0]);
				Assert.Equal("Units:,psi*,Units:,psi", lines[1]);
				Assert.Equal("Custom Offset:,1,Custom Offset:,none", lines[3]);
				// Start times are written as yyyy-MM-dd HH:mm:ss.fff.
				Assert.StartsWith("Start:," + logs[0].StartTime.Value.ToString("yyyy-MM-dd HH:mm:ss.fff"), lines[4]);
				Assert.Equal("Low:,11,Low:,20", lines[7]);
				Assert.Equal("High:,13,High:,20", lines[8]);
				Assert.Equal("Time,Value,Time,Value", lines[10]);
				// The first data row ends with the second channel's value, 20.
				Assert.EndsWith(",20", lines[11]);

				var excel = new ExcelLogExporter(Path.Combine(folder, "export.xlsx"));
				logs.ForEach(excel.Channels.Add);
				excel.Export();
				using (var package = new ExcelPackage(new FileInfo(excel.FilePath))) {
					var sheet = package.Workbook.Worksheets.First();
					// The Excel sheet uses the same layout as the CSV, with rows and columns
					// counted from 1.
					Assert.Equal("PX409-USB;PX1", sheet.Cells[1, 1].Value);
					Assert.Equal("psi*", sheet.Cells[2, 2].Value);
					// Cell values come back as doubles, so 13 is compared as 13.0.
					Assert.Contains(sheet.Cells.Select(c => c.Value), v => Equals(v, 13.0));
				}
			}
		}

		[Fact]
		public void AChartChannelRaisesReadingsAgainInItsOwnUnit() {
			using (var device = new StandInDevice(null, Pressure("100.00")))
			using (var sensor = Sensor(device)) {
				var manager = new ChannelManager();
				var readings = new List<Measurement>();
				var channel = Listen(manager, readings, sensor).Single();
				WaitFor(readings, 1);
				// The chart channel has its own configuration, and changing its unit converts even
				// the last reading it already holds.
				var chart = new ChartChannel(channel);
				chart.Configuration.ChannelUnit = EngineeringUnit.Bar;
				Assert.Equal(EngineeringUnit.Bar, chart.LastMeasurement.UnitOfMeasure);
				var charted = new List<Measurement>();
				chart.MeasurementsAvailable += (s, e) => { lock (charted) charted.AddRange(e.Measurements); };
				// The chart channel raises readings only between StartCharting and StopCharting.
				chart.StartCharting();
				WaitFor(charted, 1);
				chart.StopCharting();
				channel.StopListening();
				Assert.Equal(EngineeringUnit.Bar, charted[0].UnitOfMeasure);
				// 100 psi is 6.895 bar to three decimal places.
				Assert.Equal(6.895, charted[0].Value, 3);
			}
		}
	}
}
