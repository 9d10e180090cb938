/*
 * Tests detection of Platinum controllers on a serial line, the serial device's start-up and
 * readings, and the Modbus protocol's framing. Detection either gets a reply to the GF20 query or
 * finds the controller by scanning Modbus units. The exchanges in the device test follow the order
 * in which Initialize and the later calls send their commands. The Modbus test shares one stream
 * between an RTU and an ASCII protocol object.
 */
using System.IO.Ports;
using System.Linq;
using Peldenor.Devices;
using Peldenor.Devices.IO;
using Peldenor.Devices.Products.Platinum;
using Xunit;

namespace Peldenor.Tests {
	public class PlatinumTests {
		[Fact]
		public void DetectionFindsAPeldenorProtocolController() {
			using (var device = new StandInDevice(null, @"*GF20\r => GF2003000510\r")) {
				// Single() requires that detection reports exactly one controller on the line.
				var found = PlatinumDetection.DetectPlatinumOnSerialPort(device.Link).Single();
				Assert.Equal(CommunicationProtocol.PeldenorProtocol, found.Protocol);
				Assert.Equal(device.Link, found.ResourceName);
			}
		}

		[Fact]
		public void DetectionFindsAModbusRtuOnlyControllerWithItsAddressAndDeviceId() {
			// unit 254 (the scan's last), registers 0x200-0x201 hold 0x00000E1D
			using (var device = new StandInDevice(null, @"\xFE\x03\x02\x00\x00\x02\xD1\xBC => \xFE\x03\x04\x00\x00\x0E\x1D\x31\x55")) {
				var found = PlatinumDetection.DetectPlatinumOnSerialPort(device.Link).Single();
				Assert.Equal(CommunicationProtocol.ModbusProtocol, found.Protocol);
				Assert.Equal(ModbusProtocolFormat.Rtu, found.ModbusProtocol);
				Assert.Equal(254, found.ModbusAddress);
				Assert.Equal(0x0E1D, found.DeviceId);
			}
		}

		[Fact]
		public void SerialDeviceTurnsEchoOnAndReadsFirmwareAndReadingAndResetsTare() {
			using (var device = new StandInDevice(null,
				@"*R310\r => R31000010\r",
				@"*R320\r => R32000000\r",
				@"*W320 00010\r => W320\r",
				@"*R320\r => R32000010\r",
				@"*GF20\r => GF2003000510\r",
				@"*G110\r => G110+0012.50\r",
				@"*G110\r => Command Failed\r",
				@"*G110\r => G110-nanE+00\r",
				@"*P141 1\r => P141\r"))
			using (var platinum = new PlatinumSerialDevice()) {
				platinum.Initialize(device.Link, false, false, "DriverSetup=VISA=false");
				// The exchanges read echo as 00000, write 00010 and read 00010 back, which is why
				// the flag ends up true.
				Assert.True(platinum.UsbCommunicationConfig.IsEchoEnabled);
				Assert.Equal("3.0.5.16", platinum.FirmwareVersion.ToString());
				// The three identical G110 requests get a signed reading, a failure text and a NaN
				// text in turn, so one call parses 12.5, the next throws DeviceException and the
				// last returns NaN.
				Assert.Equal(12.5, platinum.GetProcessReading());
				Assert.Throws<DeviceException>(() => platinum.GetProcessReading());
				Assert.True(double.IsNaN(platinum.GetProcessReading()));
				platinum.ResetTare();
				// The request log keeps carriage returns escaped as \x0D, hence the expected text.
				Assert.Contains(@"*W320 00010\x0D", device.Requests);
				Assert.Contains(@"*P141 1\x0D", device.Requests);
			}
		}

		[Fact]
		public void ModbusRegistersGoOutAsRtuAndAsciiFramesAndTheRepliesAreDecoded() {
			// The stand-in answers only the exact frames (CRC low byte first for RTU, LRC for ASCII).
			using (var device = new StandInDevice(null,
				@"\x07\x03\x02\x00\x00\x02\xC5\xD5 => \x07\x03\x04\x00\x00\x0E\x1D\x58\x5A",
				@"\x07\x03\x02\x00\x00\x02\xC5\xD5 => \x07\x83\x02\x20\xF0",
				@"\x07\x03\x02\x00\x00\x02\xC5\xD5 => \x07\x03\x04\x00\x00\x0E\x1D\x58\x5B",
				@"\x07\x10\x06\x40\x00\x01\x02\x00\x00\xE5\x30 => \x07\x10\x06\x40\x00\x01\x00\xF3",
				@":091006000001020001DD\r\n => :091006000001E0\r\n",
				@":090306000001ED\r\n => :0903020001F1\r\n",
				@":090306000001ED\r\n => :0903020001F2\r\n"))
			using (var stream = new SerialPortStreamWrapper(new SerialPort(device.Link, 9600, Parity.None, 8, StopBits.One) { ReadTimeout = 2000 })) {
				// Given only a stream, the protocol frames as RTU.
				var rtu = new PlatinumModbusProtocol(stream);
				// The same request is listed three times with different replies, so these calls
				// see in turn a good reply, an exception reply whose code the message names, and a
				// reply with a bad checksum.
				Assert.Equal(0x0E1D, rtu.ReadDeviceId(7));
				Assert.Contains("IllegalDataAddress", Assert.Throws<DeviceException>(() => rtu.ReadDeviceId(7)).Message);
				Assert.Contains("checksum", Assert.Throws<DeviceException>(() => rtu.ReadDeviceId(7)).Message);
				rtu.WriteSerialProtocol(7, CommunicationProtocol.PeldenorProtocol);

				// Passing an encoder moves the same stream to ASCII framing, with each frame
				// ending in CRLF.
				var ascii = new PlatinumModbusProtocol(stream, new ModbusHelper.AsciiModbusFrameEncoder());
				ascii.WriteUsbProtocol(9, CommunicationProtocol.ModbusProtocol);
				Assert.Equal(CommunicationProtocol.ModbusProtocol, ascii.ReadUsbProtocol(9));
				// The second reply differs from the first only in its last checksum characters, so
				// the read fails on the checksum.
				Assert.Contains("checksum", Assert.Throws<DeviceException>(() => ascii.ReadUsbProtocol(9)).Message);
			}
		}
	}
}
