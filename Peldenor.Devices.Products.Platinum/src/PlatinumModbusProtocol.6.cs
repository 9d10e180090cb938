/*
 * Each public method runs one blocking Modbus exchange on the shared base.Stream. It builds a PDU
 * for a fixed holding-register number, wraps it with ModbusEncoder.BuildRequest for the given
 * address, writes it, then reads and checks the reply before returning. Float settings take two
 * consecutive registers and 16-bit settings take one, which is why float register numbers step by
 * two. Values travel most significant byte first, so on a little-endian host each method reverses
 * the bytes after BitConverter.GetBytes or before BitConverter.ToSingle or ToInt16. Requests and
 * replies are paired only by their order on the stream, so each call must finish before the next
 * starts on the same object.
 */
using System;
using System.Linq;
using System.Text;
using Peldenor.Devices;

namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        // WRITE_1_Active_Volt_Reading_1 [float]
        public void WriteDb1VoltReading1(int address, float value)
        {
            // The raw reply is kept only long enough to be checked; this method returns nothing to
            // the caller.
            byte[] rawResponse;

            // GetBytes yields the four IEEE 754 bytes in host order. For 1.0f that is [00 00 80
            // 3F] on a little-endian machine.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // After reversal, 1.0f becomes [3F 80 00 00], so register 866 receives 0x3F80 and
            // register 867 receives 0x0000. On a big-endian host the bytes are already in that
            // order and are left alone.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            
            // Writes registers 866 and 867 in one request. The count of 2 must match the four
            // bytes in ValueByte, because each register holds two bytes.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(866, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_1_Active_Volt_Input_1 [float]
        public float ReadDb1VoltInput1(int address)
        {
            // Reads back the float stored in registers 868 and 869, the same pair that
            // WriteDb1VoltInput1 writes.
            byte[] rawResponse;

            // Asks for two registers starting at 868. That is exactly four data bytes, the size
            // BitConverter.ToSingle needs.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(868, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // hh refers to the same array as rst.Values, so the reversal changes the reply object
            // in place. Received bytes [41 20 00 00] become [00 00 20 41], which a little-endian
            // ToSingle reads as 10.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // BitConverter.ToSingle throws if fewer than four bytes are present, so a short reply
            // surfaces here as an exception rather than as a wrong value.
            float cc = BitConverter.ToSingle(hh, 0);
            // The value is returned exactly as decoded; no scaling or range check is applied.
            return cc;
        }


        // WRITE_1_Active_Volt_Input_1 [float]
        public void WriteDb1VoltInput1(int address, float value)
        {
            // This mirrors ReadDb1VoltInput1 and targets the same register pair, so a value
            // written here can be read back there for verification.
            byte[] rawResponse;

            // For 2.5f, GetBytes gives [00 00 20 40] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversed to [40 20 00 00], the bytes go out as register 868 = 0x4020 and register
            // 869 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 868 with a count of 2. Changing the count to 1 would send only half of the
            // float's bytes for the register span.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(868, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_1_Active_Volt_Reading_2 [float]
        public float ReadDb1VoltReading2(int address)
        {
            // Reads the float held in registers 870 and 871, the pair written by
            // WriteDb1VoltReading2.
            byte[] rawResponse;

            // Starts at 870, two above the previous setting, because each float occupies two
            // registers.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(870, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // This converts the device's most-significant-first order into the host's order.
            // Received [BF 80 00 00] becomes [00 00 80 BF], which decodes to -1.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Only the first four bytes from offset 0 are used for the float.
            float cc = BitConverter.ToSingle(hh, 0);
            // The raw decoded float is returned; a NaN or infinity pattern from the device would
            // pass through unchanged.
            return cc;
        }

        // WRITE_1_Active_Volt_Reading_2 [float]
        public void WriteDb1VoltReading2(int address, float value)
        {
            // Writes the float into registers 870 and 871. The call completes only after the reply
            // has been read and interpreted.
            byte[] rawResponse;

            // 0.5f gives [00 00 00 3F] from GetBytes on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // After reversal, [3F 00 00 00] is sent, so register 870 = 0x3F00 and register 871 =
            // 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 870 with a count of 2, paired with the four-byte payload.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(870, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_1_Active_Volt_Input_2 [float]
        public float ReadDb1VoltInput2(int address)
        {
            // Reads the float in registers 872 and 873, the last of the four floats at 866–873
            // handled above.
            byte[] rawResponse;

            // Two registers from 872; the reply should carry four value bytes.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(872, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // The reversal happens only on little-endian hosts. Received [41 A0 00 00] becomes [00
            // 00 A0 41], decoded as 20.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the four bytes as an IEEE 754 single.
            float cc = BitConverter.ToSingle(hh, 0);
            // Returned to the caller unchanged.
            return cc;
        }

        // WRITE_1_Active_Volt_Input_2 [float]
        public void WriteDb1VoltInput2(int address, float value)
        {
            // Writes the float into registers 872 and 873, which ReadDb1VoltInput2 reads.
            byte[] rawResponse;

            // 24.0f gives [00 00 C0 41] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal yields [41 C0 00 00], so register 872 = 0x41C0 and register 873 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // A two-register write at 872. The reply is requested with WriteMultipleRegisters,
            // matching this PDU's kind.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(872, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_1_Active_Volt_Manual_Live [INT]
        public short ReadDbPoint1VoltManualLive(int address)
        {
            // Reads a single 16-bit register, 896, and returns it as a signed short.
            byte[] rawResponse;

            // A count of 1 requests two data bytes, the size BitConverter.ToInt16 consumes.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(896, 1);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [00 01] becomes [01 00], which a little-endian ToInt16 reads as 1. hh is
            // rst.Values itself, so the reply array is altered.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // The register is treated as signed, so a register value of 0xFFFF is returned as -1
            // and 0x8000 as -32768.
            short cc = BitConverter.ToInt16(hh, 0);
            // Returned without mapping; the caller must interpret what each number selects.
            return cc;
        }

        // WRITE_1_Active_Volt_Manual_Live [INT]
        public void WriteDbPoint1VoltManualLive(int address, short value)
        {
            // Writes one 16-bit register, 896, through the WriteMultipleRegisters path even though
            // only one register changes.
            byte[] rawResponse;

            // For value 1, GetBytes gives [01 00] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversed to [00 01], the register receives 0x0001. For 256 the bytes [00 01] become
            // [01 00], sending 0x0100.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 896 with a count of 1, matching the two bytes of a short.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(896, 1, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_1_VOLT_Reading_1 [float]
        public float ReadDbPoint1VoltReading1(int address)
        {
            // Reads the float in registers 898 and 899, the pair that WriteDbPoint1VoltReading1
            // writes.
            byte[] rawResponse;

            // Two registers from 898; the floats in this group step through 898, 900, 902 and 904.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(898, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [42 C8 00 00] becomes [00 00 C8 42] after reversal, decoded as 100.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // ToSingle reads from offset 0, so the byte order fixed on the previous step decides
            // the result.
            float cc = BitConverter.ToSingle(hh, 0);
            // The decoded value is returned as is.
            return cc;
        }

        // WRITE_POINT_1_VOLT_Reading_1 [float]
        public void WriteDbPoint1VoltReading1(int address, float value)
        {
            // Writes a float into registers 898 and 899 and waits for the device's reply before
            // returning.
            byte[] rawResponse;

            // For 10.0f, GetBytes gives [00 00 20 41] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal gives [41 20 00 00], so register 898 = 0x4120 and register 899 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 898 with a count of 2 for the four-byte float.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(898, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_1_VOLT_Input_1 [float]
        public float ReadDbPoint1VoltInput1(int address)
        {
            // Reads the float in registers 900 and 901, written by WriteDbPoint1VoltInput1.
            byte[] rawResponse;

            // Requests two registers from 900, giving the four bytes that ToSingle needs.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(900, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Reversal turns the most-significant-first reply into host order. Received [40 80 00
            // 00] decodes as 4.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the float. A reply with fewer than four value bytes makes ToSingle throw.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // WRITE_POINT_1_VOLT_Input_1 [float]
        public void WriteDbPoint1VoltInput1(int address, float value)
        {
            // Writes registers 900 and 901, the pair ReadDbPoint1VoltInput1 reads.
            byte[] rawResponse;

            // 4.0f gives [00 00 80 40] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Sent as [40 80 00 00]: register 900 = 0x4080 and register 901 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // A two-register write starting at 900.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(900, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_1_VOLT_Reading_2 [float]
        public float ReadDbPoint1VoltReading2(int address)
        {
            // Reads the float in registers 902 and 903.
            byte[] rawResponse;

            // Two registers from 902, the third float of this group.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(902, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // On a big-endian host this step is skipped, because the reply bytes already match the
            // order ToSingle expects there.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Interprets the four ordered bytes as a single-precision float.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // WRITE_POINT_1_VOLT_Reading_2 [float]
        public void WriteDbPoint1VoltReading2(int address, float value)
        {
            // Writes the float into registers 902 and 903, which ReadDbPoint1VoltReading2 reads
            // back.
            byte[] rawResponse;

            // The same conversion as every float writer here: host-order bytes from GetBytes,
            // reversed on little-endian machines.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Example: -1.0f leaves as [BF 80 00 00], so register 902 = 0xBF80 and register 903 =
            // 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 902 with a count of 2.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(902, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_1_VOLT_Input_2 [float]
        public float ReadDbPoint1VoltInput2(int address)
        {
            // Reads the float in registers 904 and 905, the last float before the next integer
            // setting at 928.
            byte[] rawResponse;

            // Two registers from 904.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(904, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [3F 00 00 00] becomes [00 00 00 3F] after reversal, decoded as 0.5f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes from offset 0 into the returned float.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // WRITE_POINT_1_VOLT_Input_2 [float]
        public void WriteDbPoint1VoltInput2(int address, float value)
        {
            // Writes registers 904 and 905, read back by ReadDbPoint1VoltInput2.
            byte[] rawResponse;

            // For 20.0f, GetBytes gives [00 00 A0 41] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal yields [41 A0 00 00]: register 904 = 0x41A0 and register 905 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 904 with a count of 2, matching the four-byte payload.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(904, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_05_VOLT_Manual_Live [INT]
        public short ReadDbPoint05VoltManualLive(int address)
        {
            // Reads the one-register integer at 928. It follows the same pattern as register 896
            // for the other group.
            byte[] rawResponse;

            // A count of 1 gives the two bytes that ToInt16 reads.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(928, 1);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [00 02] becomes [02 00], which decodes as 2 on a little-endian host.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Signed conversion: a register value of 0xFFFE comes back as -2.
            short cc = BitConverter.ToInt16(hh, 0);
            return cc;
        }

        // WRITE_POINT_05_VOLT_Manual_Live [INT]
        public void WriteDbPoint05VoltManualLive(int address, short value)
        {
            // Writes register 928 with a 16-bit value and waits for the reply before returning.
            byte[] rawResponse;

            // For value 2, GetBytes gives [02 00] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // After reversal [00 02] is sent, so register 928 = 0x0002. A negative value such as
            // -1 goes out as 0xFFFF.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // One register at 928, paired with the two bytes of the short.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(928, 1, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_05_VOLT_Reading_1 [float]
        public float ReadDbPoint05VoltReading1(int address)
        {
            // Reads the float in registers 930 and 931, the first float of the group that starts
            // after register 928.
            byte[] rawResponse;

            // Two registers from 930; the floats in this group step through 930, 932, 934 and 936.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(930, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Reversal converts the reply to host order. Received [3F 80 00 00] decodes as 1.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // ToSingle consumes bytes 0 to 3 of the reordered array.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // WRITE_POINT_05_VOLT_Reading_1 [float]
        public void WriteDbPoint05VoltReading1(int address, float value)
        {
            // Writes registers 930 and 931, which ReadDbPoint05VoltReading1 reads back.
            byte[] rawResponse;

            // For 0.5f, GetBytes gives [00 00 00 3F] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversed to [3F 00 00 00], the bytes go out as register 930 = 0x3F00 and register
            // 931 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 930 with a count of 2.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(930, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_05_VOLT_Input_1 [float]
        public float ReadDbPoint05VoltInput1(int address)
        {
            // Reads the float in registers 932 and 933.
            byte[] rawResponse;

            // Two registers from 932; the reply should hold four value bytes.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(932, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [40 20 00 00] becomes [00 00 20 40] after reversal, decoded as 2.5f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the float; a short reply makes ToSingle throw instead of returning a value.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // WRITE_POINT_05_VOLT_Input_1 [float]
        public void WriteDbPoint05VoltInput1(int address, float value)
        {
            // Writes registers 932 and 933, which ReadDbPoint05VoltInput1 reads.
            byte[] rawResponse;

            // Produces the host-order bytes of the float, later sent high byte first.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // For 100.0f the bytes sent are [42 C8 00 00]: register 932 = 0x42C8 and register 933
            // = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // A two-register write starting at 932.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(932, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_05_VOLT_Reading_2 [float]
        public float ReadDbPoint05VoltReading2(int address)
        {
            // Reads the float in registers 934 and 935.
            byte[] rawResponse;

            // Two registers from 934.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(934, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Only little-endian hosts reverse; the reply array is changed in place through hh.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Interprets the four bytes as an IEEE 754 single.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // WRITE_POINT_05_VOLT_Reading_2 [float]
        public void WriteDbPoint05VoltReading2(int address, float value)
        {
            // Writes registers 934 and 935, which ReadDbPoint05VoltReading2 reads back.
            byte[] rawResponse;

            // For 4.0f, GetBytes gives [00 00 80 40] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal gives [40 80 00 00], so register 934 = 0x4080 and register 935 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // Register 934 with a count of 2.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(934, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // READ_POINT_05_VOLT_Input_2 [float]
        public float ReadDbPoint05VoltInput2(int address)
        {
            // Reads the float in registers 936 and 937, the last float of this group.
            byte[] rawResponse;

            // Two registers from 936.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(936, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [41 C0 00 00] becomes [00 00 C0 41] after reversal, decoded as 24.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes from offset 0.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // WRITE_POINT_05_VOLT_Input_2 [float]
        public void WriteDbPoint05VoltInput2(int address, float value)
        {
            // Writes registers 936 and 937, which ReadDbPoint05VoltInput2 reads.
            byte[] rawResponse;

            // GetBytes yields the host-order IEEE 754 bytes of value.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // For 10.0f the bytes sent are [41 20 00 00]: register 936 = 0x4120 and register 937 =
            // 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 

            // A two-register write at 936.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(936, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_Process_Range [INT]
        public short ReadRspProcessRange(int address)
        {
            // Reads the single 16-bit register at 976 as a signed short.
            byte[] rawResponse;

            // A count of 1 gives the two bytes that ToInt16 needs.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(976, 1);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [00 03] becomes [03 00], decoded as 3. The numbering of ranges is defined
            // by the device, not by this code.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Signed decode: register values from 0x8000 upward come back negative.
            short cc = BitConverter.ToInt16(hh, 0);
            return cc;
        }

        // RSP_Process_Range [INT]
        public void WriteRspProcessRange(int address, short value)
        {
            // Writes register 976 and checks the reply. The caller supplies the raw number; no
            // validation happens here.
            byte[] rawResponse;
            // For value 3, GetBytes gives [03 00] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal sends [00 03], so register 976 = 0x0003.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // One register at 976, matching the two-byte short.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(976, 1, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_Enable [INT]
        public short ReadRspEnable(int address)
        {
            // Reads the single 16-bit register at 978, two above the process-range register.
            byte[] rawResponse;

            // A count of 1 returns two value bytes.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(978, 1);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [00 01] becomes [01 00], which decodes as 1; received [00 00] decodes as 0.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // The raw register value is returned; the caller decides which numbers mean enabled.
            short cc = BitConverter.ToInt16(hh, 0);
            return cc;
        }

        // RSP_Enable [Int]
        public void WriteRspEnable(int address, short value)
        {
            // Writes register 978 with whatever short the caller passes.
            byte[] rawResponse;
            // For value 1, GetBytes gives [01 00] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal sends [00 01], so register 978 = 0x0001.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // One register at 978.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(978, 1, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_4_to_20_Setpoint_Min [FLOAT]
        public float ReadRsp4to20SetpointMin(int address)
        {
            // Reads the float in registers 984 and 985, the first of four floats for the 4-to-20
            // setting group at 984–991.
            byte[] rawResponse;

            // Two registers from 984; this group's floats are at 984, 986, 988 and 990.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(984, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [00 00 00 00] decodes as 0.0f, and [41 A0 00 00] decodes as 20.0f, once the
            // bytes are reversed into host order.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the four reordered bytes as a float.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // RSP_4_to_20_Setpoint_Min [float]
        public void WriteRsp4to20SetpointMin(int address, float value)
        {
            // Writes registers 984 and 985, the pair ReadRsp4to20SetpointMin reads.
            byte[] rawResponse;
            // For 4.0f, GetBytes gives [00 00 80 40] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal sends [40 80 00 00]: register 984 = 0x4080 and register 985 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // Register 984 with a count of 2.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(984, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_4_to_20_Input_Min [float]
        public float ReadRsp4to20InputMin(int address)
        {
            // Reads the float in registers 986 and 987.
            byte[] rawResponse;

            // Two registers from 986.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(986, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [40 80 00 00] becomes [00 00 80 40] after reversal, decoded as 4.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // ToSingle reads offset 0 to 3.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // RSP_4_to_20_Input_Min [float]
        public void WriteRsp4to20InputMin(int address, float value)
        {
            // Writes registers 986 and 987, which ReadRsp4to20InputMin reads. No check is made
            // against the matching maximum at 990.
            byte[] rawResponse;
            // GetBytes gives the host-order bytes, reversed on the next line for little-endian
            // machines.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // For 4.0f the wire bytes are [40 80 00 00]: register 986 = 0x4080 and register 987 =
            // 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // A two-register write at 986.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(986, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_4_to_20_Setpoint_Max [FLOAT]
        public float ReadRsp4to20SetpointMax(int address)
        {
            // Reads the float in registers 988 and 989.
            byte[] rawResponse;

            // Two registers from 988.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(988, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [42 C8 00 00] becomes [00 00 C8 42] after reversal, decoded as 100.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the float from the reordered bytes.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // RSP_4_to_20_Setpoint_Max [FLOAT]
        public void WriteRsp4to20SetpointMax(int address, float value)
        {
            // Writes registers 988 and 989, which ReadRsp4to20SetpointMax reads back.
            byte[] rawResponse;
            // For 100.0f, GetBytes gives [00 00 C8 42] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal sends [42 C8 00 00]: register 988 = 0x42C8 and register 989 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // Register 988 with a count of 2.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(988, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_4_to_20_Input_Max [FLOAT]
        public float ReadRsp4to20InputMax(int address)
        {
            // Reads the float in registers 990 and 991, the last float of the 4-to-20 group.
            byte[] rawResponse;

            // Two registers from 990.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(990, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [41 A0 00 00] decodes as 20.0f once reversed to [00 00 A0 41].
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the four bytes at offset 0.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // RSP_4_to_20_Input_Max [FLOAT]
        public void WriteRsp4to20InputMax(int address, float value)
        {
            // Writes registers 990 and 991, the pair ReadRsp4to20InputMax reads.
            byte[] rawResponse;
            // For 20.0f, GetBytes gives [00 00 A0 41] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal sends [41 A0 00 00]: register 990 = 0x41A0 and register 991 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // A two-register write at 990.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(990, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_0_to_24_Setpoint_Min [FLOAT]
        public float ReadRsp0to24SetpointMin(int address)
        {
            // Reads the float in registers 992 and 993, which start the 0-to-24 group at 992–999
            // directly after the 4-to-20 group.
            byte[] rawResponse;

            // Two registers from 992; this group's floats are at 992, 994, 996 and 998.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(992, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Reversal converts the reply to host order. Received [3F 80 00 00] decodes as 1.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the float; fewer than four bytes make ToSingle throw.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // RSP_0_to_24_Setpoint_Min [FLOAT]
        public void WriteRsp0to24SetpointMin(int address, float value)
        {
            // Writes registers 992 and 993, which ReadRsp0to24SetpointMin reads back.
            byte[] rawResponse;
            // For 1.0f, GetBytes gives [00 00 80 3F] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal sends [3F 80 00 00]: register 992 = 0x3F80 and register 993 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // Register 992 with a count of 2.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(992, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_0_to_24_Input_Min [FLOAT]
        public float ReadRsp0to24InputMin(int address)
        {
            // Reads the float in registers 994 and 995.
            byte[] rawResponse;

            // Two registers from 994.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(994, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [40 20 00 00] becomes [00 00 20 40] after reversal, decoded as 2.5f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes from offset 0 of the reply array.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // RSP_0_to_24_Input_Min [FLOAT]
        public void WriteRsp0to24InputMin(int address, float value)
        {
            // Writes registers 994 and 995, which ReadRsp0to24InputMin reads.
            byte[] rawResponse;
            // GetBytes yields the host-order float bytes.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // For 2.5f the wire bytes are [40 20 00 00]: register 994 = 0x4020 and register 995 =
            // 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // A two-register write at 994.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(994, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        // RSP_0_to_24_Setpoint_Max [FLOAT]
        public float ReadRsp0to24SetpointMax(int address)
        {
            // Reads the float in registers 996 and 997.
            byte[] rawResponse;

            // Two registers from 996.
            byte[] Pdu = ModbusHelper.BuildPduReadHoldingRegisters(996, 2);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // We interpret the response
            ModbusHelper.ReadRegistersResponse rst = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);
            // extract the RST.Values
            byte[] hh = rst.Values;
            // Received [41 C0 00 00] becomes [00 00 C0 41] after reversal, decoded as 24.0f.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(hh); // reverese 
            // Decodes the reordered bytes as a float.
            float cc = BitConverter.ToSingle(hh, 0);
            return cc;
        }

        // RSP_0_to_24_Setpoint_Max [FLOAT]
        public void WriteRsp0to24SetpointMax(int address, float value)
        {
            // Writes registers 996 and 997, which ReadRsp0to24SetpointMax reads back, and waits
            // for the reply.
            byte[] rawResponse;
            // For 24.0f, GetBytes gives [00 00 C0 41] on a little-endian host.
            byte[] ValueByte = BitConverter.GetBytes(value);
            // Reversal sends [41 C0 00 00]: register 996 = 0x41C0 and register 997 = 0x0000.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(ValueByte); // reverese 
            // Register 996 with a count of 2, the last write in this class.
            byte[] Pdu = ModbusHelper.BuildPduWriteHoldingRegisters(996, 2, ValueByte);
            //Build the request
            byte[] request = ModbusEncoder.BuildRequest(address, Pdu);
            // We Write to the Connection Stream
            base.Stream.Write(request, 0, request.Length);
            // We start reading the response back...
            rawResponse = ModbusEncoder.ReadRequestResponse(base.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // We interpret the response
            ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }
    }

}
