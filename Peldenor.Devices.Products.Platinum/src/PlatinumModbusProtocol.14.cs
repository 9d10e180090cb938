/*
 * Each public method does one blocking Modbus exchange and reads or writes one setting held in the
 * device's holding registers. The request's PDU is built by ModbusHelper and wrapped with the
 * caller's address by ModbusEncoder. The frame is written to the shared Stream, and the reply is
 * read back with the same function code and handed to ModbusHelper to interpret. A 16-bit value
 * fills one register and a float fills two. On little-endian hosts, BitConverter's byte order is
 * reversed both ways so that values travel high byte first. Every method uses Stream without
 * locking, so callers must run them one at a time.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

using Peldenor.Devices;
namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        /// <summary>
        /// Reads register 1617 and casts it to SerialBaudRate without checking that the number
        /// matches a defined member, so an unknown device value gives an undefined enum value
        /// rather than an error.
        /// </summary>
        public SerialBaudRate ReadSerialBaudRate(int address)
        {
              // A count of 1 asks for one 16-bit register, so the reply should carry two bytes,
              // which is exactly what ToInt16 reads below.
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1617, 1);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              // The whole request is written before the reply is read from the same Stream;
              // ReadRequestResponse gets the function code that the request used.
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              // Modbus sends each register high byte first, but BitConverter on a little-endian
              // host expects the low byte first, so the bytes are swapped. Example: the wire bytes
              // 00 02 become 02 00, which ToInt16 reads as 2.
              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // ToInt16 reads the register as signed, so a raw value from 32768 to 65535 arrives
              // negative before the cast. An array shorter than two bytes makes ToInt16 throw.
              var returnValue = (SerialBaudRate)BitConverter.ToInt16(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes register 1617 and pairs with ReadSerialBaudRate. The enum is narrowed to an
        /// unsigned 16-bit number, so a member reads back unchanged only if its value is between 0
        /// and 32767.
        /// </summary>
        public void WriteSerialBaudRate(int address, SerialBaudRate value)
        {
              // GetBytes gives the low byte first on a little-endian host, and reversing puts the
              // high byte first for the register. Example: 2 gives 02 00, which is reversed to 00
              // 02.
              byte[] temp = BitConverter.GetBytes((UInt16)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // The register count of 1 matches the two bytes in temp.
              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1617, 1, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              // Every write here waits for a reply with the WriteMultipleRegisters code, even when
              // it writes one register. Reading that reply before returning leaves no pending
              // bytes on Stream for the next request.
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              // The interpreted result is not kept; the caller learns only whether the call
              // returned or threw.
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Uses the same read sequence as the baud rate, one register higher at 1618. The raw
        /// number is cast to SerialParity without being checked against the defined members.
        /// </summary>
        public SerialParity ReadSerialParity(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1618, 1);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              // The reply is interpreted only after the read completes, so a reply that never
              // arrives stops the method inside ReadRequestResponse and not here.
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // The same signed reading applies: a raw value above 32767 arrives as a negative
              // number.
              var returnValue = (SerialParity)BitConverter.ToInt16(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes register 1618 using the same unsigned 16-bit narrowing and byte swap as the
        /// baud-rate write. ReadSerialParity therefore returns the written member when its value is
        /// 0 to 32767.
        /// </summary>
        public void WriteSerialParity(int address, SerialParity value)
        {
              // Example: a member with value 1 gives 01 00 here, which the reverse turns into 00
              // 01 on the wire.
              byte[] temp = BitConverter.GetBytes((UInt16)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1618, 1, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reads register 1619, which follows parity, and returns it cast to SerialDataBits with no
        /// range check.
        /// </summary>
        public SerialDataBits ReadSerialDataBits(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1619, 1);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // If the reply holds more than two bytes, the reverse moves the last two to the
              // front, and those are the bytes ToInt16 reads; a one-register request normally
              // avoids this.
              var returnValue = (SerialDataBits)BitConverter.ToInt16(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes register 1619. A member value outside 0 to 65535 wraps when cast to UInt16 and
        /// sends a different number.
        /// </summary>
        public void WriteSerialDataBits(int address, SerialDataBits value)
        {
              byte[] temp = BitConverter.GetBytes((UInt16)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1619, 1, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Unlike the three settings above, register 1620 is returned as a plain short, not an
        /// enum, so the caller gets the device's raw number.
        /// </summary>
        public short ReadSerialStopBits(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1620, 1);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // A raw 0001 on the wire is reversed to 01 00 and read as 1.
              var returnValue = BitConverter.ToInt16(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes register 1620. The value is cast to Int16 rather than UInt16 as in the enum
        /// writers, so a negative short is sent as its two's complement; for example, -1 goes out
        /// as FF FF.
        /// </summary>
        public void WriteSerialStopBits(int address, short value)
        {
              byte[] temp = BitConverter.GetBytes((Int16)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1620, 1, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Register 1792 opens the linearization block, which runs through register 1825 (the last
        /// float starts at 1824). This value is returned as a raw short with no mapping to named
        /// modes.
        /// </summary>
        public short ReadDbLinearizationManualLive(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1792, 1);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // Reads as signed like the other shorts, so the full range is -32768 to 32767.
              var returnValue = BitConverter.ToInt16(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes register 1792 as a raw short; nothing here checks it against the values the
        /// device accepts.
        /// </summary>
        public void WriteDbLinearizationManualLive(int address, short value)
        {
              byte[] temp = BitConverter.GetBytes((Int16)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1792, 1, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reads register 1793. No method in this class consults this count: each point method
        /// below reads or writes its registers whatever the count says.
        /// </summary>
        public short ReadDbNumberOfLinearizationPoints(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1793, 1);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // Example: a device holding 8 sends 00 08, which becomes 08 00 after the reverse and
              // is read as 8.
              var returnValue = BitConverter.ToInt16(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes register 1793. Nothing here bounds the count, although the point methods below
        /// cover only eight reading/input pairs.
        /// </summary>
        public void WriteDbNumberOfLinearizationPoints(int address, short value)
        {
              byte[] temp = BitConverter.GetBytes((Int16)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1793, 1, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reads registers 1794 and 1795 as one float. Readings and inputs alternate in
        /// two-register slots, so reading n starts at 1794 + 4(n-1) and input n at 1796 + 4(n-1).
        /// </summary>
        public float ReadDbPoint1Reading1(int address)
        {
              // A count of 2 fetches 32 bits, and ToSingle below needs all four bytes.
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1794, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              // Reversing all four bytes fixes both byte order and word order, so the first
              // register is treated as the high half of the float. Example: registers 3F80 then
              // 0000 arrive as 3F 80 00 00, reverse to 00 00 80 3F, and ToSingle gives 1.0.
              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // An array shorter than four bytes makes ToSingle throw rather than return a partial
              // value.
              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1794 and 1795 and pairs with ReadDbPoint1Reading1. The bytes pass
        /// through unchanged, so a written float reads back exactly.
        /// </summary>
        public void WriteDbPoint1Reading1(int address, float value)
        {
              // Example: 1.0f gives 00 00 80 3F on a little-endian host, which is reversed to 3F
              // 80 00 00. Register 1794 then receives 3F80 and 1795 receives 0000.
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // The register count of 2 matches the four bytes in temp.
              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1794, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 1 sits at 1794 + 2 = 1796, the slot right after reading 1, and covers 1796 and
        /// 1797.
        /// </summary>
        public float ReadDbPoint1Input1(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1796, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              // Values are 32-bit floats, so a number like 0.1 comes back as the nearest float,
              // about 0.100000001.
              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1796 and 1797 in the same high-word-first order as the read, so the
        /// pair stays consistent.
        /// </summary>
        public void WriteDbPoint1Input1(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1796, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reading 2 is at 1794 + 4×1 = 1798 and covers 1798 and 1799.
        /// </summary>
        public float ReadDbPoint1Reading2(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1798, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1798 and 1799. A double passed by a caller is rounded to float
        /// precision before it is sent.
        /// </summary>
        public void WriteDbPoint1Reading2(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1798, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 2 is at 1796 + 4×1 = 1800 and covers 1800 and 1801.
        /// </summary>
        public float ReadDbPoint1Input2(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1800, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1800 and 1801. The same four-byte reverse is needed here; without it a
        /// little-endian host would send the float's low word into the first register.
        /// </summary>
        public void WriteDbPoint1Input2(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1800, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reading 3 is at 1794 + 4×2 = 1802 and covers 1802 and 1803.
        /// </summary>
        public float ReadDbPoint1Reading3(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1802, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1802 and 1803, the pair that ReadDbPoint1Reading3 reads.
        /// </summary>
        public void WriteDbPoint1Reading3(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1802, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 3 is at 1796 + 4×2 = 1804 and covers 1804 and 1805.
        /// </summary>
        public float ReadDbPoint1Input3(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1804, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1804 and 1805. An infinity or NaN passes through as its bit pattern; no
        /// range check is made.
        /// </summary>
        public void WriteDbPoint1Input3(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1804, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reading 4 is at 1794 + 4×3 = 1806 and covers 1806 and 1807.
        /// </summary>
        public float ReadDbPoint1Reading4(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1806, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1806 and 1807, the pair that ReadDbPoint1Reading4 reads.
        /// </summary>
        public void WriteDbPoint1Reading4(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1806, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 4 is at 1796 + 4×3 = 1808 and covers 1808 and 1809.
        /// </summary>
        public float ReadDbPoint1Input4(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1808, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1808 and 1809. Example: -2.0f is C0000000, so 1808 receives C000 and
        /// 1809 receives 0000.
        /// </summary>
        public void WriteDbPoint1Input4(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1808, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reading 5 is at 1794 + 4×4 = 1810 and covers 1810 and 1811.
        /// </summary>
        public float ReadDbPoint1Reading5(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1810, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1810 and 1811, the pair that ReadDbPoint1Reading5 reads.
        /// </summary>
        public void WriteDbPoint1Reading5(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1810, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 5 is at 1796 + 4×4 = 1812 and covers 1812 and 1813.
        /// </summary>
        public float ReadDbPoint1Input5(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1812, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1812 and 1813, the pair that ReadDbPoint1Input5 reads.
        /// </summary>
        public void WriteDbPoint1Input5(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1812, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reading 6 is at 1794 + 4×5 = 1814 and covers 1814 and 1815.
        /// </summary>
        public float ReadDbPoint1Reading6(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1814, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1814 and 1815, the pair that ReadDbPoint1Reading6 reads.
        /// </summary>
        public void WriteDbPoint1Reading6(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1814, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 6 is at 1796 + 4×5 = 1816 and covers 1816 and 1817.
        /// </summary>
        public float ReadDbPoint1Input6(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1816, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1816 and 1817, the pair that ReadDbPoint1Input6 reads.
        /// </summary>
        public void WriteDbPoint1Input6(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1816, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reading 7 is at 1794 + 4×6 = 1818 and covers 1818 and 1819.
        /// </summary>
        public float ReadDbPoint1Reading7(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1818, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1818 and 1819, the pair that ReadDbPoint1Reading7 reads.
        /// </summary>
        public void WriteDbPoint1Reading7(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1818, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 7 is at 1796 + 4×6 = 1820 and covers 1820 and 1821.
        /// </summary>
        public float ReadDbPoint1Input7(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1820, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1820 and 1821, the pair that ReadDbPoint1Input7 reads.
        /// </summary>
        public void WriteDbPoint1Input7(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1820, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Reading 8 is at 1794 + 4×7 = 1822 and covers 1822 and 1823.
        /// </summary>
        public float ReadDbPoint1Reading8(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1822, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1822 and 1823, the pair that ReadDbPoint1Reading8 reads.
        /// </summary>
        public void WriteDbPoint1Reading8(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1822, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

        /// <summary>
        /// Input 8 is the last slot: 1796 + 4×7 = 1824, covering 1824 and 1825, where the
        /// linearization block ends.
        /// </summary>
        public float ReadDbPoint1Input8(int address)
        {
              byte[] pduRequest = ModbusHelper.BuildPduReadHoldingRegisters(1824, 2);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
              ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(rawResponse);

              byte[] temp = resp.Values;
              if(BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              var returnValue = BitConverter.ToSingle(temp, 0);
              return returnValue; 
        }

        /// <summary>
        /// Writes registers 1824 and 1825, the final pair. No later point has a method, so a count
        /// above 8 written at 1793 has no matching accessors here.
        /// </summary>
        public void WriteDbPoint1Input8(int address, float value)
        {
              byte[] temp = BitConverter.GetBytes((float)value);
              if (BitConverter.IsLittleEndian)
                   Array.Reverse(temp);

              byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1824, 2, temp);
              byte[] rawRequest = ModbusEncoder.BuildRequest(address, pduRequest);
              Stream.Write(rawRequest, 0, rawRequest.Length);
              byte[] rawResponse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
              ModbusHelper.IntepretResponseWriteRegsters(rawResponse);
        }

    }
}
