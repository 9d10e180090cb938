/*
 * Reads and writes the settings of outputs 6, 7 and 8 on a controller by exchanging Modbus
 * holding-register requests over the shared Stream. Every method follows the same path. It builds
 * a PDU for a fixed start register and count, then wraps it with the device address through
 * ModbusEncoder.BuildRequest and writes it to Stream. It then reads back the response for the
 * expected function code and either decodes it or only checks it. Register bytes travel high byte
 * first, so they are reversed on little-endian hosts before BitConverter converts them; a short
 * takes one register and a float takes two. Each call is one complete request and reply, so calls
 * must not overlap on the same Stream.
 */
using System;
using System.Linq;
using System.Text;

namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        #region Output 6

        /// <summary>
        /// Reads output 6's on/off deadband as one 32-bit float held in registers 1190 and 1191.
        /// Output 6's block sits 32 registers below output 7's, so 1190 lines up with output 7's
        /// deadband at 1222.
        /// </summary>
        public float ReadOutput6OnOffDeadband(int address)
        {
            // Start register 1190, count 2: a float needs four bytes, which is two 16-bit
            // registers. Asking for one register would leave too few bytes for ToSingle below, and
            // it would throw.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1190, 2);

            // The address argument is the device address on the link, not a register number; it
            // goes only into the request frame, while the register number is already inside pdu.
            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            // Writing the whole request before reading keeps request and reply in step. Nothing in
            // this method locks Stream, so callers must not start another request on it until this
            // one returns. If Write throws, no reply is read and the exception leaves the method.
            Stream.Write(request, 0, request.Length);

            // The function code passed here is the one the reply is expected to carry; reads and
            // writes pass different codes, so copying a method means changing this argument too.
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            // The decoded response exposes the register data as Values, which is used next; the
            // byte count and other reply fields are not needed here.
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            // Register data arrives high byte first. Reversing all four bytes on a little-endian
            // host gives BitConverter its expected order and also makes the lower-numbered
            // register the high word. For example, bytes 3F 80 00 00 from registers 1190 and 1191
            // become 00 00 80 3F, which decodes as 1.0.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            // ToSingle reads the first four bytes of the reversed array, so the result is right
            // only when Values holds exactly the two requested registers.
            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes output 6's deadband as a float spread over registers 1190 and 1191, in the same
        /// layout ReadOutput6OnOffDeadband decodes, so a value written here reads back unchanged.
        /// </summary>
        public void WriteOutput6OnOffDeadband(int address, float value)
        {
            // GetBytes yields the float's bytes in host order; for 1.0 on a little-endian host
            // that is 00 00 80 3F.
            byte[] buffer = BitConverter.GetBytes(value);

            // Reversing turns 00 00 80 3F into 3F 80 00 00, so register 1190 receives 0x3F80 and
            // 1191 receives 0x0000. This step undoes the read method's reversal, and skipping it
            // would store the words swapped.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            // The count of 2 must match the four bytes in buffer; both halves of the float travel
            // in a single request.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1190, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            // Write replies are read with the WriteMultipleRegisters code. That code is used here
            // even for settings that fit in one register.
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 6's output range as a signed 16-bit value from the single register 1192,
        /// which corresponds to output 7's range at 1224.
        /// </summary>
        public short ReadOutput6OutputRange(int address)
        {
            // Count 1 yields two data bytes, exactly what ToInt16 consumes.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1192, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            // Swapping the two bytes turns the wire's high-first order into host order: bytes 01
            // 2C become 2C 01 and decode as 300.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            // The register is read as signed, so a raw 0xFFFF comes back as -1 rather than 65535.
            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the output range to register 1192 through a multiple-register write with a count
        /// of one.
        /// </summary>
        public void WriteOutput6OutputRange(int address, short value)
        {
            // GetBytes on a short always yields two bytes, matching the one-register count below.
            // For 300 a little-endian host gives 2C 01, and the reversal sends 01 2C.
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            // Register 1192 and count 1 here must stay identical to those in
            // ReadOutput6OutputRange, or the read and write would address different settings.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1192, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            // The method returns nothing, so a caller learns of a rejected or garbled write only
            // through an exception raised by these helpers.
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads the first retransmission reading point for output 6, a float at 1194 and 1195. The
        /// four retransmission values of an output occupy consecutive register pairs, here 1194,
        /// 1196, 1198 and 1200.
        /// </summary>
        public float ReadOutput6RetransmissionReading1(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1194, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            // The same whole-array reversal as the deadband read applies, so the float's high word
            // comes from register 1194.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the reading point at 1194 and 1195; only this one float changes, and the
        /// neighbouring points from 1196 onward are left as they are.
        /// </summary>
        public void WriteOutput6RetransmissionReading1(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            // Start 1194 with count 2 covers exactly 1194 and 1195; an odd start here would split
            // two neighbouring floats.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1194, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 6's first retransmission output value, a float at 1196 and 1197, decoded
        /// exactly like the deadband.
        /// </summary>
        public float ReadOutput6RetransmissionOutput1(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1196, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the float at 1196 and 1197; the byte reversal puts its high word in 1196,
        /// matching the read.
        /// </summary>
        public void WriteOutput6RetransmissionOutput1(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1196, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 6's second retransmission reading point, a float at 1198 and 1199.
        /// </summary>
        public float ReadOutput6RetransmissionReading2(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1198, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the second reading point to 1198 and 1199 in one request.
        /// </summary>
        public void WriteOutput6RetransmissionReading2(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1198, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads the second retransmission output point at 1200 and 1201, the highest pair output 6
        /// uses here; output 7's block begins at 1216.
        /// </summary>
        public float ReadOutput6RetransmissionOutput2(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1200, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the float at 1200 and 1201, the last of output 6's four retransmission values.
        /// </summary>
        public void WriteOutput6RetransmissionOutput2(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1200, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }



        #endregion

        #region Output 7

        /// <summary>
        /// Reads output 7's hardware type from register 1216, the first register of its block; this
        /// class has no write method for it, so the value is only ever read here.
        /// </summary>
        public short ReadOutput7HWType(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1216, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            // For a one-register reply the reversal is a plain two-byte swap, for example 00 03
            // becoming 03 00 so that ToInt16 yields 3.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Reads output 7's mode from register 1217; the same offset in output 8's block is 1249,
        /// 32 registers higher.
        /// </summary>
        public short ReadOutput7Mode(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1217, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes output 7's mode to register 1217. Whatever short is given is sent unchanged,
        /// because no range check is made before the request is built.
        /// </summary>
        public void WriteOutput7Mode(int address, short value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1217, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's on/off action as one signed register at 1218.
        /// </summary>
        public short ReadOutput7OnOffAction(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1218, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the on/off action to 1218; the reply must carry WriteMultipleRegisters, the same
        /// code as the two-register writes.
        /// </summary>
        public void WriteOutput7OnOffAction(int address, short value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1218, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads the setpoint as a single signed register at 1219, so it holds whole numbers from
        /// -32768 to 32767, unlike the float pulse length and deadband next to it.
        /// </summary>
        public short ReadOutput7Setpoint(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1219, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// The setpoint parameter is a short, so only values from -32768 to 32767 can be passed;
        /// the value goes to register 1219 as given.
        /// </summary>
        public void WriteOutput7Setpoint(int address, short value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1219, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's pulse length as a float in registers 1220 and 1221, the first
        /// two-register value in its block.
        /// </summary>
        public float ReadOutput7PulseLength(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1220, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            // A reply carrying fewer than four bytes makes ToSingle throw instead of returning a
            // partial value.
            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the pulse length to 1220 and 1221; a single request carries both registers, so
        /// the high word lands in 1220.
        /// </summary>
        public void WriteOutput7PulseLength(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1220, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's deadband from 1222 and 1223; subtracting the 32-register block stride
        /// gives output 6's 1190, and adding it gives output 8's 1254.
        /// </summary>
        public float ReadOutput7OnOffDeadband(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1222, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the deadband float to 1222 and 1223 using the same reversal as the other float
        /// writes.
        /// </summary>
        public void WriteOutput7OnOffDeadband(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1222, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's output range from the single register 1224. No method here uses 1225,
        /// and the next float starts at 1226.
        /// </summary>
        public short ReadOutput7OutputRange(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1224, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the output range to 1224 as one register. It sits two registers after the
        /// deadband pair, not inside it.
        /// </summary>
        public void WriteOutput7OutputRange(int address, short value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1224, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's first retransmission reading point, a float at 1226 and 1227, which is
        /// output 6's 1194 plus 32.
        /// </summary>
        public float ReadOutput7RetransmissionReading1(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1226, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the float at 1226 and 1227; the neighbouring retransmission points are not
        /// touched.
        /// </summary>
        public void WriteOutput7RetransmissionReading1(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1226, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's first retransmission output value at 1228 and 1229.
        /// </summary>
        public float ReadOutput7RetransmissionOutput1(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1228, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the first retransmission output value to 1228 and 1229.
        /// </summary>
        public void WriteOutput7RetransmissionOutput1(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1228, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's second retransmission reading point at 1230 and 1231.
        /// </summary>
        public float ReadOutput7RetransmissionReading2(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1230, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the second reading point to 1230 and 1231 in one two-register request.
        /// </summary>
        public void WriteOutput7RetransmissionReading2(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1230, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 7's second retransmission output value at 1232 and 1233, the highest
        /// register pair in its block here.
        /// </summary>
        public float ReadOutput7RetransmissionOutput2(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1232, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the float at 1232 and 1233; together with the reading at 1230 it sets the second
        /// retransmission point.
        /// </summary>
        public void WriteOutput7RetransmissionOutput2(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1232, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }


        #endregion

        #region Output 8

        /// <summary>
        /// Reads output 8's hardware type from register 1248, which is output 7's 1216 plus 32;
        /// like output 7's, it has only a read method here.
        /// </summary>
        public short ReadOutput8HWType(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1248, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Reads output 8's mode from register 1249 as a signed short.
        /// </summary>
        public short ReadOutput8Mode(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1249, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes output 8's mode to 1249. Register and count must match ReadOutput8Mode so that
        /// the value reads back unchanged.
        /// </summary>
        public void WriteOutput8Mode(int address, short value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1249, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 8's on/off action from register 1250.
        /// </summary>
        public short ReadOutput8OnOffAction(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1250, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes output 8's on/off action to 1250 as a one-register multiple write.
        /// </summary>
        public void WriteOutput8OnOffAction(int address, short value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1250, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 8's setpoint from the single signed register 1251.
        /// </summary>
        public short ReadOutput8Setpoint(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1251, 1);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            short newValue = BitConverter.ToInt16(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the setpoint to 1251 with the two bytes swapped into high-first order, so that
        /// 300 is sent as 01 2C.
        /// </summary>
        public void WriteOutput8Setpoint(int address, short value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1251, 1, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 8's pulse length as a float from 1252 and 1253.
        /// </summary>
        public float ReadOutput8PulseLength(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1252, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes the pulse length to 1252 and 1253; the reversed bytes put the high word in 1252.
        /// </summary>
        public void WriteOutput8PulseLength(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1252, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads output 8's deadband from 1254 and 1255, at the same offset as output 7's 1222.
        /// </summary>
        public float ReadOutput8OnOffDeadband(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1254, 2);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);


            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);


            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response);


            byte[] buffer = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            float newValue = BitConverter.ToSingle(buffer, 0);

            return newValue;
        }

        /// <summary>
        /// Writes output 8's deadband to 1254 and 1255. As with every write here, success means
        /// only that the helpers accepted the reply, because nothing reads the register back.
        /// </summary>
        public void WriteOutput8OnOffDeadband(int address, float value)
        {
            byte[] buffer = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(buffer);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1254, 2, buffer);

            byte[] request = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(request, 0, request.Length);

            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Parse response
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        #endregion
    }
}
