/*
 * Finds Platinum devices in two stages: a WMI query lists candidate USB serial ports by device ID
 * and manufacturer, and a per-port probe opens the port at 9600 baud, 8 data bits, no parity and
 * one stop bit, then tries protocols in turn. The probe first sends the ASCII firmware query. Only
 * when no line comes back does it send Modbus read-holding-register requests for the device ID
 * register to every address from 1 to 254, first in RTU framing and then in ASCII framing. Each
 * Modbus scan sends all of its requests before reading, then collects replies until a read times
 * out, so several devices on one bus can be reported. The probes change the stream's read timeout
 * and restore the caller's value in a finally block.
 */
namespace Peldenor.Devices.Products.Platinum
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.IO.Ports;
	using System.Linq;
	using System.Management;
	using System.Threading;
	using System.Text;
	using System.Text.RegularExpressions;
	using Peldenor.Devices.IO;

	/// <summary>
	/// Makes APIs available to detect Platinum devices.
	/// </summary>
	public static class PlatinumDetection
	{
		/// <summary>
		/// Finds Collection of PeldenorProtocol USB (CDC-ACM) connected 
		/// Platinum devices.
		/// </summary>
		/// <returns>Collection of PeldenorProtocol USB (CDC-ACM) connected Platinum devices.</returns>
		public static IEnumerable<string> DetectUsbConnections()
		{
			// The query runs lazily: nothing is sent to WMI until the caller starts enumerating.
			// The searcher, the result collection and the enumerator are disposed when enumeration
			// ends or the caller disposes its enumerator.
			using (var searcher = new ManagementObjectSearcher(
				 "root\\CIMV2", "SELECT Name,Manufacturer FROM Win32_PnPEntity WHERE DeviceID LIKE 'USB\\\\VID_2A72&PID_0400%'"))
			using (var collection = searcher.Get())
			using (var iterator = collection.GetEnumerator())
			{
				while (iterator.MoveNext())
				{
					var itemObject = iterator.Current;

					var manufacturer = itemObject["Manufacturer"] as string;
					var name = itemObject["Name"] as string;

					// Entries with no manufacturer, or with a different one after trimming
					// whitespace, are skipped, so other devices that match the ID pattern are not
					// returned.
					if (manufacturer == null || manufacturer.Trim() != "Peldenor Engineering")
						continue;

					// The port name comes from the friendly name, so "USB COM Port (COM7)" yields
					// "COM7"; names that lack this exact form are skipped.
					var match = Regex.Match(name, @"USB COM Port \((COM\d+)\)");

					if (!match.Success)
						continue;

					yield return match.Groups[1].Value;
				}
			}
		}

		public static IEnumerable<DetectedPlatinumInfo> DetectPlatinumOnSerialPort(string resourceName)
		{
			List<DetectedPlatinumInfo> results = new List<DetectedPlatinumInfo>();

			// The using block releases the port even when a probe throws. Exceptions other than
			// the timeouts and device errors caught inside the probes reach the caller.
			using (var serialPort = new SerialPort(resourceName, 9600, Parity.None, 8, StopBits.One))
			{
				serialPort.Handshake = Handshake.None;
				serialPort.WriteTimeout = 1000;
				// A short read timeout keeps probing of a silent port brief; the probes below also
				// set their own timeouts on the wrapping stream.
				serialPort.ReadTimeout = 50;

				// Note that leaving the stream open can cause the returned serial port to be
				// blocked as the stream is not finalized until the next round of garbage collection.
				using (var serialStream = new SerialPortStreamWrapper(serialPort))
				{
					var result = DetectPlatinumOnSerialPortPeldenorProtocol(serialStream);
					if (result != null)
					{
						result.ResourceName = resourceName;
						results.Add(result);
					}


					// Modbus scanning runs only when the ASCII probe got no reply. Both the RTU
					// and the ASCII scan then run, and the results of both are kept, each tagged
					// with its framing.
					if (!results.Any())
					{
						foreach (var platinumInfo in DetectPlatinumOnSerialPortModbusRtuProtocol(serialStream))
						{
							platinumInfo.ResourceName = resourceName;
							results.Add(platinumInfo);
						}

						foreach (var platinumInfo in DetectPlatinumOnSerialPortModbusAsciiProtocol(serialStream))
						{
							platinumInfo.ResourceName = resourceName;
							results.Add(platinumInfo);
						}
					}
				}
			}

			return results;
		}

		/// <summary>
		/// Returns a result with only the protocol set when any '\r'-terminated reply to the
		/// firmware query arrives within 50 ms, and null on timeout; the reply text itself is not
		/// checked.
		/// </summary>
		private static DetectedPlatinumInfo DetectPlatinumOnSerialPortPeldenorProtocol(Stream stream)
		{
			// How much time do we give the Platinum to respond?
			var originalTimeout = stream.ReadTimeout;
			// The finally restores the caller's timeout whether the probe succeeds, times out or
			// throws another exception.
			try
			{
				// FirmwareVersion Command
				stream.ReadTimeout = 50;
				stream.WriteString("*GF20\r", Encoding.ASCII);

				// Don't need this value, but we're checking for any error
				// here because some Platinum devices use *GF20\n, while
				// other use *GF20\r
				try
				{
					stream.ReadTo("\r", Encoding.ASCII);
					return new DetectedPlatinumInfo
					{
						Protocol = CommunicationProtocol.PeldenorProtocol
					};
				}
				catch (TimeoutException)
				{
				}
			}
			finally
			{
				stream.ReadTimeout = originalTimeout;
			}

			return null;
		}

		// Unoptimized: checks all addresses in serial data format
		private static IEnumerable<DetectedPlatinumInfo> DetectPlatinumOnSerialPortModbusRtuProtocol(Stream stream)
		{
			var originalTimeout = stream.ReadTimeout;
			var results = new List<DetectedPlatinumInfo>();

			try
			{
				// How much time do we give the devices to respond?
				stream.ReadTimeout = 25;

				// Every request is written up front: 254 frames with a 2 ms pause after each, so
				// at least about 508 ms pass before any reply is read.
				for (int slaveId = 1; slaveId < 255; slaveId++)
				{
					var encoder = new ModbusHelper.RtuModbusFrameEncoder();
					var packet = encoder.BuildRequest(
						(byte)slaveId,
						ModbusHelper.BuildPduReadHoldingRegisters(
							(int)PlatinumProtocol.ModbusRegister.DeviceId,
							2)); // two registers, 32bit value
					stream.Write(packet, 0, packet.Length);
					Thread.Sleep(2);
				}

				// Replies are read until one read times out after 25 ms of silence. A frame that
				// raises a device error (exception code, wrong function or bad CRC) is dropped,
				// and reading continues with the next frame.
				var exitLoop = false;
				while (!exitLoop)
				{
					try
					{
						var responseInfo = ReadRegisterInt32ResponseRtu(stream);
						results.Add(new DetectedPlatinumInfo
						{
							Protocol = CommunicationProtocol.ModbusProtocol,
							ModbusAddress = responseInfo.Item1,
							DeviceId = responseInfo.Item2,
							ModbusProtocol = ModbusProtocolFormat.Rtu,
						});
					}
					catch (TimeoutException)
					{
						exitLoop = true;
					}
					catch (DeviceException)
					{
					}
				}
			}
			finally
			{
				stream.ReadTimeout = originalTimeout;
			}

			return results;
		}

		/// <summary>
		/// Uses the same send-all-then-collect scheme as the RTU scan, but with ASCII frames and
		/// without changing the read timeout, so the stream's current timeout decides when
		/// collection stops.
		/// </summary>
		private static IEnumerable<DetectedPlatinumInfo> DetectPlatinumOnSerialPortModbusAsciiProtocol(Stream stream)
		{
			var results = new List<DetectedPlatinumInfo>();

			var originalTimeout = stream.ReadTimeout;
			try
			{
				for (int slaveId = 1; slaveId < 255; slaveId++)
				{
					var encoder = new ModbusHelper.AsciiModbusFrameEncoder();
					var packet = encoder.BuildRequest(
						(byte)slaveId,
						ModbusHelper.BuildPduReadHoldingRegisters(
							(int)PlatinumProtocol.ModbusRegister.DeviceId,
							2)); // two registers, 32bit value
					stream.Write(packet, 0, packet.Length);
					Thread.Sleep(2);
				}

				var exitLoop = false;
				while (!exitLoop)
				{
					try
					{
						var responseInfo = ReadRegisterInt32ResponseAscii(stream);
						results.Add(new DetectedPlatinumInfo
						{
							Protocol = CommunicationProtocol.ModbusProtocol,
							ModbusAddress = responseInfo.Item1,
							DeviceId = responseInfo.Item2,
							ModbusProtocol = ModbusProtocolFormat.Ascii,
						});
					}
					catch (TimeoutException)
					{
						exitLoop = true;
					}
					catch (DeviceException)
					{
					}
				}
			}
			finally
			{
				stream.ReadTimeout = originalTimeout;
			}

			return results;
		}

		/// <summary>
		/// Parses one RTU reply to a holding-register read and returns the sender's address with
		/// the data decoded as a big-endian 32-bit integer. The CRC is accumulated over address,
		/// function, byte count and data, starting from 0xFFFF, and is compared with the two
		/// trailing bytes, low byte first.
		/// </summary>
		private static Tuple<int, int> ReadRegisterInt32ResponseRtu(Stream stream)
		{
			var slaveId = stream.ReadByte();
			var crc = ModbusHelper.Crc16((byte)slaveId, (ushort)0xFFFF);

			var function = stream.ReadByte();
			crc = ModbusHelper.Crc16((byte)function, crc);

			// 0x83 is function 0x03 with the exception bit set. The exception code is read and the
			// two CRC bytes after it are consumed unchecked, so the next read starts at the
			// following frame; then a device error is thrown.
			if (function == 0x81 + 0x02)
			{
				var err = stream.ReadByte();
				stream.ReadByte();
				stream.ReadByte();
				throw new DeviceException(string.Format("Error reading holding register: Err {0}", err));
			}

			if (function != 0x03)
			{
				throw new DeviceException("Response function code does not match.");
			}

			var byteCount = stream.ReadByte();
			crc = ModbusHelper.Crc16((byte)byteCount, crc);

			// Read may return fewer bytes than requested, so the loop keeps reading until all
			// byteCount bytes have arrived; the same applies to the two CRC bytes.
			var buffer = new byte[byteCount];
			var read = stream.Read(buffer, 0, buffer.Length);
			while (read < byteCount)
			{
				read += stream.Read(buffer, read, buffer.Length - read);
			}
			crc = ModbusHelper.Crc16(buffer, 0, read, crc);

			var crcBytes = new byte[0x02];
			read = stream.Read(crcBytes, 0, crcBytes.Length);
			while (read < crcBytes.Length)
			{
				read += stream.Read(crcBytes, read, crcBytes.Length - read);
			}

			if (crcBytes[0] != (crc & 0xff) ||
				crcBytes[1] != ((crc >> 8) & 0xff))
			{
				throw new DeviceException("Failed checksum validation.");
			}

			// Register data is big-endian on the wire, so on little-endian hosts the bytes are
			// reversed before conversion. With the two requested registers the count is 4: data 00
			// 00 12 34 becomes 34 12 00 00, and ToInt32 gives 0x1234, which is 4660.
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(buffer);
			}

			return Tuple.Create(slaveId, BitConverter.ToInt32(buffer, 0));
		}

		/// <summary>
		/// Skips input up to the ':' frame start, then reads the text up to "\r\n" as pairs of hex
		/// digits: the address at position 0, the function at 2, the byte count at 4, the data from
		/// 6 and the LRC in the last two characters. For a body starting "010304", the address is
		/// 1, the function 3 and the count 4, so data is read at positions 6, 8, 10 and 12.
		/// </summary>
		private static Tuple<int, int> ReadRegisterInt32ResponseAscii(Stream stream)
		{
			// read delimiter
			stream.ReadTo(":", Encoding.ASCII);
			var str = stream.ReadTo("\r\n", Encoding.ASCII);

			var addr = byte.Parse(str.Substring(0, 2), NumberStyles.HexNumber);
			byte lrc = 0;
			lrc = ModbusHelper.Lrc(addr, lrc);

			var function = byte.Parse(str.Substring(2, 2), NumberStyles.HexNumber);
			lrc = ModbusHelper.Lrc(function, lrc);
			// In an exception reply the third hex pair is the exception code rather than a byte
			// count.
			if (function == 0x81 + 0x02)
			{
				var err = byte.Parse(str.Substring(4, 2), NumberStyles.HexNumber);
				throw new DeviceException(string.Format("Error reading holding register: Err {0}", err));
			}
			if (function != 0x03)
			{
				throw new DeviceException("Response function code does not match.");
			}

			var byteCount = byte.Parse(str.Substring(4, 2), NumberStyles.HexNumber);
			lrc = ModbusHelper.Lrc(byteCount, lrc);

			var data = new byte[byteCount];
			for (int i = 0; i < byteCount; i++)
			{
				data[i] = byte.Parse(str.Substring(6 + (i * 2), 2), NumberStyles.HexNumber);
				lrc = ModbusHelper.Lrc(data[i], lrc);
			}
			var expectedLrc = byte.Parse(str.Substring(str.Length - 2, 2), NumberStyles.HexNumber);

			// The received LRC must equal the two's complement of the accumulated value, truncated
			// to a byte.
			if (expectedLrc != (byte)-lrc)
			{
				throw new DeviceException("Failed checksum validation.");
			}

			// As in RTU, big-endian register data is reversed before conversion on little-endian
			// hosts.
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(data);
			}

			return Tuple.Create((int)addr, BitConverter.ToInt32(data, 0));
		}
	}
}
