using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Peldenor.Products;
using Peldenor.Products.RS485;
using Peldenor.Products.Usb;
using Xunit;

namespace Peldenor.Tests {
	public class ProductsTests {
		[Fact]
		public void DetectDevicesFindsTheProductsPortAndAnAsciiProductReads() {
			using (var device = new StandInDevice("COM7",
				@"ENQ\r\n => PX409-USB\r\nV1.2\r\n0 to 100 PSI\r\n>",
				@"IFILTER\r\n => IFILTER = 4\r\n>",
				@"MFILTER\r\n => MFILTER = 2\r\n>",
				@"P\r\n => 12.5 PSI\r\n>")) {
				// Skipped: a device that does not open, one without a COM port (the driver gives -1), another product.
				Ftd2xxStandIn.SetDevices("FT2|USB Pressure|5|8|/nonexistent/tty", "FT3|USB Pressure|5||",
					"FT4|RH-USB|5|9|", "FT1|USB Pressure|5|7|" + device.Link);
				using (var sensor = PX409Usb.DetectDevices().Single()) {
					Assert.Equal("COM7", sensor.Port.PortName);
					Assert.Equal("FT1", sensor.SerialNumber);
					sensor.Initialize();
					Assert.Equal("PX409-USB", sensor.FirmwareName);
					// Units come from the range line of the ENQ reply, "0 to 100 PSI".
					Assert.Equal("PSI", sensor.Units);
					Assert.Equal(4, sensor.IirFilter);
					Assert.Equal(2, sensor.MovingAverageFilter);
					// The device's dot decimal reads the same under a comma-decimal culture.
					var culture = Thread.CurrentThread.CurrentCulture;
					Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
					try {
						Assert.Equal(12.5, sensor.ReadPressure());
					} finally {
						// Restoring the culture in finally keeps the German decimal comma out of
						// later tests on the same thread.
						Thread.CurrentThread.CurrentCulture = culture;
					}
				}
			}
		}

		[Fact]
		public void AUsbhProductReadsAnEscapedBPacketAndRefusesAnotherReply() {
			using (new StandInDevice("COM8",
				@"ENQ\r\n => LC411-USBH\r\nV2.0\r\n0 to 100 LBS\r\n>",
				@"SNR\r\n => Serial Number = 4711\r\n>",
				@"IFILTER\r\n => IFILTER = 4\r\n>",
				@"MFILTER\r\n => MFILTER = 2\r\n>",
				@"AVG\r\n => AVG = 4\r\n>",
				@"RATE\r\n => RATE = 2\r\n>",
				@"B\r\n => \xAA\x3B\x00\x00\xAA\xAA\x42",
				@"B\r\n => ERR\r\n>"))
			using (var sensor = new LC411Usbh()) {
				Assert.Throws<InvalidOperationException>(() => sensor.ReadLoadFullPrecision());
				sensor.Initialize("COM8");
				Assert.Equal("4711", sensor.SerialNumber);
				Assert.Equal("LBS", sensor.Units);
				// BoxcarFilter comes from the AVG reply and SampleRate from the RATE reply.
				Assert.Equal(4, sensor.BoxcarFilter);
				Assert.Equal(LC411Usbh.Rate.Sps20, sensor.SampleRate);
				Assert.Equal(85f, sensor.ReadLoadFullPrecision());
				// The second B request gets the ERR text instead of a binary packet, and
				// ReadLoadFullPrecision rejects it with ProtocolException.
				Assert.Throws<ProtocolException>(() => sensor.ReadLoadFullPrecision());
			}
		}

		// A leading # would make the line a comment of the exchange file, hence \x23. PS answers a prompt,
		// so StopStreaming's ReadExisting finds it (Mono's waits out the read timeout on an idle line).
		static readonly string[] Rs485Standalone = {
			@"\x23PS\r => >",
			@"\x23SNR\r => #SNR = 4711\r\n>",
			@"\x23UADR\r => #UADR = 001\r\n>",
			@"\x23P\r => #12.5 PSI\r\n>",
			@"\x23ENQ\r => #PX409-485\r\nV1.0\r\n0 to 100 PSI\r\n>",
			@"\x23B\r => #\x00\x00\xC8\x42\r\n>",
			@"\x23UADR 005\r => #UADR = 005\r\n>",
			@"\x23PC\r => \xAA\x3B\x00\x00\x80\x3F\xAA\x3B\x00\x00\xAA\xAA\x42\xAA\x3B\x00\x00\x00\x40"
		};

		[Fact]
		public void AnRs485BusDetectsAStandaloneDeviceReadsItAndChangesItsAddress() {
			using (new StandInDevice("COM9", Rs485Standalone))
			using (var bus = new PX409RS485Bus()) {
				bus.Initialize("COM9");
				bus.DetectDevicesOnBus();
				// No multidrop device is found; the device that answers the unaddressed commands
				// is reported as the standalone one.
				Assert.Empty(bus.MultidropDevicesOnBus);
				IPX409RS485 sensor = bus.StandaloneDeviceOnBus;
				Assert.True(sensor.IsStandaloneMode);
				Assert.Equal("4711", sensor.SerialNumber);
				Assert.Equal(1, sensor.UnitAddress);
				Assert.Equal("PSI", sensor.Units);
				Assert.Equal("V1.0", sensor.FirmwareRevision);
				// The range bounds come from the "0 to 100 PSI" line of the ENQ reply.
				Assert.Equal(new[] { 0.0, 100.0 }, new[] { sensor.RangeLow, sensor.RangeHigh });
				Assert.Equal(100.0, sensor.ReadPressure());

				sensor.ChangeUnitAddress(5);
				Assert.Equal(5, sensor.UnitAddress);
				// After the change UnitAddress is 5, and asking for 5 again throws; 128 is out of
				// range.
				Assert.Throws<InvalidOperationException>(() => sensor.ChangeUnitAddress(5));
				Assert.Throws<ArgumentOutOfRangeException>(() => sensor.ChangeUnitAddress(128));
			}
		}

		[Fact]
		public void AStandaloneRs485DeviceStreamsReadings() {
			using (new StandInDevice("COM10", Rs485Standalone))
			using (var bus = new PX409RS485Bus())
			using (var received = new ManualResetEvent(false)) {
				bus.Initialize("COM10");
				bus.DetectDevicesOnBus();
				var sensor = bus.StandaloneDeviceOnBus;
				var readings = new List<double>();
				sensor.ReadingsReceived += (s, e) => {
					readings.AddRange(e.Readings);
					// One event can carry several readings, so the handler counts the gathered
					// total rather than the events.
					if (readings.Count >= 3) {
						received.Set();
					}
				};
				sensor.StartStreaming();
				Assert.True(received.WaitOne(5000));
				Assert.Throws<InvalidOperationException>(() => sensor.ReadPressure());
				sensor.StopStreaming();
				Assert.False(sensor.IsStreaming);
				Assert.Equal(new[] { 1.0, 85.0, 2.0 }, readings);
			}
		}
	}
}
