using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Peldenor.Cake.Measures;
using Peldenor.Cake.Sensors;
using Peldenor.Cake.Sensors.Usb;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.Platinum;
using Xunit;

namespace Peldenor.Tests {
	public class CakeSensorsTests {
		/// <summary>
		/// These exchanges are shared by the two PX409 tests. The configuration test's expected
		/// requests show that only the filter exchanges are sent there.
		/// </summary>
		static readonly string[] px409UsbExchanges = {
			@"MFILTER\r\n => M = 4\r\n>", @"IFILTER\r\n => I = 2\r\n>", @"IFILTER 8\r\n => I = 8\r\n>",
			@"P\r\n => 12.34 PSIG\r\n>", @"UNITS\r\n => U = PSIG\r\n>" };

		[Fact]
		public void UsbDetectionBuildsTheWrapperOfEachFamily() {
			// These registrations have no links because detection only reads the descriptions. The
			// third description belongs to no family and yields no wrapper, and each identifier
			// joins the family name and the serial with a semicolon.
			Ftd2xxStandIn.SetDevices("IR1|IR-USB|5||", "PX1|USB Pressure|5||", "OT1|USB-Serial|5||");
			// Detection looks through every loaded assembly; the WPF programs that other tests load don't
			// load under Mono, so it runs in a domain of its own that has not loaded them.
			var domain = AppDomain.CreateDomain("detection", null, AppDomain.CurrentDomain.SetupInformation);
			try {
				// The lambda runs inside the other domain, so its result comes back through
				// SetData and GetData as a string array, which can cross between domains.
				domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("sensors",
					UsbSensorDetection.DetectSensors().Select(s => s.GetType().Name + " " + s.Identifier).ToArray()));
				Assert.Equal(new[] { "IRUsbDeviceWrapper IR-USB;IR1", "PX409UsbDeviceWrapper PX409-USB;PX1" }, (string[])domain.GetData("sensors"));
			} finally {
				// Unloading in finally frees the domain even when the assertion fails.
				AppDomain.Unload(domain);
			}
		}

		/// <summary>
		/// Single throws unless exactly one FTDI device is registered, so each test registers just
		/// its own device first.
		/// </summary>
		static T Wrapper<T>(Func<FTDeviceInfoNode, T> create) {
			return create(Ftd2xxDetection.DetectFtd2xxDevices().Single());
		}

		[Fact]
		public void APressureWrapperReadsInTheApplicationUnitAndKeepsItsReference() {
			using (var device = new StandInDevice(null, px409UsbExchanges)) {
				Ftd2xxStandIn.SetDevices("PX1|USB Pressure|5||" + device.Link);
				using (var sensor = Wrapper(n => new PX409UsbDeviceWrapper(n))) {
					sensor.Initialize();
					var measurement = sensor.GetMeasurement();
					// The device replies 12.34 PSIG, which the wrapper reports in Psi with a gauge
					// reference.
					Assert.Equal(12.34, measurement.Value);
					Assert.Equal(EngineeringUnit.Psi, measurement.UnitOfMeasure);
					Assert.Equal(PressureReferenceType.Gauge, sensor.PressureReference);
				}
			}
		}

		[Fact]
		public void AnEditedConfigurationWritesOnlyTheChangedSetting() {
			using (var device = new StandInDevice(null, px409UsbExchanges)) {
				Ftd2xxStandIn.SetDevices("PX1|USB Pressure|5||" + device.Link);
				using (var sensor = Wrapper(n => new PX409UsbDeviceWrapper(n))) {
					sensor.Initialize();
					var original = PX409UsbDeviceConfiguration.ReadFromSensor(sensor);
					// The copy is edited and the untouched original is passed along, so
					// ApplyChangesToSensor can compare the two and write only what differs.
					var edited = original.Copy();
					edited.IirFilter = 8;
					edited.ApplyChangesToSensor(original, sensor);
				}
				// Requests are recorded with CR LF written as \x0D\x0A. Only the changed filter is
				// written, after the two filter reads, and MFILTER is never written.
				Assert.Equal(new[] { @"MFILTER\x0D\x0A", @"IFILTER\x0D\x0A", @"IFILTER 8\x0D\x0A" }, device.Requests);
			}
		}

		[Fact]
		public void AStreamingWrapperRaisesMeasurementsAvailable() {
			// This script is for a USBH load cell: an unsupported * command, settings reads, ENQ
			// identity, a serial number, a text reading, then a binary single reading (B) and a
			// continuous one (PC).
			using (var device = new StandInDevice(null, @"*\r\n => @command unsupported\r\n>", @"MFILTER\r\n => M = 2\r\n>",
				@"IFILTER\r\n => I = 2\r\n>", @"AVG\r\n => AVG = 2\r\n>", @"RATE\r\n => RATE = 7\r\n>", @"SHUNT\r\n => SHUNT = 0\r\n>",
				@"ENQ\r\n => USBLC1\r\n1.2\r\n0 to 100 lb\r\n>", @"SNR\r\n => SERIAL NUMBER = 123456\r\n>", @"P\r\n => 12.50 lb\r\n>",
				@"B\r\n => \xAA\x3B\x00\x00\x48\x41", @"PC\r\n => \xAA\x3B\x00\x00\x50\x41\xAA\x3B\x00\x00\x58\x41")) {
				Ftd2xxStandIn.SetDevices("LC1|USBLC1|5||" + device.Link);
				using (var sensor = Wrapper(n => new LC411UsbhDeviceWrapper(n))) {
					sensor.Initialize();
					Assert.Equal(12.5, sensor.GetMeasurement().Value);
					var readings = new List<Measurement>();
					// Handlers run on the streaming thread, so the list is locked both here and in
					// the wait below.
					sensor.MeasurementsAvailable += (s, e) => { lock (readings) readings.AddRange(e.Measurements); };
					sensor.StartStreaming();
					Assert.True(sensor.IsStreaming);
					// SpinUntil returns false after five seconds, which fails the assertion
					// instead of hanging the test.
					Assert.True(SpinWait.SpinUntil(() => { lock (readings) return readings.Count >= 2; }, 5000));
					sensor.StopStreaming();
					// The PC reply carries two packets, so exactly two streamed readings arrive,
					// in the order they were sent.
					Assert.Equal(new[] { 13.0, 13.5 }, readings.Select(m => m.Value));
					Assert.All(readings, m => Assert.Equal(EngineeringUnit.Pound, m.UnitOfMeasure));
				}
			}
		}

