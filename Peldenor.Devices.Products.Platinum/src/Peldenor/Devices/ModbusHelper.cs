/*
 * Builds Modbus protocol data units (function code plus big-endian fields), frames them for the
 * ASCII, RTU or TCP transports, reads and checks the matching responses from a stream, and decodes
 * register read and write replies. A request goes from a BuildPdu method through an encoder's
 * BuildRequest, and the reply comes back through the same encoder's ReadRequestResponse and then
 * an IntepretResponse method. The checksum helpers, LRC for ASCII and CRC-16 for RTU, are shared
 * by the encoders. No state is kept between calls, so encoder instances can be reused freely.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Peldenor.Devices
{
    public static class ModbusHelper
    {
        /// <summary>
        /// Packs the start register and register count as big-endian 16-bit fields after the
        /// function code; for example register 0x0102 with count 3 gives 03 01 02 00 03. Only the
        /// low 16 bits of each argument are kept.
        /// </summary>
        public static byte[] BuildPduReadHoldingRegisters(int register, int count)
        {
            var pdu = new byte[5];
            pdu[0] = (byte)ModbusFunctionCode.ReadHoldingRegisters;
            pdu[1] = (byte)((register >> 8) & 0xff);
            pdu[2] = (byte)((register >> 0) & 0xff);
            pdu[3] = (byte)((count >> 8) & 0xff);
            pdu[4] = (byte)((count >> 0) & 0xff);
            return pdu;
        }
                /// <summary>
                /// Same layout as the read request, but the second field is the value to store;
                /// only its low 16 bits are sent.
                /// </summary>
                public static byte[] BuildPduWriteHoldingRegister(int register, int value)
        {
            var pdu = new byte[5];
            pdu[0] = (byte)ModbusFunctionCode.WriteSingleRegister;
            pdu[1] = (byte)((register >> 8) & 0xff);
            pdu[2] = (byte)((register >> 0) & 0xff);
            pdu[3] = (byte)((value >> 8) & 0xff);
            pdu[4] = (byte)((value >> 0) & 0xff);
            return pdu;
        }

                public static byte[] BuildPduReadExceptionStatus()
        {
            var pdu = new byte[1];
            pdu[0] = (byte)ModbusFunctionCode.ReadExceptionStatus;
            return pdu;
        }

                /// <summary>
                /// Places the 16-bit sub-function big-endian after the function code and appends
                /// data unchanged, so the PDU is three bytes longer than data.
                /// </summary>
                public static byte[] BuildPduDiagnostics(int subFunction, byte[] data)
        {
            var pdu = new byte[3 + data.Length];
            pdu[0] = (byte)ModbusFunctionCode.Diagnostic;
            pdu[1] = (byte)((subFunction >> 8) & 0xff);
            pdu[2] = (byte)((subFunction >> 0) & 0xff);
            Array.Copy(data, 0, pdu, 3, data.Length);
            return pdu;
        }

                public static byte[] BuildPduGetCommunicationEvents()
        {
            var pdu = new byte[1];
            pdu[0] = (byte)ModbusFunctionCode.GetComEventCounter;
            return pdu;
        }

                /// <summary>
                /// Layout is function code, start register, register count, a byte count, then each
                /// register high byte first; count 2 gives a 10-byte PDU with byte count 4. Extra
                /// values past count are ignored.
                /// </summary>
                public static byte[] BuildPduWriteHoldingRegisters(int register, int count, short[] values)
        {
            if(values.Length < count)
            {
                throw new ArgumentException("Not enough values given for the number of registers.");
            }
            //Build PDU.
            var pdu = new byte[6 + (count * 2)];
            pdu[0] = (byte)ModbusFunctionCode.WriteMultipleRegisters;
            pdu[1] = (byte)((register >> 8) & 0xff);
            pdu[2] = (byte)((register >> 0) & 0xff);
            pdu[3] = (byte)((count >> 8) & 0xff);
            pdu[4] = (byte)((count >> 0) & 0xff);
            // The byte count keeps only the low 8 bits of count * 2, so a count of 200 stores 144
            // here.
            pdu[5] = (byte)(count * 2);
            for (int i = 0; i < count; i++)
            {
                pdu[6 + (i * 2)] = (byte)((values[i] >> 8) & 0xff);
                pdu[7 + (i * 2)] = (byte)((values[i] >> 0) & 0xff);
            }
            return pdu;
        }
                /// <summary>
                /// Takes registers already as big-endian byte pairs and copies the first count * 2
                /// bytes as they are; the length check counts bytes, not registers.
                /// </summary>
                public static byte[] BuildPduWriteHoldingRegisters(int register, int count, byte[] values)
        {
            if (values.Length < count * 2)
            {
                throw new ArgumentException("Not enough values given for the number of registers.");
            }
            //Build PDU.
            var pdu = new byte[6 + (count * 2)];
            pdu[0] = (byte)ModbusFunctionCode.WriteMultipleRegisters;
            pdu[1] = (byte)((register >> 8) & 0xff);
            pdu[2] = (byte)((register >> 0) & 0xff);
            pdu[3] = (byte)((count >> 8) & 0xff);
            pdu[4] = (byte)((count >> 0) & 0xff);
            pdu[5] = (byte)(count * 2);
            Array.Copy(values, 0, pdu, 6, count * 2);
            return pdu;
        }

        /// <summary>
        /// Sums the bytes modulo 256 and returns the two's complement, which is the LRC an ASCII
        /// frame carries. An empty buffer throws even when count is zero, because offset must index
        /// a real byte.
        /// </summary>
        public static byte Lrc(byte[] buffer, int offset, int count)
        {
            var end = offset + count;
            if (offset >= buffer.Length) { throw new IndexOutOfRangeException("offset must be less than the length of the buffer"); }
            if (end > buffer.Length) { throw new IndexOutOfRangeException("offset + count must be less than the length of the buffer"); }
            byte x = 0;
            for (int i = offset; i < end; i++)
            {
                x += buffer[i];
            }
            x = (byte)(-x);
            return x;
        }

        /// <summary>
        /// Returns the plain running sum seeded with acc, without the final negation, so callers
        /// can fold in more bytes before negating.
        /// </summary>
        public static byte Lrc(byte[] buffer, int offset, int count, byte acc = 0)
        {
            var end = offset + count;
            if (offset >= buffer.Length) { throw new IndexOutOfRangeException("offset must be less than the length of the buffer"); }
            if (end > buffer.Length) { throw new IndexOutOfRangeException("offset + count must be less than the length of the buffer"); }
            byte x = acc;
            for (int i = offset; i < end; i++)
            {
                x += buffer[i];
            }
            return x;
        }

        /// <summary>
        /// Adds one byte to a running LRC sum, wrapping modulo 256.
        /// </summary>
        public static byte Lrc(byte data, byte acc = 0)
        {
            return (byte)(acc + data);
        }

        /// <summary>
        /// Runs the byte-wise CRC from 0xFFFF, then swaps the two result bytes, so writing the high
        /// byte first puts the CRC low byte first on the wire as RTU needs. Callers comparing
        /// against a received CRC must build the received value the same way.
        /// </summary>
        [CLSCompliant(false)]
        public static ushort Crc16(byte[] buffer, int offset, int count)
        {
            var end = offset + count;
            if (offset >= buffer.Length) { throw new IndexOutOfRangeException("offset must be less than the length of the buffer"); }
            if (end > buffer.Length) { throw new IndexOutOfRangeException("offset + count must be less than the length of the buffer"); }
            ushort accumulator = 0xffff;
            for (int i = offset; i < end; i++)
            {
                accumulator = Crc16(buffer[i], accumulator);
            }
            accumulator = (ushort)(((accumulator & 0xff) << 8) | ((accumulator >> 8) & 0xff));
            return accumulator;
        }

        /// <summary>
        /// Continues a CRC from acc and returns it without the byte swap, so a chain of calls ends
        /// with a raw accumulator.
        /// </summary>
        [CLSCompliant(false)]
        public static ushort Crc16(byte[] buffer, int offset, int count, ushort acc)
        {
            var end = offset + count;
            if (offset >= buffer.Length) { throw new IndexOutOfRangeException("offset must be less than the length of the buffer"); }
            if (end > buffer.Length) { throw new IndexOutOfRangeException("offset + count must be less than the length of the buffer"); }
            ushort accumulator = acc;
            for (int i = offset; i < end; i++)
            {
                accumulator = Crc16(buffer[i], accumulator);
            }
            return accumulator;
        }

        [CLSCompliant(false)]
        public static ushort Crc16(byte data, ushort acc = 0xffff)
        {
            acc = (ushort)(acc ^ (ushort)data);
            for (int i = 8; i != 0; i--)
            {
                if ((acc & 0x0001) != 0)
                {
                    acc = (ushort)(acc >> 1);
                    acc = (ushort)(acc ^ 0xA001);
                }
                else
                {
                    acc = (ushort)(acc >> 1);
                }
            }
            return acc;
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so the loop keeps reading until count
        /// bytes arrive; a zero return means the stream ended and becomes a DeviceException rather
        /// than a short array.
        /// </summary>
        private static byte[] ReadFully(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) { throw new DeviceException("Stream ended before the response was complete."); }
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Expects address, function code, byte count, then the register bytes, as every encoder's
        /// ReadRequestResponse returns them. Values holds the raw bytes, two per register, high
        /// byte first.
        /// </summary>
        public static ReadRegistersResponse IntepretResponseReadHoldingRegsters(byte[] response)
        {
            var addr = response[0];
            var funcCode = response[1];
            // Function codes above 0x80 mark an exception reply whose third byte is the exception
            // code.
            if (funcCode > 0x80)
            {
                var exceptionCode = response[2];
                throw new DeviceException(string.Format("Error reading holding register: {0}", (ModbusExceptionCode)exceptionCode));
            }
            var byteCount = response[2];
            var registers = new byte[byteCount];
            Array.Copy(response, 3, registers, 0, registers.Length);
            return new ReadRegistersResponse()
            {
                Address = addr,
                FuncCode = funcCode,
                Values = registers
            };
        }

                 /// <summary>
                 /// Reads the echoed start register and register count as big-endian pairs from
                 /// bytes 2 to 5 of a write reply.
                 /// </summary>
                 public static WriteRegistersResponse IntepretResponseWriteRegsters(byte[] response)
        {
            var addr = response[0];
            var funcCode = response[1];
            if (funcCode > 0x80)
            {
                var exceptionCode = response[2];
                throw new DeviceException(string.Format("Error reading holding register: {0}", (ModbusExceptionCode)exceptionCode));
            }
            var regAddress = (response[2] << 8) | response[3];
            var count = (response[4] << 8) | response[5];
            return new WriteRegistersResponse()
            {
                Address = addr,
                FuncCode = funcCode,
                RegisterStart = regAddress,
                RegisterCount = count,
            };
        }

        /// <summary>
        /// Exception codes are cast straight from the reply byte; a value with no name here is
        /// formatted as its number in the error message.
        /// </summary>
        public enum ModbusExceptionCode : byte
        {
            None = 0,
            IllegalFunction = 0x01,
            IllegalDataAddress = 0x02,
            IllegalDataValue = 0x03,
            SlaveDeviceFailure = 0x04,
            Acknowledge = 0x05,
            SlaveDeviceBusy = 0x06,
            NegativeAcknowledge = 0x07,
            MemoryParityError = 0x08,
        }

        public enum ModbusFunctionCode : byte
        {
            //Read
            ReadHoldingRegisters = 0x03,
            //Write
            WriteSingleRegister = 0x06,
            //Other
            ReadExceptionStatus = 0x07,
            Diagnostic = 0x08,
            GetComEventCounter = 0x0B,
            WriteMultipleRegisters = 0x10,
        }

        public class ReadRegistersResponse
        {
            public byte Address { get; set; }
            public byte FuncCode { get; set; }
            public byte[] Values { get; set; }
        }

         public class WriteRegistersResponse
        {
            public byte Address { get; set; }
            public byte FuncCode { get; set; }
            public int RegisterStart { get; set; }
            public int RegisterCount { get; set; }
        }
        /// <summary>
        /// BuildRequest wraps a PDU with the unit address and transport framing.
        /// ReadRequestResponse returns address, function code and data: the ASCII result keeps its
        /// trailing LRC byte, while RTU drops the CRC and TCP drops the header.
        /// </summary>
        public interface IModbusFrameEncoder
        {
            byte[] BuildRequest(int addres, byte[] pdu);
            byte[] ReadRequestResponse(Stream stream, ModbusFunctionCode funcCode);
        }
        public class AsciiModbusFrameEncoder : IModbusFrameEncoder
        {
            public byte[] BuildRequest(int address, byte[] pdu)
            {
                // Two hex characters per PDU byte plus seven: the colon, two for the address, two
                // for the LRC, and CR LF.
                var frame = new byte[(pdu.Length * 2) + 7];
                // Only the first two hex digits of the address are used, so the address is
                // expected to fit in one byte.
                var lowByteBytes = System.Text.Encoding.ASCII.GetBytes(address.ToString("X2"));
                frame[0] = (byte)':';
                frame[1] = lowByteBytes[0];
                frame[2] = lowByteBytes[1];

                for (int i = 0; i < pdu.Length; i++)
                {
                    int j = i * 2;
                    lowByteBytes = System.Text.Encoding.ASCII.GetBytes(pdu[i].ToString("X2"));
                    frame[3 + j] = lowByteBytes[0];
                    frame[3 + j + 1] = lowByteBytes[1];
                }

                // The LRC covers the address and the PDU: the sum is seeded with the address and
                // then negated. For address 1 and PDU 03 00 00 00 01 the sum is 5 and the LRC is
                // 0xFB, sent as "FB".
                var lrc = (byte)-Lrc(pdu, 0, pdu.Length, (byte)address);
                lowByteBytes = System.Text.Encoding.ASCII.GetBytes(lrc.ToString("X2"));
                frame[frame.Length - 4] = lowByteBytes[0];
                frame[frame.Length - 3] = lowByteBytes[1];
                frame[frame.Length - 2] = (byte)'\r';
                frame[frame.Length - 1] = (byte)'\n';

                return frame;
            }

            public byte[] ReadRequestResponse(Stream stream, ModbusFunctionCode funcCode)
            {
                return ReadRequestResponse(stream);
            }

            public static byte[] ReadRequestResponse(Stream stream)
            {
                // The hex text that follows the colon and ends at CR LF is decoded into the frame
                // bytes.
                stream.ReadTo(":", Encoding.ASCII);
                var res = stream.ReadTo("\r\n", Encoding.ASCII);
                var frameBytes = AsciiHexToBytes(res).ToArray();

                // Three bytes is the least that holds an address, a function code and the LRC.
                if (frameBytes.Length < 3)
                {
                    throw new DeviceException("Invalid response");
                }
                // With three arguments the overload without the optional acc is chosen, so this is
                // the negated sum of every byte but the last; for 01 03 02 00 0A the expected last
                // byte is 0xF0.
                var lrc = Lrc(frameBytes, 0, frameBytes.Length - 1);
                if (lrc != frameBytes[frameBytes.Length - 1])
                {
                    throw new DeviceException("Invalid checksum");
                }
                return frameBytes;
            }

            /// <summary>
            /// Decodes two characters at a time; an odd-length string throws on its last character
            /// and non-hex text throws a FormatException.
            /// </summary>
            static IEnumerable<byte> AsciiHexToBytes(string data)
            {
                for (int i = 0; i < data.Length; i += 2)
                {
                    yield return byte.Parse(data.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
                }
            }
        }

        public class RtuModbusFrameEncoder : IModbusFrameEncoder
        {
            public byte[] BuildRequest(int address, byte[] pdu)
            {
                // Address byte, PDU, then two CRC bytes; the CRC covers the address and PDU.
                var frame = new byte[pdu.Length + 3];
                frame[0] = (byte)address;
                Array.Copy(pdu, 0, frame, 1, pdu.Length);
                var crc = Crc16(frame, 0, frame.Length - 2);
                frame[frame.Length - 2] = (byte)((crc >> 8) & 0xff);
                frame[frame.Length - 1] = (byte)((crc >> 0) & 0xff);
                return frame;
            }

            public byte[] ReadRequestResponse(Stream stream, ModbusFunctionCode funcCode)
            {
                List<byte> frame = new List<byte>(2);
                var addr = stream.ReadByte();
                frame.Add((byte)addr);
                var code = stream.ReadByte();
                frame.Add((byte)code);
                // An exception reply carries one exception-code byte after the function code.
                if (code >= 0x80)
                {
                    var ec = stream.ReadByte();
                    frame.Add((byte)ec);
                }
                else
                {
                    // A normal reply's data length depends on the function: one status byte, four
                    // bytes for diagnostics or the event counter, a counted block for register
                    // reads, and an echoed address plus value or count for writes. Codes not
                    // listed here add no data before the CRC is read.
                    switch ((ModbusFunctionCode)(byte)code)
                    {
                        case ModbusFunctionCode.ReadExceptionStatus: frame.AddRange(ReadFully(stream, 1)); break;
                        case ModbusFunctionCode.Diagnostic: frame.AddRange(ReadFully(stream, 4)); break;
                        case ModbusFunctionCode.GetComEventCounter: frame.AddRange(ReadFully(stream, 4)); break;

                        case ModbusFunctionCode.ReadHoldingRegisters:
                            {
                                var byteCount = stream.ReadByte();
                                if (byteCount <= 0)
                                {
                                    throw new DeviceException("Invalid byte count for " + code + " function response.");
                                }
                                frame.Add((byte)byteCount);
                                frame.AddRange(ReadFully(stream, byteCount));
                            }
                            break;

                        case ModbusFunctionCode.WriteSingleRegister:
                            frame.AddRange(ReadFully(stream, 2));
                            frame.AddRange(ReadFully(stream, 2));
                            break;

                        case ModbusFunctionCode.WriteMultipleRegisters:
                            frame.AddRange(ReadFully(stream, 2));
                            frame.AddRange(ReadFully(stream, 2));
                            break;
                    }
                }
                // The two CRC bytes are combined with the first byte received as the high byte,
                // which matches the byte-swapped result of Crc16 over the frame.
                byte[] bytes = new byte[2];
                bytes[0] = (byte)stream.ReadByte();
                bytes[1] = (byte)stream.ReadByte();

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytes);
                }
                var respCrc = BitConverter.ToUInt16(bytes, 0);
                var frameA = frame.ToArray();
                var calcCrc = Crc16(frameA, 0, frameA.Length);
                if (calcCrc != respCrc)
                {
                    throw new DeviceException("Failed checksum validation");
                }
                return frameA;
            }

        }

        /// <summary>
        /// TCP frames carry a seven-byte header and no checksum, so neither direction computes one.
        /// </summary>
        public class Tcp : IModbusFrameEncoder
        {
            public byte[] BuildRequest(int address, byte[] pdu)
            {
                return BuildRequest(address, pdu, 0, 0);
            }

            /// <summary>
            /// Header is transaction id, protocol id and length, each big-endian, then the unit
            /// address; length counts the address plus the PDU, so a 5-byte PDU gives length 6 and
            /// a 12-byte frame.
            /// </summary>
            public byte[] BuildRequest(int address, byte[] pdu, int txId, int protocolId)
            {
                var frame = new byte[pdu.Length + 7];

                var length = pdu.Length + 1;

                frame[0] = (byte)((txId >> 8) & 0xff);
                frame[1] = (byte)((txId >> 0) & 0xff);
                frame[2] = (byte)((protocolId >> 8) & 0xff);
                frame[3] = (byte)((protocolId >> 0) & 0xff);
                frame[4] = (byte)((length >> 8) & 0xff);
                frame[5] = (byte)((length >> 0) & 0xff);
                frame[6] = (byte)address;

                Array.Copy(pdu, 0, frame, 7, pdu.Length);
                return frame;
            }

            public byte[] ReadRequestResponse(Stream stream, ModbusFunctionCode funcCode)
            {
                List<byte> frame = new List<byte>(2);
                var bytes = new byte[2];
                // Six header bytes are consumed; only the last pair, the length field, survives in
                // bytes.
                bytes[0] = (byte)stream.ReadByte();
                bytes[1] = (byte)stream.ReadByte();
                bytes[0] = (byte)stream.ReadByte();
                bytes[1] = (byte)stream.ReadByte();
                bytes[0] = (byte)stream.ReadByte();
                bytes[1] = (byte)stream.ReadByte();
                var length = (bytes[0] << 8) | bytes[1];
                var addr = stream.ReadByte();
                frame.Add((byte)addr);
                var code = stream.ReadByte();
                frame.Add((byte)code);
                if (code >= 0x80)
                {
                    var ec = stream.ReadByte();
                    frame.Add((byte)ec);
                }
                else
                {
                    switch ((ModbusFunctionCode)(byte)code)
                    {
                        // For these functions the data length comes from the header length minus
                        // the address and function code bytes already read.
                        case ModbusFunctionCode.ReadExceptionStatus: frame.AddRange(ReadFully(stream, length - 2)); break;
                        case ModbusFunctionCode.Diagnostic: frame.AddRange(ReadFully(stream, length - 2)); break;
                        case ModbusFunctionCode.GetComEventCounter: frame.AddRange(ReadFully(stream, length - 2)); break;

                        case ModbusFunctionCode.ReadHoldingRegisters:
                            {
                                var byteCount = stream.ReadByte();
                                if (byteCount <= 0)
                                {
                                    throw new DeviceException("Invalid byte count for " + code + " function response.");
                                }
                                frame.Add((byte)byteCount);
                                frame.AddRange(ReadFully(stream, byteCount));
                            }
                            break;

                        case ModbusFunctionCode.WriteSingleRegister:
                            frame.AddRange(ReadFully(stream, 2));
                            frame.AddRange(ReadFully(stream, 2));
                            break;

                        case ModbusFunctionCode.WriteMultipleRegisters:
                            frame.AddRange(ReadFully(stream, 2));
                            frame.AddRange(ReadFully(stream, 2));
                            break;
                    }
                }
                // The header is not included in the returned frame, which starts at the address
                // like the other encoders' results.
                var frameA = frame.ToArray();
                return frameA;
            }
        }
    }
}
