/*
 * Reads and writes controller settings as fixed blocks of holding registers on the device at the
 * given Modbus address, with each setting exposed as a read method and a write method. Every call
 * makes the same round trip: it builds a PDU from a start register and a register count, wraps it
 * for the device address with ModbusEncoder.BuildRequest, and writes it to the inherited Stream.
 * It then blocks in ReadRequestResponse until the reply with the expected function code arrives,
 * and passes that reply to ModbusHelper. Values travel high byte first, so on a little-endian host
 * the bytes from BitConverter are reversed before sending and again after receiving. The Stream is
 * the only state these methods share, and each call expects to have it to itself from writing the
 * request until reading the reply.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using Peldenor.Devices;

namespace Peldenor.Devices.Products.Platinum {
    public partial class PlatinumModbusProtocol : StreamProtocolBase {

        /// <summary>
        /// Reads registers 0x2D6 and 0x2D7 as one signed 32-bit value, high register first. On a
        /// little-endian host, reversing all four received bytes fixes the register order and the
        /// byte order in one step. For example, wire bytes 00 00 04 D2 become D2 04 00 00, which
        /// ToInt32 reads as 1234.
        /// </summary>
        public Int32 ReadPasswordProgram(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x2D6, 0x2);
            // The address argument is the device address carried in the request frame, not a
            // register number. The register number is fixed in the PDU, so this method serves any
            // device on the link.
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            // The request must be fully written before the reply is read. No other request may be
            // sent on this Stream until the reply arrives, or replies would be matched to the
            // wrong request.
            Stream.Write(request, 0, request.Length);
            // The expected function code lets the encoder check that the reply belongs to a read
            // request. Timeouts, exception replies and mismatches are handled there or in the
            // stream; this method does nothing about them.
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            // Values holds the data bytes of the reply. Array.Reverse below works in place over
            // the whole array, so the decode expects Values to hold exactly the 4 bytes of the two
            // requested registers.
            var values = responseObj.Values;
            // On a big-endian host the bytes are already in wire order, so the reversal is skipped
            // and ToInt32 reads them directly.
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            // After the reversal, offset 0 holds the least significant byte, which is the order a
            // little-endian BitConverter expects.
            var value = BitConverter.ToInt32(values, 0);
            return value;
        }

        /// <summary>
        /// Writes the value to the same two registers, starting at 0x2D6, that ReadPasswordProgram
        /// decodes, so a value written here reads back unchanged. For example, 1234 is 0x000004D2.
        /// GetBytes gives D2 04 00 00 on a little-endian host, and the reversal makes it 00 00 04
        /// D2, so register 0x2D6 receives 0x0000 and 0x2D7 receives 0x04D2.
        /// </summary>
        public void WritePasswordProgram(int address, Int32 value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            // The register count 2 must match the 4 bytes in valueBytes, at 2 bytes per register.
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x2D6, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            // Writes always use the multiple-register function code, even when only one register
            // is written, so the reply is checked against that code.
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // The result of interpreting the reply is not kept. The write counts as done once this
            // call returns normally.
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads the single register 0x2E0 as a signed 16-bit mode value. On a little-endian host
        /// the two bytes swap: wire bytes 01 2C become 2C 01, which ToInt16 reads as 300. Because
        /// the value is signed, wire bytes FF FF come back as -1.
        /// </summary>
        public Int16 ReadSetpointOneMode(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x2E0, 0x1);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            // Reversing two bytes is a plain byte swap. The decode still expects Values to hold
            // exactly the 2 bytes of one register.
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            var value = BitConverter.ToInt16(values, 0);
            return value;
        }

        /// <summary>
        /// Writes the mode to the single register 0x2E0. An Int16 always gives exactly 2 bytes, so
        /// the count of 1 and the byte array always agree.
        /// </summary>
        public void WriteSetpointOneMode(int address, Int16 value) {
            // A negative mode is sent in two's complement: -1 goes out as FF FF.
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x2E0, 0x1, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads registers 0x2E2 and 0x2E3 as an IEEE 754 single-precision float, high register
        /// first. For example, wire bytes 3F 80 00 00 reverse to 00 00 80 3F, which ToSingle
        /// decodes as 1.0.
        /// </summary>
        public Single ReadAbsoluteSetpointOne(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x2E2, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes the float to the same two registers. For example, 1.0 goes out as 3F 80 00 00, so
        /// 0x2E2 holds 0x3F80 and 0x2E3 holds 0x0000.
        /// </summary>
        public void WriteAbsoluteSetpointOne(int address, Single value) {
            // GetBytes keeps the float's bit pattern as it is. No range check is made, so any
            // float, including NaN or infinity, is sent as its bits.
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x2E2, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Setpoint two uses setpoint one's layout shifted by 8 registers: the mode is at 0x2E8
        /// instead of 0x2E0, and the absolute value is at 0x2EA instead of 0x2E2. It is decoded as
        /// a signed 16-bit value, like ReadSetpointOneMode.
        /// </summary>
        public Int16 ReadSetpointTwoMode(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x2E8, 0x1);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            var value = BitConverter.ToInt16(values, 0);
            return value;
        }

        /// <summary>
        /// Writes one register at 0x2E8. Nothing ties this constant to the one in
        /// ReadSetpointTwoMode, so the two must be changed together.
        /// </summary>
        public void WriteSetpointTwoMode(int address, Int16 value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x2E8, 0x1, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads registers 0x2EA and 0x2EB as a float. They end just below the deviation setpoint
        /// at 0x2EC, so a larger count would read into it.
        /// </summary>
        public Single ReadAbsoluteSetpointTwo(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x2EA, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes registers 0x2EA and 0x2EB with the same high-register-first float encoding as
        /// WriteAbsoluteSetpointOne.
        /// </summary>
        public void WriteAbsoluteSetpointTwo(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x2EA, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads the deviation setpoint from registers 0x2EC and 0x2ED as a float. In these
        /// methods, only setpoint two has a deviation value.
        /// </summary>
        public Single ReadDeviationSetpointTwo(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x2EC, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            // The reversal turns the big-endian wire order into host order for ToSingle, which
            // reads the four bytes starting at offset 0.
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes registers 0x2EC and 0x2ED, high register first. This value and the absolute
        /// setpoint two are sent as separate requests, so setting both takes two round trips.
        /// </summary>
        public void WriteDeviationSetpointTwo(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x2EC, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// The Db4to20 block starts at 0x300. It holds one 16-bit ManualLive register, then four
        /// floats at 0x302, 0x304, 0x306 and 0x308, each two registers wide, so the block ends at
        /// 0x309. The Db0to24, Db10Volt and Db1Volt blocks repeat this layout at 0x320, 0x340 and
        /// 0x360, 0x20 apart. Here ManualLive is read as a signed 16-bit value.
        /// </summary>
        public Int16 ReadDb4to20ManualLive(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x300, 0x1);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            var value = BitConverter.ToInt16(values, 0);
            return value;
        }

        /// <summary>
        /// Writes the single ManualLive register at 0x300 as one big-endian 16-bit value.
        /// </summary>
        public void WriteDb4to20ManualLive(int address, Int16 value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x300, 0x1, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Reading1 of the Db4to20 block from registers 0x302 and 0x303 as a float.
        /// </summary>
        public Single ReadDb4to20Reading1(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x302, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Reading1 at 0x302. Each value in the block is written by its own request, so
        /// updating several values takes several round trips. If a later request fails, the values
        /// already written stay on the device.
        /// </summary>
        public void WriteDb4to20Reading1(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x302, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Input1 of the Db4to20 block from registers 0x304 and 0x305 as a float.
        /// </summary>
        public Single ReadDb4To20Input1(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x304, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Input1 to registers 0x304 and 0x305. For example, 2.5 is 0x40200000 and goes out
        /// as 40 20 00 00.
        /// </summary>
        public void WriteDb4To20Input1(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x304, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Reading2 of the Db4to20 block from registers 0x306 and 0x307 as a float.
        /// </summary>
        public Single ReadDb4to20Reading2(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x306, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Reading2 to registers 0x306 and 0x307, high register first.
        /// </summary>
        public void WriteDb4to20Reading2(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x306, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Input2 from registers 0x308 and 0x309, the last two registers of the Db4to20
        /// block.
        /// </summary>
        public Single ReadDb4To20Input2(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x308, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Input2 to registers 0x308 and 0x309. Nothing after 0x309 is written by this
        /// block's methods.
        /// </summary>
        public void WriteDb4To20Input2(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x308, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// The Db0to24 block repeats the Db4to20 layout at an offset of 0x20. ManualLive is a
        /// single signed register at 0x320, read here.
        /// </summary>
        public Int16 ReadDb0to24ManualLive(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x320, 0x1);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            var value = BitConverter.ToInt16(values, 0);
            return value;
        }

        /// <summary>
        /// Writes ManualLive at 0x320 as one register; the count of 1 matches the 2 bytes of the
        /// Int16.
        /// </summary>
        public void WriteDb0to24ManualLive(int address, Int16 value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x320, 0x1, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Reading1 of the Db0to24 block from registers 0x322 and 0x323 as a float.
        /// </summary>
        public Single ReadDb0to24Reading1(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x322, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Reading1 to registers 0x322 and 0x323. Writing to 0x302 instead would change the
        /// Db4to20 block, so the 0x20 offset matters.
        /// </summary>
        public void WriteDb0to24Reading1(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x322, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Input1 of the Db0to24 block from registers 0x324 and 0x325 as a float.
        /// </summary>
        public Single ReadDb0to24Input1(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x324, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Input1 to registers 0x324 and 0x325 with the same big-endian float encoding as
        /// the other writes.
        /// </summary>
        public void WriteDb0to24Input1(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x324, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Reading2 of the Db0to24 block from registers 0x326 and 0x327.
        /// </summary>
        public Single ReadDb0to24Reading2(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x326, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Reading2 to registers 0x326 and 0x327.
        /// </summary>
        public void WriteDb0to24Reading2(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x326, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Input2 from registers 0x328 and 0x329, the end of the Db0to24 block.
        /// </summary>
        public Single ReadDb0to24Input2(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x328, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Input2 to registers 0x328 and 0x329.
        /// </summary>
        public void WriteDb0to24Input2(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x328, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// The Db10Volt block starts at 0x340, 0x40 above the Db4to20 block. ManualLive is its
        /// single signed register, read here.
        /// </summary>
        public Int16 ReadDb10VoltManualLive(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x340, 0x1);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            var value = BitConverter.ToInt16(values, 0);
            return value;
        }

        /// <summary>
        /// Writes the Db10Volt ManualLive register at 0x340. For example, 1000 is 0x03E8 and goes
        /// out as 03 E8.
        /// </summary>
        public void WriteDb10VoltManualLive(int address, Int16 value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x340, 0x1, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Reading1 of the Db10Volt block from registers 0x342 and 0x343 as a float.
        /// </summary>
        public Single ReadDb10VoltReading1(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x342, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Reading1 to registers 0x342 and 0x343.
        /// </summary>
        public void WriteDb10VoltReading1(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x342, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Input1 of the Db10Volt block from registers 0x344 and 0x345.
        /// </summary>
        public Single ReadDb10VoltInput1(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x344, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Input1 to registers 0x344 and 0x345.
        /// </summary>
        public void WriteDb10VoltInput1(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x344, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Reading2 of the Db10Volt block from registers 0x346 and 0x347.
        /// </summary>
        public Single ReadDb10VoltReading2(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x346, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Reading2 to registers 0x346 and 0x347.
        /// </summary>
        public void WriteDb10VoltReading2(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x346, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Input2 from registers 0x348 and 0x349, the end of the Db10Volt block.
        /// </summary>
        public Single ReadDb10VoltInput2(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x348, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }

        /// <summary>
        /// Writes Input2 to registers 0x348 and 0x349.
        /// </summary>
        public void WriteDb10VoltInput2(int address, Single value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x348, 0x2, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// The Db1Volt block starts at 0x360, following the same 0x20 spacing. ManualLive is its
        /// single signed register, read here.
        /// </summary>
        public Int16 ReadDb1VoltManualLive(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x360, 0x1);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }
            var value = BitConverter.ToInt16(values, 0);
            return value;
        }

        /// <summary>
        /// Writes the Db1Volt ManualLive register at 0x360.
        /// </summary>
        public void WriteDb1VoltManualLive(int address, Int16 value) {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(valueBytes);
            }
            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x360, 0x1, valueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads Reading1 of the Db1Volt block from registers 0x362 and 0x363 as a float, using the
        /// same reverse-then-ToSingle decode as the other float reads.
        /// </summary>
        public Single ReadDb1VoltReading1(int address) {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x362, 0x2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseObj = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
            var values = responseObj.Values;
            if (BitConverter.IsLittleEndian) {
                Array.Reverse(values);
            }

            var value = BitConverter.ToSingle(values, 0);
            return value;
        }
    }
}
