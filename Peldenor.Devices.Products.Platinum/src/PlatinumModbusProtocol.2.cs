/*
 * Reads and writes single device settings over Modbus, one setting per method, each tied to a
 * fixed holding-register address between 0x0246 and 0x0265. Every method takes the same path: it
 * turns the value into high-byte-first bytes, wraps them in a PDU with ModbusHelper, frames the
 * PDU for the device address with ModbusEncoder, and writes it to the Stream shared through
 * StreamProtocolBase. It then blocks reading the reply and hands it to ModbusHelper to interpret.
 * Sixteen-bit settings use one register, and float settings use two consecutive registers with the
 * high word first. Each call writes one request and reads one reply on the same Stream, and
 * nothing here locks it, so calls on one instance must not overlap.
 */
using System;

namespace Peldenor.Devices.Products.Platinum
{
  public partial class PlatinumModbusProtocol: StreamProtocolBase
  {
    /// <summary>
    /// Reset scale
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: (0-1)</param>
    public void WriteTareReset(int address, short value)
    {
      // The (short) cast does nothing to a value that is already a short. GetBytes gives the two
      // host-order bytes that fill the one 16-bit register.
      byte[] data = BitConverter.GetBytes((short)value);
      // Modbus sends register values high byte first, so the bytes are reversed on little-endian
      // hosts. Value 1 comes from GetBytes as {0x01,0x00} and becomes {0x00,0x01} after reversal.
      // On a big-endian host, GetBytes already gives that order.
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      // Register 0x0246 with a count of 1 matches the two data bytes. The documented 0-1 range is
      // not checked here, so any short is sent as it is.
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0246, 1, data);
      // Puts the device address in front of the PDU to form the complete request frame; that
      // address picks which device on the link the request is for.
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      // The whole frame is written before any reply is read. The read below assumes this request
      // is the only one outstanding on Stream.
      Stream.Write(frame, 0, frame.Length);
      // Blocks while reading the device's reply from Stream and expects the WriteMultipleRegisters
      // function code. Even this single-register setting therefore goes out as a multiple-register
      // write with a count of 1.
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      // Any return value is discarded, and the method has no result of its own, so this call is
      // the only place the reply is examined.
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Reading decimal position value
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: -1 = OFF, 0=DEFAULT, 1-3=MANUAL (0-3=0.xxx=xxx.xx)</returns>
    public ReadingDecimalPosition ReadReadingDecimalPosition(int address)
    {
      // Asks for one register at 0x0248, the same address that WriteReadingDecimalPosition writes
      // to.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0248, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      // Expects the ReadHoldingRegisters function code in the reply. The interpreted response
      // below carries the register bytes in Values.
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      // Register bytes arrive high byte first, so they are reversed on little-endian hosts before
      // BitConverter reads them. For example, {0xFF,0xFF} stays {0xFF,0xFF} and decodes to -1
      // (OFF). The reversal changes the array that swap refers to, which is resp.Values itself.
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // ToInt16 reads the first two bytes, which make up the whole value when one register is
      // requested; fewer than two bytes makes it throw. The enum cast does not check the value, so
      // an undefined code comes back as an unnamed ReadingDecimalPosition value.
      ReadingDecimalPosition ret = (ReadingDecimalPosition)BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Reading decimal position value
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: -1 = OFF, 0=DEFAULT, 1-3=MANUAL (0-3=0.xxx=xxx.xx)</param>
    public void WriteReadingDecimalPosition(int address, ReadingDecimalPosition value)
    {
      // Casting to ushort keeps the low 16 bits, so OFF (-1) is sent as 0xFFFF.
      // ReadReadingDecimalPosition turns those same bits back into -1 through ToInt16. Value 2
      // goes out as {0x00,0x02} after the reversal.
      byte[] data = BitConverter.GetBytes((ushort)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      // Uses the same register (0x0248) and count as the read, so a value read can be written back
      // unchanged.
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0248, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Display units
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0=kg, 1=lb, 2=g, 3=oz, 4/8=lb+oz,  5=custom, 6=%, 7=l, 9=ml, 10=ft3, 11=in3, 12== quad, 13=cc, 14=in, 15=cm, 16=m, 17=ft, 18=lpm, 19=SCFH, 20=In H2O, 21= ft H2O, 22= m H2O, 23= mm H2O, 24= PSI, 25= Atm, 26= Pa, 27= kPa, 28= bar, 29=mbar</returns>
    public DisplayUnits ReadDisplayUnits(int address)
    {
      // One register at 0x0249 holds the units code that WriteDisplayUnits sets.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0249, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // The signed 16-bit code becomes a DisplayUnits value without any range check. For mbar the
      // register reads 0x001D, which is 29.
      DisplayUnits ret = (DisplayUnits)BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Display units
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0=kg, 1=lb, 2=g, 3=oz, 4/8=lb+oz,  5=custom, 6=%, 7=l, 9=ml, 10=ft3, 11=in3, 12== quad, 13=cc, 14=in, 15=cm, 16=m, 17=ft, 18=lpm, 19=SCFH, 20=In H2O, 21= ft H2O, 22= m H2O, 23= mm H2O, 24= PSI, 25= Atm, 26= Pa, 27= kPa, 28= bar, 29=mbar</param>
    public void WriteDisplayUnits(int address, DisplayUnits value)
    {
      // Units code 27 (kPa) comes from GetBytes as {0x1B,0x00} on a little-endian host and becomes
      // {0x00,0x1B} after reversal, filling one register.
      byte[] data = BitConverter.GetBytes((ushort)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0249, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Display color normal
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0=red, 2=orange, 3=green</returns>
    public DisplayColor ReadDisplayColorNormal(int address)
    {
      // Reads register 0x024A. The reply goes through the same byte swap and 16-bit decode as the
      // other single-register reads.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x024A, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // A code with no named DisplayColor member, such as 1, still casts without error and is
      // returned unchanged.
      DisplayColor ret = (DisplayColor)BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Display color normal
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0=red, 2=orange, 3=green</param>
    public void WriteDisplayColorNormal(int address, DisplayColor value)
    {
      // Green (3) is sent as the register bytes {0x00,0x03}.
      byte[] data = BitConverter.GetBytes((ushort)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x024A, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Display brightness
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value:0=low, 1=medium, 2=high</returns>
    public DisplayBrightness ReadDisplayBrightness(int address)
    {
      // Brightness lives in register 0x024B, which is one register wide.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x024B, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // Decoded as signed, so a register holding 0x0002 gives 2 (high). Nothing rejects values
      // above 2.
      DisplayBrightness ret = (DisplayBrightness)BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Display brightness
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value:0=low, 1=medium, 2=high</param>
    public void WriteDisplayBrightness(int address, DisplayBrightness value)
    {
      // The ushort cast here and the read's ToInt16 use the same 16 bits, so every code from 0 to
      // 2 makes the round trip unchanged.
      byte[] data = BitConverter.GetBytes((ushort)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x024B, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Time format (24/12 hr)
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0=24hr, 1=12 hr</returns>
    public short ReadTimeFormat(int address)
    {
      // Returns the raw short rather than an enum, so callers interpret 0 and 1 themselves.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x024C, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // Any value other than 0 or 1 read from register 0x024C is passed through unchanged.
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Time format (24/12 hr)
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0=24hr, 1=12 hr</param>
    public void WriteTimeFormat(int address, short value)
    {
      // Sends the value to register 0x024C as given; the 0-1 range is not checked.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x024C, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Display/alarm control
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0=OFF/OFF, 1=ON/OFF, 2=ON/ON</returns>
    public short ReadDisplayAlarmControl(int address)
    {
      // Register 0x024D holds a single code covering both the display and alarm states, decoded
      // like the other shorts.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x024D, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Display/alarm control
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0=OFF/OFF, 1=ON/OFF, 2=ON/ON</param>
    public void WriteDisplayAlarmControl(int address, short value)
    {
      // Writes the combined display/alarm code as one register; 2 goes out as {0x00,0x02}.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x024D, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Display rounding scaled by local gravity
    /// </summary>
    /// <param name="address">Address</param>
    public float ReadDisplayRounding(int address)
    {
      // Requests two registers, 0x024E and 0x024F, because this setting is a 32-bit float.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x024E, 2);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      // Reversing all four bytes turns the big-endian register pair into the host's little-endian
      // float layout. For example, 0x024E = 0x3F80 and 0x024F = 0x0000 arrive as
      // {0x3F,0x80,0x00,0x00}, become {0x00,0x00,0x80,0x3F}, and ToSingle reads that as 1.0.
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // ToSingle uses the first four bytes as an IEEE 754 single-precision value, with the high
      // word taken from the lower register address.
      float ret = BitConverter.ToSingle(swap, 0);
      return ret;
    }

    /// <summary>
    /// Display rounding scaled by local gravity
    /// </summary>
    /// <param name="address">Address</param>
    public void WriteDisplayRounding(int address, float value)
    {
      // No cast is needed: GetBytes(float) gives the four IEEE 754 bytes, so 0.5f is the bit
      // pattern 0x3F000000.
      byte[] data = BitConverter.GetBytes(value);
      // The full four-byte reversal puts the high word first and each word's high byte first, the
      // inverse of the read above. For example, 0.5f becomes {0x3F,0x00,0x00,0x00}.
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      // A count of 2 covers registers 0x024E-0x024F in one request, matching the four data bytes.
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x024E, 2, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Calibration type
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value:0=none, 1=one point, 2=two point</returns>
    public short ReadTCalType(int address)
    {
      // Register 0x0250 holds the calibration type code; the offsets and gain at 0x0258-0x025F are
      // separate float settings.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0250, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Calibration type
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value:0=none, 1=one point, 2=two point</param>
    public void WriteTCalType(int address, short value)
    {
      // Writes the type code as a plain short, so 2 becomes the register bytes {0x00,0x02}.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0250, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Set ice point
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value 0=0.0, 1=5.0</returns>
    public short ReadSetIcePoint(int address)
    {
      // Per the documentation, register 0x0251 stores a selector code (0 or 1), not the
      // temperature itself, which is why the result is a short and not a float.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0251, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Set ice point
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value 0=0.0, 1=5.0</param>
    public void WriteSetIcePoint(int address, short value)
    {
      // Sends the selector code; the documented values 0 and 1 are not enforced.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0251, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Set tcal one point
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value:0=0.0, 1=40.0</returns>
    public short ReadSetTCalOnePoint(int address)
    {
      // Reads register 0x0252 as one signed 16-bit selector.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0252, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Set tcal one point
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value:0=0.0, 1=40.0</param>
    public void WriteSetTCalOnePoint(int address, short value)
    {
      // Writes to 0x0252 through the same single-register path as the other selector settings.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0252, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Set tcal two point low
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0= 0.0, 1= 40.0</returns>
    public short ReadSetTCalTwoPointLow(int address)
    {
      // Reads register 0x0253, which sits directly after the one-point selector.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0253, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Set tcal two point low
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0= 0.0, 1= 40.0</param>
    public void WriteSetTCalTwoPointLow(int address, short value)
    {
      // Writes the low selector to 0x0253. This code never compares it with the high selector at
      // 0x0254.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0253, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Set tcal two point high
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0=40.0, 1=104.0</returns>
    public short ReadSetTCalTwoPointHigh(int address)
    {
      // Register 0x0254 holds the high selector. Per the documentation, its codes map to different
      // temperatures than the low selector's codes.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0254, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Set tcal two point high
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0=40.0, 1=104.0</param>
    public void WriteSetTCalTwoPointHigh(int address, short value)
    {
      // Code 1 is written to 0x0254 as {0x00,0x01}.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0254, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Actual tcal ice point offset
    /// </summary>
    /// <param name="address">Address</param>
    public float ReadTCalIcePointOffset(int address)
    {
      // Reads two registers starting at 0x0258. The float offsets and the gain sit at even
      // addresses two apart: 0x0258, 0x025A, 0x025C and 0x025E.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0258, 2);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // Uses the same four-byte reversal and ToSingle decode as ReadDisplayRounding, so an offset
      // of -1.5 arrives as {0xBF,0xC0,0x00,0x00}.
      float ret = BitConverter.ToSingle(swap, 0);
      return ret;
    }

    /// <summary>
    /// Actual tcal ice point offset
    /// </summary>
    /// <param name="address">Address</param>
    public void WriteTCalIcePointOffset(int address, float value)
    {
      // Any float, including NaN or infinity, is encoded and sent; nothing here limits the offset.
      byte[] data = BitConverter.GetBytes(value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0258, 2, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Actual tcal one point offset
    /// </summary>
    /// <param name="address">Address</param>
    public float ReadTCalOnePointOffset(int address)
    {
      // Reads registers 0x025A-0x025B as one float, with the high word in 0x025A.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x025A, 2);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      float ret = BitConverter.ToSingle(swap, 0);
      return ret;
    }

    /// <summary>
    /// Actual tcal one point offset
    /// </summary>
    /// <param name="address">Address</param>
    public void WriteTCalOnePointOffset(int address, float value)
    {
      // Writes the offset to 0x025A-0x025B, with the high word in 0x025A.
      byte[] data = BitConverter.GetBytes(value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x025A, 2, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Actual tcal two point offset
    /// </summary>
    /// <param name="address">Address</param>
    public float ReadTCalTwoPointOffset(int address)
    {
      // Reads registers 0x025C-0x025D as one float.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x025C, 2);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      float ret = BitConverter.ToSingle(swap, 0);
      return ret;
    }

    /// <summary>
    /// Actual tcal two point offset
    /// </summary>
    /// <param name="address">Address</param>
    public void WriteTCalTwoPointOffset(int address, float value)
    {
      // Writes to 0x025C-0x025D only; the gain at 0x025E is written by a separate call.
      byte[] data = BitConverter.GetBytes(value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x025C, 2, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Actual tcal two point gain
    /// </summary>
    /// <param name="address">Address</param>
    public float ReadTCalTwoPointGain(int address)
    {
      // Registers 0x025E-0x025F hold the gain as a float, decoded the same way as the offsets.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x025E, 2);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      float ret = BitConverter.ToSingle(swap, 0);
      return ret;
    }

    /// <summary>
    /// Actual tcal two point gain
    /// </summary>
    /// <param name="address">Address</param>
    public void WriteTCalTwoPointGain(int address, float value)
    {
      // A gain of 2.0f is sent as {0x40,0x00,0x00,0x00}, so 0x025E = 0x4000 and 0x025F = 0x0000.
      byte[] data = BitConverter.GetBytes(value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x025E, 2, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Ramp/soak mode
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0=0FF, 1=ON (TEMP LO/HI follow profile), 2=ON (TEMP LO AND HI are manuals)</returns>
    public short ReadRampSoakMode(int address)
    {
      // Register 0x0260 starts the ramp/soak block, which uses one register per setting up to
      // 0x0265.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0260, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Ramp/soak mode
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0=0FF, 1=ON (TEMP LO/HI follow profile), 2=ON (TEMP LO AND HI are manuals)</param>
    public void WriteRampSoakMode(int address, short value)
    {
      // Writes the mode code as given. Per the documentation, 1 and 2 both mean on and differ only
      // in how the temperature limits are set.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0260, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Ramp/soak profile select
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 1-4</returns>
    public short ReadRampSoakProfileSelect(int address)
    {
      // Reads register 0x0261. The documented 1-4 range has no zero, and a 0 read here is returned
      // unchanged.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0261, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Ramp/soak profile select
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 1-4</param>
    public void WriteRampSoakProfileSelect(int address, short value)
    {
      // Selecting profile 3 sends {0x00,0x03} to 0x0261.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0261, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Current profile
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 1-4 (READ)</returns>
    public short ReadCurrentProfile(int address)
    {
      // Reads register 0x0262 the same way as the profile selector, but at its own address.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0262, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Current profile
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 1-4 (READ)</param>
    public void WriteCurrentProfile(int address, short value)
    {
      // Writes to 0x0262 through the same path as every other single-register setting.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0262, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Current segment
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 0-20 (READ)</returns>
    public short ReadCurrentSegment(int address)
    {
      // Reads register 0x0263. Its documented range of 0-20 is wider than the documented 1-10
      // segments per profile.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0263, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Current segment
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 0-20 (READ)</param>
    public void WriteCurrentSegment(int address, short value)
    {
      // Writes to 0x0263 as one register with no range check.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0263, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Segments per profile
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: 1-10</returns>
    public short ReadSegmentsPerProfile(int address)
    {
      // Register 0x0264 holds the segment count, documented as 1-10.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0264, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }

    /// <summary>
    /// Segments per profile
    /// </summary>
    /// <param name="address">Address</param>
    /// <param name="value">Value: 1-10</param>
    public void WriteSegmentsPerProfile(int address, short value)
    {
      // A count of 10 goes out as {0x00,0x0A}; values outside 1-10 are sent unchanged.
      byte[] data = BitConverter.GetBytes((short)value);
      if(BitConverter.IsLittleEndian)
        Array.Reverse(data);
      byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x0264, 1, data);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
      ModbusHelper.IntepretResponseWriteRegsters(response);
    }

    /// <summary>
    /// Soak action
    /// </summary>
    /// <param name="address">Address</param>
    /// <returns>Value: PAUSE = 0, RUN WARM = 1</returns>
    public short ReadSoakAction(int address)
    {
      // Register 0x0265 is the highest address used in this class.
      byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x0265, 1);
      byte[] frame = ModbusEncoder.BuildRequest(address, pdu);
      Stream.Write(frame, 0, frame.Length);
      byte[] response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
      ModbusHelper.ReadRegistersResponse resp = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
      byte[] swap = resp.Values;
      // The reversal is skipped on big-endian hosts, where the register's high-byte-first order
      // already matches what ToInt16 expects.
      if(BitConverter.IsLittleEndian)
        Array.Reverse(swap);
      // Gives 0 for pause and 1 for run warm; any other code passes through unchanged.
      short ret = BitConverter.ToInt16(swap, 0);
      return ret;
    }
  }
}
