using System.IO;
using System.Linq;
using System.Text;
using Peldenor.Devices;
using Peldenor.Devices.IO.Ftd2xx;
using Xunit;

namespace Peldenor.Tests {
	public class DevicesTests {
		[Fact]
		public void StreamFactoryOpensASerialPortAndAnFtdiDevice() {
			using (var device = new StandInDevice(null, @"ENQ\r => PX409\r\n>")) {
				var config = new SerialStreamConfiguration { ReadTimeout = 2000, WriteTimeout = 2000 };
				using (var stream = StreamFactory.InitializeStream(device.Link, "", config)) {
					stream.WriteString("ENQ\r", Encoding.ASCII);
					// ReadTo returns the text before the ">" prompt, so the prompt is not part of
					// the expected string.
					Assert.Equal("PX409\r\n", stream.ReadTo(">", Encoding.ASCII));
				}
				Ftd2xxStandIn.SetDevices("FT1|USBPX2|5|7|" + device.Link);
				var node = Ftd2xxDetection.DetectFtd2xxDevices().Single();
				using (var stream = StreamFactory.InitializeStream(node.ResourceName, "", config)) {
					stream.WriteString("ENQ\r", Encoding.ASCII);
					Assert.Equal("PX409\r\n", stream.ReadTo(">", Encoding.ASCII));
				}
			}
		}

		[Fact]
		public void DetectionListsDevicesAndAnEepromRewriteChangesTheDescription() {
			Ftd2xxStandIn.SetDevices("FT1|USB Pressure|5|3|", "FT2|USBPX2|5||");
			var nodes = Ftd2xxDetection.DetectFtd2xxDevices().ToList();
			Assert.Equal(new[] { "FT1", "FT2" }, nodes.Select(n => n.SerialNumber));
			Assert.Equal(new[] { "USB Pressure", "USBPX2" }, nodes.Select(n => n.Description));

			using (var ftdi = new FtdiDevice(nodes[0])) {
				ftdi.Open();
				// COM3 comes from the fourth field of the FT1 line.
				Assert.Equal("COM3", ftdi.ReadPortName());
				var eeprom = ftdi.ReadEeprom();
				Assert.Equal("USB Pressure", eeprom.Description);
				eeprom.Description = "USBPX2";
				ftdi.WriteEeprom(eeprom);
			}
			// A fresh detection reads the rewritten description, so the EEPROM write is still
			// there after the device is disposed.
			Assert.Equal("USBPX2", Ftd2xxDetection.DetectFtd2xxDevices().First().Description);
		}

		class NoStreamProtocol : StreamProtocolBase {
			public NoStreamProtocol(Stream stream) : base(stream) { }
		}

		[Fact]
		public void ASimulatedDeviceOpensNoStream() {
			using (var device = new ProtocolDevice<NoStreamProtocol>()) {
				// With Simulate=true the device is initialized without opening a stream, which
				// leaves Protocol null.
				device.Initialize("COM250", false, false, "Simulate=true");
				Assert.True(device.Initialized);
				Assert.Null(device.Protocol);
			}
		}
	}
}
