/*
 * Tests the device-level product drivers that sit below the sensor wrappers. The cases cover USB
 * devices initialized by resource name that read their identity and values, a filter write read
 * back, a USBH load cell's binary and streamed readings, an RS-485 bus with unaddressed and
 * addressed devices, an inline sensor's unit text, and a wireless receiver's packet parsing. They
 * also cover a DPG409 display's settings, a binary packet split over several reads, and a
 * non-public byte-search helper reached by reflection. StandInDevice supplies scripted replies and
 * records requests, and Ftd2xxStandIn lists USB devices by description for Resource to look up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.Dpg409;
using Peldenor.Devices.Products.InlineUsbh;
using Peldenor.Devices.Products.IRUsb;
using Peldenor.Devices.Products.LC411Usbh;
using Peldenor.Devices.Products.PX409RS485;
using Peldenor.Devices.Products.PX409Usb;
using Peldenor.Devices.Products.PX409Usbh;
using Peldenor.Devices.Products.RHUsb;
using Peldenor.Devices.Products.TJUsb;
using Peldenor.Devices.Products.UtcUsb;
using Peldenor.Devices.Products.UwtcRec1;
using Peldenor.Measurements;
using Xunit;

namespace Peldenor.Tests {
	public class DevicesProductsTests {
		/// <summary>
		/// Resource finds the resource name of the registered device with this description, and
		/// Single throws if none or several match.
		/// </summary>
		static string Resource(string description) {
			return Ftd2xxDetection.DetectFtd2xxDevices().Single(n => n.Description == description).ResourceName;
		}

		// Each family reads through the D2XX stand-in as the sensor wrappers open it; the identity
		// comes from the device, not from the simulated values (Simulate=false with Cache on).
		[Fact]
		public void UsbSensorsReadTheirMeasurementsAndIdentityFromTheDevice() {
			// Each family answers ENQ with its identity lines and answers its reading command with
			// a process value and an ambient value separated by a comma.
			using (var ir = new StandInDevice(null, @"ENQ\r\n => IRUSB3\r\n170101\r\n>", @"PA\r\n => 100.5,72.3\r\n>"))
			using (var rh = new StandInDevice(null, @"ENQ\r\n => RHUSB2\r\n170101\r\n>", @"PA\r\n => 45.2,72.3\r\n>"))
			using (var tj = new StandInDevice(null, @"ENQ\r\n => USBTCK3\r\n654321\r\n170101\r\n>", @"PA\r\n => 250.1, 72.3\r\n>"))
			using (var utc = new StandInDevice(null, @"ENQ\r\n => UTCUSB3\r\n170101\r\n>", @"PA\r\n => 300.2,72.3\r\n>"))
			using (var px = new StandInDevice(null, @"ENQ\r\n => USBPX3\r\n170101\r\n0 to 100 PSIG\r\n>", @"P\r\n => 12.34 PSIG\r\n>", @"UNITS\r\n => U = PSIG\r\n>")) {
				Ftd2xxStandIn.SetDevices("IR1|IR-USB|5||" + ir.Link, "RH1|RH-USB|5||" + rh.Link, "TJ1|Peldenor Eng TJ-USB|5||" + tj.Link,
					"UT1|USB Thermocouple|5||" + utc.Link, "PX1|USB Pressure|5||" + px.Link);
				// The same variable receives the ambient value from each device in turn.
				Temperature ambient;
				using (var device = new IRUsbDevice()) {
					device.Initialize(Resource("IR-USB"), false, false, string.Empty);
					Assert.Equal("IRUSB3", device.Enq.FirmwareName);
					Assert.Equal(100.5, device.MeasureWithAmbient(out ambient).Magnitude);
					Assert.Equal(72.3, ambient.Magnitude);
				}
				using (var device = new RHUsbDevice()) {
					device.Initialize(Resource("RH-USB"), false, false, string.Empty);
					Assert.Equal("RHUSB2", device.Enq.FirmwareName);
					Assert.Equal(45.2, device.ReadRelativeHumidityAndTemperature(out ambient).Magnitude);
					Assert.Equal(72.3, ambient.Magnitude);
				}
				using (var device = new TJUsbDevice()) {
					device.Initialize(Resource("Peldenor Eng TJ-USB"), false, false, string.Empty);
					// The TJ reply has an extra line, and that line becomes the serial number.
					Assert.Equal("654321", device.Enq.SerialNumber);
					Assert.Equal(250.1, device.ReadProcessAndAmbient(out ambient).Magnitude);
				}
				using (var device = new UtcUsbDevice()) {
					device.Initialize(Resource("USB Thermocouple"), false, false, string.Empty);
					Assert.Equal("UTCUSB3", device.Enq.FirmwareName);
					Assert.Equal(300.2, device.ReadProcessAndAmbient(out ambient).Magnitude);
				}
				using (var device = new PX409UsbDevice()) {
					device.Initialize(Resource("USB Pressure"), false, false, string.Empty);
					Assert.Equal("USBPX3", device.Enq.FirmwareName);
					var pressure = device.ReadPressure();
					Assert.Equal(12.34, pressure.Magnitude);
					// PSIG in the reply maps to Psi with a gauge reference.
					Assert.Equal(Uom.Psi, pressure.Uom);
					Assert.Equal(PressureReference.Gauge, pressure.Reference);
				}
			}
		}

		[Fact]
		public void AFilterWrittenToAUsbThermocoupleIsReadBack() {
			using (var utc = new StandInDevice(null, @"IFILTER\r\n => I = 12\r\n>", @"IFILTER\r\n => I = 8\r\n>", @"IFILTER 8\r\n => I = 8\r\n>")) {
				Ftd2xxStandIn.SetDevices("UT1|USB Thermocouple|5||" + utc.Link);
				// A device made in simulation reads the real filter once initialized without it.
				using (var device = new UtcUsbDevice { Simulate = true }) {
					device.Initialize(Resource("USB Thermocouple"), false, false, string.Empty);
					// The simulated device still read 12 from the device.
					Assert.Equal(12, device.IirFilter);
					// Setting the filter sends IFILTER 8.
					device.IirFilter = 8;
				}
				using (var device = new UtcUsbDevice()) {
					device.Initialize(Resource("USB Thermocouple"), false, false, string.Empty);
					Assert.Equal(8, device.IirFilter);
				}
				Assert.Equal(new[] { @"IFILTER\x0D\x0A", @"IFILTER 8\x0D\x0A", @"IFILTER\x0D\x0A" }, utc.Requests);
			}
		}

		[Fact]
		public void AUsbhLoadCellReadsABinaryPacketThenStreamsReadingsAndReturnsToItsPrompt() {
			// Three binary packets, each starting with the same two header bytes, make up the PC
			// reply.
			const string packets = @"\xAA\x3B\x00\x00\x48\x41\xAA\x3B\x00\x00\x50\x41\xAA\x3B\x00\x00\x58\x41";
			using (var lc = new StandInDevice(null, @"*\r\n => @command unsupported\r\n>", @"P\r\n => 12.50 lb\r\n>",
				@"B\r\n => \xAA\x3B\x00\x00\x48\x41", @"PC\r\n => " + packets, @"SNR\r\n => SERIAL NUMBER = 123456\r\n>")) {
				Ftd2xxStandIn.SetDevices("LC1|USBLC1|5||" + lc.Link);
				using (var device = new LC411UsbhDevice()) {
					device.Initialize(Resource("USBLC1"), false, false, string.Empty);
					var load = device.ReadLoad();
					Assert.Equal(12.5, load.Magnitude);
					Assert.Equal(Uom.PoundForce, load.Uom);

					var readings = new List<double>();
					// The event carries load readings even though its name says pressure.
					device.StreamPressureMeasurement += (s, e) => { lock (readings) readings.AddRange(e.Measurements); };
					device.StartStreaming();
					Assert.True(SpinWait.SpinUntil(() => { lock (readings) return readings.Count >= 3; }, 5000));
					device.StopStreaming();
					// The streaming thread ends at the read timeout and takes the device back to its prompt.
					Assert.True(SpinWait.SpinUntil(() => lc.Requests.Count(r => r.EndsWith(@"*\x0D\x0A")) == 6, 15000));
					// The short pause lets any late reading arrive, so the exact list below shows
					// that no extra reading was raised.
					Thread.Sleep(300);
					Assert.Equal(new[] { 12.5, 13.0, 13.5 }, readings);
					Assert.False(device.IsStreamingMeasurements);
					// The serial number comes from the SNR reply, read after streaming has ended.
					Assert.Equal("123456", device.SerialNumber);
				}
			}
		}

		[Fact]
		public void AnRs485BusDetectsAnUnaddressedAndAnAddressedDeviceAndReadsPressureFromEach() {
			// A line starting with # is a comment to the stand-in: the requests spell # as \x23.
			using (var line = new StandInDevice(null, @"\x23*\r => @command unsupported\r\n>", @"\x23P\r => @12.345 PSI G\r\n>",
				@"\x23SNR\r => @SNR = 654321\r\n>", @"\x23UADR\r => @UADR = 0\r\n>", @"\x23B\r => @\x00\x00\x48\x41\r\n>",
				@"\x23005SNR\r => @005SNR = 123456\r\n>", @"\x23005SHUNT\r => @005 SHUNT = 1\r\n>", @"\x23005SHUNT 0\r => @005 SHUNT = 0\r\n>",
				@"\x23005P\r => @005-3.500 bar D\r\n>", @"\x23005B\r => @005\x00\x00\x20\x40\r\n>"))
			using (var bus = new PX409RS485Bus()) {
				// The bus opens the line, and each detected device is then initialized on the same
				// link.
				bus.Initialize(line.Link, false, false, string.Empty);
				// The unaddressed device's commands carry no address, while the addressed device's
				// commands carry 005.
				using (var device = bus.DetectUnaddressedDevice()) {
					device.Initialize(line.Link, false, false, string.Empty);
					Assert.Equal("654321", device.SerialNumber);
					var pressure = device.ReadPressure();
					// The text reply says 12.345, so the 12.5 returned here comes from the binary
					// B reply.
					Assert.Equal(12.5, pressure.Magnitude);
					Assert.Equal(PressureReference.Gauge, pressure.Reference);
				}
				using (var device = bus.DetectAddressedDevice(5)) {
					device.Initialize(line.Link, false, false, string.Empty);
					Assert.Equal("123456", device.SerialNumber);
					// Each addressed reply ends with its prompt, which the next command must not read.
					Assert.True(device.IsShuntEnabled);
					// Writing the shunt sends SHUNT 0 with the address, and the prompt that ends
					// the reply is consumed with it.
					device.IsShuntEnabled = false;
					// the places of a negative reading are those after its point
					Assert.Equal(3, device.DecimalPlaces);
					// Again the value comes from the binary reply, not from the text reading.
					Assert.Equal(2.5, device.ReadPressure().Magnitude);
				}
				// Nothing is scripted for address 006, so detection there returns null.
				Assert.Null(bus.DetectAddressedDevice(6));
			}
		}

		[Fact]
		public void AnInlineSensorTakesADifferentialUnitForAPositiveDifferentialReference() {
			using (var device = new InlineUsbhDevice { Simulate = true }) {
				device.SetUomAndPressureReference(Uom.Bar, PressureReference.PositiveDifferential);
				// A positive differential reference adds " D" after the unit in the unit text.
				Assert.Equal("bar D", device.Units);
			}
		}

		[Fact]
		public void AWirelessReceiverReportsTwoPacketsInARowAndSkipsNoiseWhenListeningAgain() {
			// The first packet's checksum is 0x7E, a header byte.
			using (var receiver = new StandInDevice(null, @"? => \x7E\x00\x0C\x01\x00\x05\x9E\x00\x4B\x00\xFA\x02\xD3\x0B\xB8\x7E"
				+ @"\x7E\x00\x0C\x01\x00\x06\x50\x00\x4B\x01\x2C\x02\xD3\x0B\xB8\x98",
				"~ => " + string.Concat(Enumerable.Repeat(@"\x00", 1000)),
				// a packet with a corrupted checksum, then a good one
				@"! => \x7E\x00\x0C\x01\x00\x05\x9E\x00\x4B\x00\xFA\x02\xD3\x0B\xB8\x7F"
				+ @"\x7E\x00\x0C\x01\x00\x07\x50\x00\x4B\x01\x2C\x02\xD3\x0B\xB8\x97"))
			using (var port = new SerialPort(receiver.Link))
			using (var protocol = new UwtcRec1SerialPortProtocol { SerialPort = port }) {
				var packets = new List<UniversalWirelessDataPacket>();
				protocol.WirelessDataReceived += (s, e) => { lock (packets) packets.Add(e.Packet); };
				// Mono's SerialPort never raises DataReceived: raise it as the Windows driver would.
				var raise = typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(SerialDataReceivedEventArgs) }, null);
				// SerialDataReceivedEventArgs has no public constructor, so it is built through
				// reflection with SerialData.Chars.
				var args = Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
				Action<string, int, Func<bool>> receive = (request, length, done) => {
					port.Write(request);
					Assert.True(SpinWait.SpinUntil(() => port.BytesToRead == length, 5000));
					for (int i = 0; i < 20 && !SpinWait.SpinUntil(done, 250); i++) {
						raise.Invoke(port, new[] { args });
					}
				};
				port.Open();
				protocol.StartListening();
				// Two 16-byte packets make 32 bytes.
				receive("?", 32, () => { lock (packets) return packets.Count == 2; });
				protocol.StopListening();
				// StopListening must end the protocol's private streaming thread, which is read
				// here through reflection.
				Assert.False(((Thread)typeof(UwtcRec1Protocol).GetField("streamingThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(protocol)).IsAlive);
				Assert.Equal(new[] { 5, 6 }, packets.Select(p => p.Address));
				Assert.Equal(new[] { 250.0, 300.0 }, packets.Select(p => p.ProcessValue));
				Assert.Equal(UniversalWirelessDeviceType.UWUtcK, packets[0].DeviceType);
				Assert.Equal(72.3, packets[1].AmbientTemperatureF);
				Assert.Equal(3000, packets[1].BatteryMillivolts);

				// Listening again, line noise without a header is dropped and a corrupted packet skipped.
				protocol.StartListening();
				// The 1000 zero bytes contain no header, so they are all consumed and no packet is
				// raised.
				receive("~", 1000, () => port.BytesToRead == 0);
				// Only the packet with the good checksum, address 7, is added.
				receive("!", 32, () => { lock (packets) return packets.Count == 3; });
				protocol.StopListening();
				Assert.Equal(new[] { 5, 6, 7 }, packets.Select(p => p.Address));
			}
		}

		[Fact]
		public void ADpg409DisplaySettingIsReadAndWritten() {
			using (var dpg = new StandInDevice(null, @"UP\r\n => 4\r\n", @"UP 0\r\n => OK\r\n", @"SR 4\r\n => OK\r\n", @"SR\r\n => 4\r\n", @"DC 35\r\n => 0\r\n"))
			using (var device = new Dpg409Device()) {
				device.Initialize(dpg.Link, false, false, string.Empty);
				// The display unit reply 4 is read as bar.
				Assert.Equal(Uom.Bar, device.DisplayUom);
				// Setting Psi sends UP 0, and the 500 ms rate sends SR 4. The read-back of SR
				// gives 500 ms again.
				device.DisplayUom = Uom.Psi;
				device.SamplingRate = TimeSpan.FromMilliseconds(500);
				Assert.Equal(TimeSpan.FromMilliseconds(500), device.SamplingRate);
				// Reading the reference sends DC 35, and the reply 0 is taken as gauge.
				Assert.Equal(PressureReference.Gauge, device.TransducerPressureReference);
				// The requests must be in exactly this order, so no command is repeated or sent
				// ahead of time.
				Assert.Equal(new[] { @"UP\x0D\x0A", @"UP 0\x0D\x0A", @"SR 4\x0D\x0A", @"SR\x0D\x0A", @"DC 35\x0D\x0A" }, dpg.Requests);
			}
		}

		[Fact]
		public void AUsbhBinaryReadingWhosePacketArrivesInPiecesIsParsed() {
			// All four float bytes are 0xAA, so each is escaped and the packet fills ten bytes.
			var prompt = Encoding.ASCII.GetBytes("@command unsupported\r\n>");
			var packet = new byte[] { 0xAA, 0x3B, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };
			// The reply stream holds two prompts before the packet, so the reads must gather the
			// ten-byte packet across reads of at most six bytes.
			using (var protocol = new PX409UsbhProtocol(new PiecewiseReplies(prompt.Concat(prompt).Concat(packet).ToArray()))) {
				// The expected value is the float that BitConverter makes from the four unescaped
				// 0xAA bytes, compared to three decimal places.
				Assert.Equal(BitConverter.ToSingle(new byte[] { 0xAA, 0xAA, 0xAA, 0xAA }, 0), protocol.ReadBinaryMeasurement(), 3);
			}
		}

		/// <summary>Replies that arrive at most six bytes a read, as a USB link may hand them on.</summary>
		sealed class PiecewiseReplies : MemoryStream {
			public PiecewiseReplies(byte[] replies) : base(replies) { }
			/// <summary>
			/// Writes are dropped because the replies are fixed in advance.
			/// </summary>
			public override void Write(byte[] buffer, int offset, int count) { }
			/// <summary>
			/// Each read is capped at six bytes, however many the caller asks for.
			/// </summary>
			public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 6)); }
		}

		[Fact]
		public void APacketHeaderEndingAtTheLastByteIsFound() {
			var find = typeof(PX409RS485Bus).Assembly.GetType("Peldenor.Devices.Products.ByteArrayExtensions").GetMethod("FindByteSequence");
			// The header 0xAA 0x3B starts at index 3 and ends at the array's last byte, and the
			// search must still find it.
			Assert.Equal(3, find.Invoke(null, new object[] { new byte[] { 1, 2, 3, 0xAA, 0x3B }, new byte[] { 0xAA, 0x3B }, 0 }));
		}
	}
}
