/*
 * Reads and writes holding registers on a controller over Modbus, with one fixed register block
 * per public method, through the stream given to the base class. Every method takes the same path:
 * it builds a PDU for a fixed register start and count, frames it with ModbusEncoder for the given
 * unit address, writes the frame to Stream, and reads the reply back through the encoder. It then
 * converts between the big-endian register bytes and a .NET int, float or short. The encoder and
 * Stream are the only shared state. Each call writes its request and then reads the next reply
 * from the same Stream, so calls on one instance must run one at a time.
 */
using static Peldenor.Devices.ModbusHelper;
using System;

namespace Peldenor.Devices.Products.Platinum
{
    // ModbusHelper.ModbusHelper below names the class Peldenor.Devices.ModbusHelper.
    using ModbusHelper = Peldenor.Devices;

    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {

		/// <summary>
		/// Hands the stream to the base class and keeps frameEncoder, which every method below uses
		/// to frame requests and to read replies off Stream.
		/// </summary>
		public PlatinumModbusProtocol(System.IO.Stream stream, IModbusFrameEncoder frameEncoder)
			: base(stream)
        {
			// This is the only assignment of ModbusEncoder here, so one encoder serves every later
			// call on this instance.
			ModbusEncoder = frameEncoder;
        }

		/// <summary>
		/// Sets only the stream and frames every read and write below as RTU, the Modbus serial
		/// default.
		/// </summary>
		public PlatinumModbusProtocol(System.IO.Stream stream)
			: this(stream, new RtuModbusFrameEncoder())
		{
		}

		/// <summary>
		/// Frames a PDU for a unit address and reads the matching reply from a stream; the private
		/// setter keeps it from being swapped from outside the class.
		/// </summary>
		public IModbusFrameEncoder ModbusEncoder { get; private set; }

		/// <summary>
		/// Returns the signed 32-bit value held in the two registers starting at 512 on the device
		/// at the given address. The address parameter selects the Modbus unit, not a register; the
		/// register number is fixed in the code.
		/// </summary>
		public int ReadDeviceId(int address)
		{
			// Two registers give four bytes, exactly what BitConverter.ToInt32 consumes below.
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(512, 2);	// INT32
		    // Wraps the bare PDU in a complete request frame for the unit address; the framing
		    // itself is left to the encoder.
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			// The request goes out in full before any reading starts, because the reply is read
			// from this same Stream on the next step.
			Stream.Write(tx, 0, tx.Length);

		    // Hands over the stream and the function code of the request just sent; the raw reply
		    // bytes come back for decoding.
		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    // Values is taken as the register bytes in wire order, most significant byte first and
		    // first register first, which the reversal below relies on.
		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    // Registers arrive most significant byte first, while BitConverter follows the host
		    // order, so a little-endian host reverses the bytes first. Example: 258 arrives as 00
		    // 00 01 02, becomes 02 01 00 00, and ToInt32 yields 258.
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    // Reads from index 0, so this relies on Values holding exactly the four requested
		    // bytes: with fewer bytes BitConverter throws, and with more the reversal would move
		    // the wanted bytes away from index 0.
		    int result = BitConverter.ToInt32(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Uses the same request and decode path as ReadDeviceId, for the INT32 in registers 514
		/// and 515.
		/// </summary>
		public int ReadVersionNumber(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(514, 2);	// INT32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    int result = BitConverter.ToInt32(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Returns the 32-bit word from registers 516 and 517 as a signed int, so a word with its
		/// top bit set comes back negative; the bits are passed through undecoded.
		/// </summary>
		public int ReadSystemStatus(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(516, 2);	// INT32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    int result = BitConverter.ToInt32(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads the INT32 in registers 518 and 519, decoded exactly as in ReadDeviceId.
		/// </summary>
		public int ReadBootLoaderVersion(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(518, 2);	// INT32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    int result = BitConverter.ToInt32(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads the INT32 in registers 520 and 521 through the shared request, reply and
		/// byte-reversal path.
		/// </summary>
		public int ReadHardwareVersion(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(520, 2);	// INT32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    int result = BitConverter.ToInt32(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads the INT32 in registers 522 and 523, decoded like the other version readers.
		/// </summary>
		public int ReadSmartOutputVersion(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(522, 2);	// INT32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    int result = BitConverter.ToInt32(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Closes the INT32 run, which goes 512, 514 and so on up to 524, two registers apiece with
		/// no gaps; this one reads 524 and 525.
		/// </summary>
		public int ReadIsolatedOutputVersion(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(524, 2);	// INT32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    int result = BitConverter.ToInt32(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads a REAL32 from registers 528 and 529. The request and reply steps match the INT32
		/// readers, and only the final conversion differs.
		/// </summary>
		public float ReadCurrentInputValue(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(528, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    // Example for a float: 1.0 arrives as 3F 80 00 00, is reversed to 00 00 80 3F on a
		    // little-endian host, and ToSingle reads 1.0.
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    // ToSingle reinterprets the four bytes as an IEEE 754 single with no scaling, so NaN
		    // or infinity bit patterns from the device pass through unchanged.
		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads the REAL32 in registers 530 and 531, decoded as in ReadCurrentInputValue.
		/// </summary>
		public float ReadRemoteSensorValue(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(530, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads registers 532 and 533, the same pair that WriteRemoteSetpointValue writes.
		/// </summary>
		public float ReadRemoteSetpointValue(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(532, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Writes a REAL32 to registers 532 and 533 with a write-registers request, then waits for
		/// the device's reply before returning.
		/// </summary>
		public void WriteRemoteSetpointValue(int address, float value)
		{
		    // GetBytes yields host-order bytes, and reversing them on a little-endian host puts
		    // them in register order. Example: 1.0f gives 00 00 80 3F, which is sent as 3F 80 00
		    // 00, so register 532 receives 3F80 and register 533 receives 0000.
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    // The register count of 2 matches the four data bytes from a float; the count and the
		    // byte length have to agree.
		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(532, 2, data);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    // The reply is read under WriteMultipleRegisters, because this request writes rather
		    // than reads.
		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    // Nothing from the reply is returned to the caller; the method ends once the reply has
		    // been interpreted.
		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Reads the REAL32 in registers 534 and 535, the last of the consecutive float readers
		/// that start at 528.
		/// </summary>
		public float ReadSmartSensorValue(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(534, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads a single register, 542, and decodes its two bytes as a signed 16-bit value.
		/// </summary>
		public short ReadInputDigital(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(542, 1);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    // With two bytes the reversal simply swaps them. Example: 00 05 becomes 05 00 and
		    // reads as 5, while 80 00 reads as -32768.
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    // ToInt16 needs at least two bytes at index 0, so a reply with fewer bytes makes
		    // BitConverter throw.
		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Setpoint 1 occupies registers 544 and 545, and WriteCurrentSetpoint1 writes the same
		/// pair.
		/// </summary>
		public float ReadCurrentSetpoint1(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(544, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Converts the float to big-endian bytes and writes it over registers 544 and 545,
		/// following the same steps as WriteRemoteSetpointValue.
		/// </summary>
		public void WriteCurrentSetpoint1(int address, float value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(544, 2, data);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Setpoint 2 sits right after setpoint 1, in registers 546 and 547.
		/// </summary>
		public float ReadCurrentSetpoint2(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(546, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Writes registers 546 and 547, the pair that ReadCurrentSetpoint2 reads.
		/// </summary>
		public void WriteCurrentSetpoint2(int address, float value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(546, 2, data);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Reads the REAL32 in registers 548 and 549.
		/// </summary>
		public float ReadControlSetpoint(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(548, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Writes registers 548 and 549. Example: 25.5f is sent as 41 CC 00 00, so register 548
		/// receives 41CC and register 549 receives 0000.
		/// </summary>
		public void WriteControlSetpoint(int address, float value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(548, 2, data);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Reads registers 550 and 551. Unlike the other measured values, this one also has a
		/// writer, WritePeakValue.
		/// </summary>
		public float ReadPeakValue(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(550, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Writes the given float into registers 550 and 551, the pair that ReadPeakValue reads.
		/// </summary>
		public void WritePeakValue(int address, float value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(550, 2, data);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Reads registers 552 and 553, directly after the peak pair.
		/// </summary>
		public float ReadValleyValue(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(552, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Writes the given float into registers 552 and 553, the pair that ReadValleyValue reads.
		/// </summary>
		public void WriteValleyValue(int address, float value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(552, 2, data);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Reads the REAL32 in registers 554 and 555; no write method targets this pair.
		/// </summary>
		public float ReadPidOutput(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(554, 2);	// REAL32
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    float result = BitConverter.ToSingle(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads the single register 556 as a signed 16-bit value; the number is returned raw, not
		/// turned into a bool.
		/// </summary>
		public short ReadCurrentInputValid(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(556, 1);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads one register, 557, and decodes it as INT16 just as the commented INT16 readers do.
		/// </summary>
		public short ReadAlarmState(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(557, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads the single register 558 and returns it raw as a short.
		/// </summary>
		public short ReadRampSoakState(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(558, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// ReadOutputState1 through ReadOutputState8 each read one of the consecutive registers 560
		/// to 567, and every one is decoded as a signed 16-bit value.
		/// </summary>
		public short ReadOutputState1(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(560, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 561, the single register right after the one read by ReadOutputState1.
		/// </summary>
		public short ReadOutputState2(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(561, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 562.
		/// </summary>
		public short ReadOutputState3(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(562, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 563.
		/// </summary>
		public short ReadOutputState4(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(563, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 564.
		/// </summary>
		public short ReadOutputState5(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(564, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 565.
		/// </summary>
		public short ReadOutputState6(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(565, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 566.
		/// </summary>
		public short ReadOutputState7(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(566, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 567, the last of the eight output-state registers.
		/// </summary>
		public short ReadOutputState8(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(567, 1);
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 576, the same register that WriteRunMode writes.
		/// </summary>
		public short ReadRunMode(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(576, 1);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Writes one register, 576. Example: 3 gives 03 00 from GetBytes on a little-endian host
		/// and is sent as 00 03.
		/// </summary>
		public void WriteRunMode(int address, short value)
		{
		    // GetBytes on a short yields exactly two bytes, which matches the register count of 1
		    // below.
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(576, 1, data);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Writes the given short to register 577 with no local checks; the value is sent as given,
		/// as two big-endian bytes.
		/// </summary>
		public void WriteFactoryReset(int address, short value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(577, 1, data);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Writes the given short to register 578, following the same steps as the other
		/// single-register writers.
		/// </summary>
		public void WriteLatchReset(int address, short value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(578, 1, data);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Writes the given short to register 579; the device's reply is read before the method
		/// returns.
		/// </summary>
		public void WritePidAutotuneStart(int address, short value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(579, 1, data);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

		/// <summary>
		/// Reads register 580, the next register after the one WritePidAutotuneStart writes, and
		/// returns it as a raw short.
		/// </summary>
		public short ReadPidAutotuneDone(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(580, 1);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Reads register 581, the same register that WriteProcessScaleEnable writes.
		/// </summary>
		public short ReadProcessScaleEnable(int address)
		{
			byte[] pdu = ModbusHelper.ModbusHelper.BuildPduReadHoldingRegisters(581, 1);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.ReadHoldingRegisters);

		    ReadRegistersResponse regs = ModbusHelper.ModbusHelper.IntepretResponseReadHoldingRegsters(rx);
		    byte[] rxData = regs.Values;

		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(rxData);
		    }

		    short result = BitConverter.ToInt16(rxData, 0);

		    return result;
		}

		/// <summary>
		/// Writes the given short to register 581, so a later ReadProcessScaleEnable reads the same
		/// register.
		/// </summary>
		public void WriteProcessScaleEnable(int address, short value)
		{
		    byte[] data = BitConverter.GetBytes(value);
		    if (BitConverter.IsLittleEndian)
		    {
		        Array.Reverse(data);
		    }

		    byte[] pdu = ModbusHelper.ModbusHelper.BuildPduWriteHoldingRegisters(581, 1, data);	// INT16
		    byte[] tx = ModbusEncoder.BuildRequest(address, pdu);
			
			Stream.Write(tx, 0, tx.Length);

		    byte[] rx = ModbusEncoder.ReadRequestResponse(Stream, ModbusFunctionCode.WriteMultipleRegisters);

		    ModbusHelper.ModbusHelper.IntepretResponseWriteRegsters(rx);
		}

	}
}