		[Fact]
		public void APollingSensorRaisesTimedReadingsAndSurvivesAFailedRead() {
			// the second reading gets an answer the device can't parse: the failed read is traced and polling goes on;
			// the third gets none: the read times out, the sensor is opened again and polling goes on
			using (var device = new StandInDevice(null, @"MFILTER\r\n => M = 1\r\n>", @"IFILTER\r\n => I = 1\r\n>",
				@"PA\r\n => 250.1, 72.3\r\n>", @"PA\r\n => ERR\r\n>", @"PA\r\n => 251.5, 72.3\r\n>", @"PA\r\n =>", @"PA\r\n => 252.5, 72.3\r\n>",
				@"PA\r\n => 252.5, 72.3\r\n>", @"PA\r\n => 252.5, 72.3\r\n>", @"PA\r\n => 252.5, 72.3\r\n>", @"PA\r\n => 252.5, 72.3\r\n>", @"PA\r\n => 252.5, 72.3\r\n>")) {
				Ftd2xxStandIn.SetDevices("TJ1|Peldenor Eng TJ-USB|5||" + device.Link);
				var wrapper = Wrapper(n => new TJUsbDeviceWrapper(n));
				// A 100 ms interval keeps the test short. The repeated 252.5 replies cover any
				// polls made before the wait ends.
				using (var sensor = new PollingSensor(wrapper) { PollingInterval = TimeSpan.FromMilliseconds(100) }) {
					sensor.Initialize();
					var readings = new List<Measurement>();
					sensor.MeasurementsAvailable += (s, e) => { lock (readings) readings.AddRange(e.Measurements); };
					sensor.StartStreaming();
					// 252.5 is the first reading after the timed-out read, so seeing it shows
					// polling went on after both failures.
					Assert.True(SpinWait.SpinUntil(() => { lock (readings) return readings.Any(m => m.Value == 252.5); }, 15000));
					sensor.StopStreaming();
					// Neither the ERR reply nor the missing reply adds a reading, so the first
					// three values are the three good replies.
					Assert.Equal(new[] { 250.1, 251.5, 252.5 }, readings.Take(3).Select(m => m.Value));
					// Each reading is stamped with the time of its own poll.
					Assert.True(readings[1].TimeTaken > readings[0].TimeTaken);
					// The two MFILTER requests show that the settings were read twice: once at
					// Initialize and once when the sensor was opened again after the timeout.
					Assert.Equal(2, device.Requests.Count(r => r.EndsWith("MFILTER\\x0D\\x0A")));
				}
			}
		}

		[Fact]
		public void APlatinumFoundInModbusIsSwitchedToThePeldenorProtocolAndRead() {
			using (var device = new StandInDevice(null,
				@"*GF20\r =>",
				// unit 254 answers the RTU scan with its device id, then takes the USB protocol switch (register 0x600 = 0)
				@"\xFE\x03\x02\x00\x00\x02\xD1\xBC => \xFE\x03\x04\x00\x00\x0E\x1D\x31\x55",
				@"\xFE\x10\x06\x00\x00\x01\x02\x00\x00\x85\xA4 => \xFE\x10\x06\x00\x00\x01\x15\x4E",
				@"*R310\r => R31000010\r", @"*R320\r => R32000000\r", @"*W320 00010\r => W320\r", @"*R320\r => R32000010\r",
				@"*R140\r => R1401\r", @"*GF20\r => GF2003000510\r", @"*G110\r => G110+0012.50\r"))
			using (var sensor = new PlatinumSerialDeviceWrapper(device.Link, 0x0E1D)) {
				// The first *GF20 gets no answer, and the Modbus exchanges follow it in the script
				// before the Peldenor commands.
				sensor.Initialize();
				Assert.True(sensor.IsInitialized);
				// This checks that the Modbus write that makes the switch was actually sent.
				Assert.Contains(device.Requests, r => r.EndsWith(@"\xFE\x10\x06\x00\x00\x01\x02\x00\x00\x85\xA4"));
				Assert.Equal(TareMode.Enabled, sensor.TareMode);
				Assert.Equal("3.0.5.16", sensor.FirmwareVersion);
				Assert.Equal(12.5, sensor.GetMeasurement().Value);
			}
		}
	}
}
