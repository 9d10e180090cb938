/*
 * Reads and writes the settings of outputs 4 to 6 of a controller over Modbus, one setting per
 * call. Each method builds a holding-register request for a fixed start register and count, frames
 * it for the caller's device address, writes it to the shared Stream, and then reads and parses
 * the reply on that same stream. Float settings take two registers (four bytes) and 16-bit
 * settings take one. Every value crosses the wire most significant byte first, so host-order bytes
 * are reversed on little-endian machines in both directions. Output 5's block starts at 1152 and
 * output 6's at 1184, 32 registers apart, with each field at the same offset in every block;
 * output 4's fields from 1124 onward fit that pattern with a block start of 1120. Calls on one
 * instance must not overlap, because each reply is read right after its request on the shared
 * stream.
 */
using System;
using System.Linq;
using System.Text;
using Peldenor.Devices;

namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        #region Output 4

        /// <summary>
        /// Pulse Length 4
        /// </summary>
        public float ReadOutput4PulseLength(int address)
        {
            // Asks for two registers starting at 1124, which together hold one 32-bit float. 1124
            // is offset 4 from output 4's block start of 1120, the same offset as 1156 for output
            // 5 and 1188 for output 6.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1124, 2);
            // The caller's device address goes only into the framing; the register numbers are the
            // same for every device on the link.
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            // The whole request goes out before any reply is read. Because the reply is then read
            // from this same Stream, a second request on this instance must not start until this
            // call returns, or the replies could be paired with the wrong requests.
            this.Stream.Write(req, 0, req.Length);

            // Reads the reply for a read-holding-registers request from the stream the request was
            // written to. The method gets no result until this returns.
            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Parses the raw reply into a ReadRegistersResponse. Its Values hold the register
            // bytes in the order they arrived.
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            // Register bytes arrive most significant first, so on a little-endian host all four
            // bytes are reversed. For example, received 41 20 00 00 becomes 00 00 20 41, which
            // ToSingle reads as 0x41200000, that is 10.0. Reversing all four bytes also makes the
            // first register the high half of the float.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            // ToSingle reads four bytes from offset 0 and throws ArgumentException if Values holds
            // fewer than four.
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes registers 1124 and 1125, the pair ReadOutput4PulseLength reads, using the inverse
        /// byte handling so that a value written and then read back comes out unchanged.
        /// </summary>
        public void WriteOutput4PulseLength(int address, float value)
        {
            // GetBytes gives the float in host order; on a little-endian host, 10.0 comes out as
            // 00 00 20 41.
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            // Reversing gives wire order 41 20 00 00, the exact inverse of the reader's step.
            // Without it, the device would receive the bytes backwards and store a different
            // float.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            // The count of 2 registers matches the four bytes supplied, since Modbus carries two
            // bytes per register.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1124, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            // The device's acknowledgement is read as a write-multiple-registers reply, the same
            // function code every writer in this class expects, even for single-register writes.
            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // The parsed acknowledgement is discarded and the method returns nothing. Nothing here
            // catches exceptions, so anything raised while reading or interpreting the reply
            // passes to the caller.
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// On Off Deadband 4
        /// </summary>
        public float ReadOutput4OnOffDeadband(int address)
        {
            // The deadband float sits in 1126 and 1127, directly after the pulse length at 1124
            // and 1125.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1126, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            // Same four-byte reversal as the pulse length, so the first register received becomes
            // the float's high half.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes the deadband to 1126 and 1127, in the byte order ReadOutput4OnOffDeadband
        /// expects.
        /// </summary>
        public void WriteOutput4OnOffDeadband(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            // After this reversal, the first register sent carries the float's high half, which is
            // the half the reader treats as high.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1126, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Output Range 4
        /// </summary>
        public Int16 ReadOutput4OutputRange(int address)
        {
            // Output range is one 16-bit register at 1128, so only one register and two bytes are
            // requested.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1128, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            // With two bytes, the reversal just swaps them. Received 00 03 becomes 03 00, which
            // ToInt16 reads as 3; received FF FE reads as -2, because the value is signed.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            // ToInt16 needs at least two bytes from offset 0.
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes the single register 1128. Negative values go out in two's complement, so -2 is
        /// sent as FF FE.
        /// </summary>
        public void WriteOutput4OutputRange(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            // A count of 1 matches the two bytes that GetBytes returns for an Int16.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1128, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Reading 1 4
        /// </summary>
        public float ReadOutput4RetransmissionReading1(int address)
        {
            // The retransmission floats follow at 1130, 1132, 1134 and 1136, two registers apart.
            // Reading 1 is the first, at offset 10 from the block start.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1130, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            // Same float reversal as the other readers: the first register received becomes the
            // high half.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes the Reading 1 float to 1130 and 1131, in the byte order
        /// ReadOutput4RetransmissionReading1 decodes.
        /// </summary>
        public void WriteOutput4RetransmissionReading1(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1130, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Output 1 4
        /// </summary>
        public float ReadOutput4RetransmissionOutput1(int address)
        {
            // Retransmission Output 1 takes 1132 and 1133, directly after Reading 1.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1132, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes 1132 and 1133. The reply is parsed but not returned, so checking the stored value
        /// needs a later read.
        /// </summary>
        public void WriteOutput4RetransmissionOutput1(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1132, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Reading 2 4
        /// </summary>
        public float ReadOutput4RetransmissionReading2(int address)
        {
            // Retransmission Reading 2 takes 1134 and 1135.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1134, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes Reading 2 to 1134 and 1135, reversing the bytes the same way as the other float
        /// writers.
        /// </summary>
        public void WriteOutput4RetransmissionReading2(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1134, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Output 2 4
        /// </summary>
        public float ReadOutput4RetransmissionOutput2(int address)
        {
            // Retransmission Output 2, at 1136 and 1137, is the highest register read for output
            // 4.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1136, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes 1136 and 1137, the last pair in output 4's group.
        /// </summary>
        public void WriteOutput4RetransmissionOutput2(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1136, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        #endregion

        #region Output 5

        /// <summary>
        /// HW Type 5
        /// </summary>
        public Int16 ReadOutput5HWType(int address)
        {
            // Output 5's hardware type is the single register 1152, the start of its block. Output
            // 6's matching register, 1184, is 32 higher.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1152, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            // On a little-endian host, the two bytes are swapped so the signed value is read high
            // byte first.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }

        /// <summary>
        /// Output 5 Mode
        /// </summary>
        public Int16 ReadOutput5Mode(int address)
        {
            // Mode is at offset 1 in the block, register 1153.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1153, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes the mode register 1153. The value goes out as raw signed 16 bits with no range
        /// check here.
        /// </summary>
        public void WriteOutput5Mode(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1153, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// On Off Action 5
        /// </summary>
        public Int16 ReadOutput5OnOffAction(int address)
        {
            // On/off action is at offset 2, register 1154.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1154, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes register 1154. Like the other single-register writers, it still expects a
        /// write-multiple-registers reply.
        /// </summary>
        public void WriteOutput5OnOffAction(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1154, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Setpoint 5
        /// </summary>
        public Int16 ReadOutput5Setpoint(int address)
        {
            // Output 5's setpoint is one signed 16-bit register at 1155, not a float, so only
            // whole numbers from -32768 to 32767 fit.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1155, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// The Int16 is sent unchanged as two bytes; no scaling happens in this method.
        /// </summary>
        public void WriteOutput5Setpoint(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1155, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Pulse Length 5
        /// </summary>
        public float ReadOutput5PulseLength(int address)
        {
            // Pulse length is at 1156, offset 4 from 1152, just as 1124 is offset 4 from output
            // 4's start of 1120.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1156, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            // Reverses all four bytes on little-endian hosts, the same rule as output 4's float
            // readers.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes the float to 1156 and 1157 in high-half-first order.
        /// </summary>
        public void WriteOutput5PulseLength(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1156, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// On Off Deadband 5
        /// </summary>
        public float ReadOutput5OnOffDeadband(int address)
        {
            // Deadband is at 1158 and 1159, offset 6, just as 1126 is for output 4.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1158, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes the deadband float to 1158 and 1159.
        /// </summary>
        public void WriteOutput5OnOffDeadband(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1158, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Output Range 5
        /// </summary>
        public Int16 ReadOutput5OutputRange(int address)
        {
            // Output range is the single register 1160, offset 8, matching 1128 for output 4.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1160, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            // Two reversed bytes give a signed result, so FF FF reads as -1.
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes register 1160 as one signed 16-bit value.
        /// </summary>
        public void WriteOutput5OutputRange(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1160, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Reading 1 5
        /// </summary>
        public float ReadOutput5RetransmissionReading1(int address)
        {
            // Retransmission Reading 1 is at 1162, offset 10, matching 1130 for output 4.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1162, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes 1162 and 1163 in the same order the reader decodes.
        /// </summary>
        public void WriteOutput5RetransmissionReading1(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1162, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Output 1 5
        /// </summary>
        public float ReadOutput5RetransmissionOutput1(int address)
        {
            // Retransmission Output 1 takes 1164 and 1165.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1164, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes 1164 and 1165; a value such as 10.0 is sent as 41 20 00 00.
        /// </summary>
        public void WriteOutput5RetransmissionOutput1(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1164, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Reading 2 5
        /// </summary>
        public float ReadOutput5RetransmissionReading2(int address)
        {
            // Retransmission Reading 2 takes 1166 and 1167.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1166, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes Reading 2 to 1166 and 1167.
        /// </summary>
        public void WriteOutput5RetransmissionReading2(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1166, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Retransmission Output 2 5
        /// </summary>
        public float ReadOutput5RetransmissionOutput2(int address)
        {
            // Retransmission Output 2, at 1168 and 1169, is the highest register read for output
            // 5. It is offset 16, matching 1136 for output 4.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1168, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes 1168 and 1169, the last float in output 5's group.
        /// </summary>
        public void WriteOutput5RetransmissionOutput2(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1168, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        #endregion

        #region Output 6

        /// <summary>
        /// HW Type 6
        /// </summary>
        public Int16 ReadOutput6HWType(int address)
        {
            // Output 6's hardware type is at 1184, offset 0 of a block 32 registers above output
            // 5's.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1184, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }

        /// <summary>
        /// Output 6 Mode
        /// </summary>
        public Int16 ReadOutput6Mode(int address)
        {
            // Mode is at 1185, offset 1, like 1153 for output 5.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1185, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes register 1185 as one signed 16-bit value.
        /// </summary>
        public void WriteOutput6Mode(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1185, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// On Off Action 6
        /// </summary>
        public Int16 ReadOutput6OnOffAction(int address)
        {
            // On/off action is at 1186, offset 2.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1186, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes register 1186. The acknowledgement is read before returning, so the stream is
        /// free for the next call.
        /// </summary>
        public void WriteOutput6OnOffAction(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1186, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Setpoint 6
        /// </summary>
        public Int16 ReadOutput6Setpoint(int address)
        {
            // Output 6's setpoint is one signed 16-bit register at 1187.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1187, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Int16 val = BitConverter.ToInt16(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes 1187 as raw signed 16 bits; for example, 250 is sent as 00 FA.
        /// </summary>
        public void WriteOutput6Setpoint(int address, Int16 value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1187, 1, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        /// <summary>
        /// Pulse Length 6
        /// </summary>
        public float ReadOutput6PulseLength(int address)
        {
            // Pulse length takes 1188 and 1189, offset 4 from 1184.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1188, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse regreply = ModbusHelper.IntepretResponseReadHoldingRegsters(buffreply);
            byte[] bytes = regreply.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            float val = BitConverter.ToSingle(bytes, 0);
            return val;
        }
        /// <summary>
        /// Writes the pulse-length float to 1188 and 1189 with the same byte reversal as every
        /// other float writer.
        /// </summary>
        public void WriteOutput6PulseLength(int address, float value)
        {
            byte[] bytesToWrite = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytesToWrite);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1188, 2, bytesToWrite);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            this.Stream.Write(req, 0, req.Length);

            byte[] buffreply = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // Reading and discarding the acknowledgement ensures its bytes are not left on the
            // stream for the next request to pick up.
            ModbusHelper.IntepretResponseWriteRegsters(buffreply);
        }

        #endregion
    }
}
