/*
 * Each public method here does one blocking request-and-response exchange with the controller at
 * the given address, reading or writing a fixed block of holding registers. A read builds a
 * read-holding-registers PDU and wraps it with ModbusEncoder.BuildRequest. It then writes the
 * frame to the shared Stream, waits for the reply through ReadRequestResponse, and turns the
 * returned bytes into an Int16 or a float. A write converts the value to big-endian bytes first,
 * sends a write-multiple-registers PDU and checks the reply the same way. One-register settings
 * are Int16 and two-register settings are floats, so float addresses step by two. The alarm
 * settings repeat in blocks 0x20 registers apart, so Alarm 2 at 0x0520 mirrors Alarm 1 at 0x0500.
 */
using System;
using System.Linq;
using System.Text;
using Peldenor.Devices;

namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        #region ReadOutput8OutputRange
        /// <summary>
        /// Reads the one-register Int16 at 0x04E8 from the controller at address and returns it as
        /// stored, with no scaling. Nothing here catches exceptions, so a failure in the stream or
        /// in the response helpers passes straight to the caller.
        /// </summary>
        public Int16 ReadOutput8OutputRange(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // Start register 0x04E8 and count 1 mean one 16-bit register, so the reply should
            // carry two data bytes.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x04E8, 0x1);
            // The caller's address picks which controller on the serial link answers. BuildRequest
            // frames the PDU with it, since a Modbus PDU holds only the function code and its
            // data.
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            // The whole frame goes out before any reply is read. No lock is taken, so two calls on
            // the same instance at once would mix their frames on the shared Stream.
            Stream.Write(request, 0, request.Length);
            // Reads the reply from the same Stream, telling the helper which function code the
            // request used. This is the method's only wait for the device.
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Turns the reply into a ReadRegistersResponse, of which only the Values bytes are
            // used below.
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            // The register bytes arrive high byte first, as Modbus sends them.
            byte[] data = readRegistersResponse.Values;
            // BitConverter reads in host order, so on a little-endian host the big-endian bytes
            // are flipped first. For example, a register holding 0x012C arrives as {0x01, 0x2C},
            // is reversed to {0x2C, 0x01} and reads as 300. The whole array is reversed, so this
            // relies on data holding just this register's two bytes.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            // ToInt16 takes bytes 0 and 1 and throws if data holds fewer than two. The value is
            // signed, so a register of 0xFFFF reads as -1.
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteOutput8OutputRange
        /// <summary>
        /// Writes value into the one register at 0x04E8, the register ReadOutput8OutputRange reads,
        /// and returns once the reply has been checked.
        /// </summary>
        public void WriteOutput8OutputRange(int address, Int16 value)
        {
            // GetBytes yields two bytes in host order. A negative value goes out as its two's
            // complement, so -1 is sent as 0xFFFF.
            byte[] valueData = BitConverter.GetBytes(value);
            // Flips to big-endian on a little-endian host: 300 gives {0x2C, 0x01} from GetBytes
            // and {0x01, 0x2C} after the reversal, high byte first as the register expects.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // Count 1 must match the two bytes in valueData, since one register carries exactly
            // one Int16.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x04E8, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            // Unlike the read request, this frame also carries the value bytes.
            Stream.Write(request, 0, request.Length);
            // The expected function code is write-multiple-registers even for a single register,
            // matching the PDU built above.
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // Called only for its checks of the reply and nothing is taken from it, so the
            // method's only result is returning without an exception.
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadOutput8RetransmissionReading1
        /// <summary>
        /// Reads the float held in the register pair 0x04EA-0x04EB. The range setting at 0x04E8
        /// takes one register, yet this value starts two higher, and no method here touches 0x04E9.
        /// </summary>
        public float ReadOutput8RetransmissionReading1(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // Count 2 because a 32-bit float spans two 16-bit registers, so the reply should carry
            // four data bytes.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x4EA, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            // Reversing all four bytes treats the pair as one big-endian value, with the first
            // register as the high word.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            // For example, registers 0x3F80 then 0x0000 arrive as {0x3F, 0x80, 0x00, 0x00},
            // reverse to {0x00, 0x00, 0x80, 0x3F} and read as 1.0f. ToSingle throws if fewer than
            // four bytes are present.
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteOutput8RetransmissionReading1
        /// <summary>
        /// Writes value as a float into 0x04EA-0x04EB, the pair ReadOutput8RetransmissionReading1
        /// reads back.
        /// </summary>
        public void WriteOutput8RetransmissionReading1(int address, float value)
        {
            // GetBytes gives the four IEEE 754 bytes of the float in host order. NaN and
            // infinities pass through as their bit patterns, with no range check here.
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // Count 2 goes with the four bytes of valueData: 1.0f is sent as register 0x3F80 then
            // 0x0000, high word first.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x4EA, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadOutput8RetransmissionOutput1
        /// <summary>
        /// Reads the float at 0x04EC-0x04ED, the pair directly after the one
        /// ReadOutput8RetransmissionReading1 uses.
        /// </summary>
        public float ReadOutput8RetransmissionOutput1(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x04EC = 0x04EA + 2, because the previous float fills both 0x04EA and 0x04EB.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x4EC, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteOutput8RetransmissionOutput1
        /// <summary>
        /// Uses the same register pair and byte order as ReadOutput8RetransmissionOutput1, so the
        /// two methods agree on the layout.
        /// </summary>
        public void WriteOutput8RetransmissionOutput1(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // For example, 25.5f is 0x41CC0000 and goes out as register 0x41CC then 0x0000.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x4EC, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadOutput8RetransmissionReading2
        /// <summary>
        /// Reads the float at 0x04EE-0x04EF, two registers after the Output1 pair.
        /// </summary>
        public float ReadOutput8RetransmissionReading2(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // Decode example: registers 0xC120 then 0x0000 come back as {0xC1, 0x20, 0x00, 0x00}
            // and read as -10.0f once reversed on a little-endian host.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x04EE, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteOutput8RetransmissionReading2
        /// <summary>
        /// Writes the float at 0x04EE-0x04EF. Like the other writers, it does no read-back, so
        /// confirming the stored value takes a separate call to ReadOutput8RetransmissionReading2.
        /// </summary>
        public void WriteOutput8RetransmissionReading2(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // On a big-endian host the reversal above is skipped, since GetBytes already yields
            // the high byte first.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x04EE, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadOutput8RetransmissionOutput2
        /// <summary>
        /// Reads the float at 0x04F0-0x04F1, the last of the Output8 values here. The alarm
        /// settings begin at 0x0500.
        /// </summary>
        public float ReadOutput8RetransmissionOutput2(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x04F0 follows 0x04EE by two registers, which keeps the four float settings
            // contiguous from 0x04EA to 0x04F1.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x04F0, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteOutput8RetransmissionOutput2
        /// <summary>
        /// Writes the float at 0x04F0-0x04F1 and returns after the reply is checked. A failure
        /// surfaces as an exception, since nothing here catches it.
        /// </summary>
        public void WriteOutput8RetransmissionOutput2(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // Same register pair and count as ReadOutput8RetransmissionOutput2.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x04F0, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1State
        /// <summary>
        /// Reads the Int16 at 0x0500, the first register of the Alarm 1 block. The number is
        /// returned raw, with no mapping to named states.
        /// </summary>
        public Int16 ReadAlarm1State(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // Alarm 1 settings run from 0x0500 to 0x0515: Int16 settings at 0x0500-0x0507, then
            // float pairs from 0x0508.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0500, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region ReadAlarm1Type
        /// <summary>
        /// Reads the Alarm 1 type from 0x0501 as a raw Int16 and leaves its meaning to the caller.
        /// </summary>
        public Int16 ReadAlarm1Type(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x0501 is offset 1 in the Alarm 1 block. The Alarm 2 type sits at the same offset in
            // its own block, 0x0521.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0501, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1Type
        /// <summary>
        /// Writes the Alarm 1 type to 0x0501. Any Int16 is sent as given, with no range check here.
        /// </summary>
        public void WriteAlarm1Type(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // One register at 0x0501, carrying the two big-endian bytes of value.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0501, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1Mode
        /// <summary>
        /// Reads the Alarm 1 mode register at 0x0502 as a raw Int16.
        /// </summary>
        public Int16 ReadAlarm1Mode(int address)
        {
            byte[] requestPdu;
            byte[] request;

            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0502, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1Mode
        /// <summary>
        /// Writes the Alarm 1 mode to 0x0502. For example, value 2 goes out as bytes {0x00, 0x02}.
        /// </summary>
        public void WriteAlarm1Mode(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0502, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1DisplayColor
        /// <summary>
        /// Reads the Alarm 1 display colour code from 0x0503 and returns it as stored.
        /// </summary>
        public Int16 ReadAlarm1DisplayColor(int address)
        {
            byte[] requestPdu;
            byte[] request;

            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0503, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1DisplayColor
        /// <summary>
        /// Writes the Alarm 1 display colour code to 0x0503 as one register, high byte first.
        /// </summary>
        public void WriteAlarm1DisplayColor(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0503, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1HighHighMode
        /// <summary>
        /// Reads the Int16 at 0x0504. The float offset named alongside it is stored apart, at
        /// 0x0510.
        /// </summary>
        public Int16 ReadAlarm1HighHighMode(int address)
        {
            byte[] requestPdu;
            byte[] request;

            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0504, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1HighHighMode
        /// <summary>
        /// Writes the high-high mode to 0x0504. The offset at 0x0510 is written separately by
        /// WriteAlarm1HighHighOffset, in whichever order the caller chooses.
        /// </summary>
        public void WriteAlarm1HighHighMode(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0504, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1LatchType
        /// <summary>
        /// Reads the Alarm 1 latch type from 0x0505 as a raw Int16.
        /// </summary>
        public Int16 ReadAlarm1LatchType(int address)
        {
            byte[] requestPdu;
            byte[] request;

            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0505, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1LatchType
        /// <summary>
        /// Writes the latch type to 0x0505. As with every writer here, the value is sent once, with
        /// no retry if the exchange fails.
        /// </summary>
        public void WriteAlarm1LatchType(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0505, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1ContactClosureType
        /// <summary>
        /// Reads the Alarm 1 contact closure type from 0x0506 as a raw Int16.
        /// </summary>
        public Int16 ReadAlarm1ContactClosureType(int address)
        {
            byte[] requestPdu;
            byte[] request;

            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0506, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1ContactClosureType
        /// <summary>
        /// Writes the contact closure type to 0x0506 as one big-endian register.
        /// </summary>
        public void WriteAlarm1ContactClosureType(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0506, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1PowerOnState
        /// <summary>
        /// Reads the Alarm 1 power-on state from 0x0507, the last one-register Alarm 1 setting
        /// before the float pairs.
        /// </summary>
        public Int16 ReadAlarm1PowerOnState(int address)
        {
            byte[] requestPdu;
            byte[] request;

            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0507, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1PowerOnState
        /// <summary>
        /// Writes the power-on state to 0x0507. This is the highest Int16 address in the Alarm 1
        /// block, so a two-register write here would spill into 0x0508.
        /// </summary>
        public void WriteAlarm1PowerOnState(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0507, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAbsoluteAlarm1Low
        /// <summary>
        /// Reads the Alarm 1 absolute low limit as a float from 0x0508-0x0509, the first
        /// two-register setting of the block.
        /// </summary>
        public float ReadAbsoluteAlarm1Low(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x0508 follows the eight one-register settings at 0x0500-0x0507, so the float pairs
            // start on an even address.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0508, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            // The four reversed bytes form one IEEE 754 single. For example, registers 0x42C8 then
            // 0x0000 read as 100.0f.
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteAbsoluteAlarm1Low
        /// <summary>
        /// Writes the Alarm 1 absolute low limit to 0x0508-0x0509. Nothing here checks it against
        /// the high limit at 0x050A.
        /// </summary>
        public void WriteAbsoluteAlarm1Low(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // Count 2 goes with four bytes: 100.0f leaves as register 0x42C8 then 0x0000.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0508, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAbsoluteAlarm1High
        /// <summary>
        /// Reads the Alarm 1 absolute high limit, the float at 0x050A-0x050B.
        /// </summary>
        public float ReadAbsoluteAlarm1High(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x050A = 0x0508 + 2, the pair right after the low limit.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x050A, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteAbsoluteAlarm1High
        /// <summary>
        /// Writes the absolute high limit to 0x050A-0x050B. Low and high go in separate requests,
        /// so between the two calls the controller holds the new value of one and the old value of
        /// the other.
        /// </summary>
        public void WriteAbsoluteAlarm1High(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x050A, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadDeviationAlarm1Low
        /// <summary>
        /// Reads the Alarm 1 deviation low value, a float at 0x050C-0x050D.
        /// </summary>
        public float ReadDeviationAlarm1Low(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // The deviation limits follow the absolute ones, at 0x050C and 0x050E.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x050C, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteDeviationAlarm1Low
        /// <summary>
        /// Writes the deviation low value to 0x050C-0x050D. A negative float such as -10.0f is sent
        /// as 0xC120 then 0x0000, with the sign bit in the first register.
        /// </summary>
        public void WriteDeviationAlarm1Low(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x050C, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadDeviationAlarm1High
        /// <summary>
        /// Reads the Alarm 1 deviation high value from 0x050E-0x050F.
        /// </summary>
        public float ReadDeviationAlarm1High(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // The last limit pair in the block, six registers past the absolute low limit at
            // 0x0508.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x050E, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteDeviationAlarm1High
        /// <summary>
        /// Writes the deviation high value to 0x050E-0x050F with the same two-register layout as
        /// the read.
        /// </summary>
        public void WriteDeviationAlarm1High(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x050E, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1HighHighOffset
        /// <summary>
        /// Reads the Alarm 1 high-high offset, a float at 0x0510-0x0511, apart from the Int16 mode
        /// at 0x0504.
        /// </summary>
        public float ReadAlarm1HighHighOffset(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // Two registers at 0x0510. Reading only one would leave data two bytes long, and
            // ToSingle below would throw.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0510, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1HighHighOffset
        /// <summary>
        /// Writes the high-high offset to 0x0510-0x0511, high word first.
        /// </summary>
        public void WriteAlarm1HighHighOffset(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0510, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1OnDelay
        /// <summary>
        /// Reads the Alarm 1 on delay as a float from 0x0512-0x0513. The value is returned in
        /// whatever unit the controller stores, with no conversion here.
        /// </summary>
        public float ReadAlarm1OnDelay(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x0512 follows the offset pair at 0x0510.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0512, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1OnDelay
        /// <summary>
        /// Writes the on delay to 0x0512-0x0513. Fractional values such as 0.5f are kept, since the
        /// float is sent bit for bit.
        /// </summary>
        public void WriteAlarm1OnDelay(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0512, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm1OffDelay
        /// <summary>
        /// Reads the Alarm 1 off delay, the float at 0x0514-0x0515, the highest Alarm 1 register
        /// used here.
        /// </summary>
        public float ReadAlarm1OffDelay(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x0514 = 0x0512 + 2. The Alarm 1 block ends at 0x0515, and Alarm 2 starts at 0x0520.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0514, 0x2);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            float output =  BitConverter.ToSingle(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm1OffDelay
        /// <summary>
        /// Writes the off delay to 0x0514-0x0515.
        /// </summary>
        public void WriteAlarm1OffDelay(int address, float value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0514, 0x2,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm2State
        /// <summary>
        /// Reads the Alarm 2 state from 0x0520, at the same offset in its block as ReadAlarm1State
        /// at 0x0500.
        /// </summary>
        public Int16 ReadAlarm2State(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // Alarm 2 addresses are the Alarm 1 addresses plus 0x20: 0x0500 + 0x20 = 0x0520.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0520, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region ReadAlarm2Type
        /// <summary>
        /// Reads the Alarm 2 type from 0x0521 as a raw Int16.
        /// </summary>
        public Int16 ReadAlarm2Type(int address)
        {
            byte[] requestPdu;
            byte[] request;

            // 0x0501 + 0x20 = 0x0521.
            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0521, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm2Type
        /// <summary>
        /// Writes the Alarm 2 type to 0x0521. The Alarm 1 type at 0x0501 is left unchanged.
        /// </summary>
        public void WriteAlarm2Type(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0521, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion

        #region ReadAlarm2Mode
        /// <summary>
        /// Reads the Alarm 2 mode from 0x0522, the Alarm 2 copy of the register at 0x0502.
        /// </summary>
        public Int16 ReadAlarm2Mode(int address)
        {
            byte[] requestPdu;
            byte[] request;

            requestPdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0522, 0x1);
            request = ModbusEncoder.BuildRequest(address, requestPdu);

            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream,ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(response); 

            byte[] data = readRegistersResponse.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            Int16 output =  BitConverter.ToInt16(data, 0);
            return output;
        }
        #endregion

        #region WriteAlarm2Mode
        /// <summary>
        /// Writes the Alarm 2 mode to 0x0522, the highest register written here.
        /// </summary>
        public void WriteAlarm2Mode(int address, Int16 value)
        {
            byte[] valueData = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(valueData);
            byte[] requestPdu;
            byte[] request;
             
            // One register holding value's two bytes, high byte first. For example, -2 is sent as
            // {0xFF, 0xFE}.
            requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0522, 0x1,valueData);
            request = ModbusEncoder.BuildRequest(address, requestPdu);
            
            Stream.Write(request, 0, request.Length);
            byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion
    }
}
