/*
 * Reads and writes single settings and status values of a Platinum controller over Modbus, one
 * fixed holding-register block per method, using the Stream inherited from StreamProtocolBase.
 * Each write turns its value into big-endian bytes. Each call then has ModbusHelper build a PDU
 * for the block's start register and count, has ModbusEncoder wrap it with the caller's device
 * address, writes it to Stream, and reads back a reply carrying the expected function code. Each
 * call writes and then reads on the same shared Stream, so calls must run one at a time for each
 * reply to match its own request.
 */
using System;
using System.Linq;
using System.Text;
using Peldenor.Devices;
using System.Net.Sockets;
using System.IO.Ports;

namespace Peldenor.Devices.Products.Platinum
{
	public partial class PlatinumModbusProtocol : StreamProtocolBase
	{
		/// <summary>
		/// The address parameter here and in every method below is the Modbus device address handed
		/// to ModbusEncoder.BuildRequest, not a register number; the register (613 here) is fixed
		/// in the code, so one protocol object can serve several controllers on one line.
		/// </summary>
		public void WriteSoakAction(int address, short value)
		{
			// BitConverter emits host byte order; for a short of 300 (0x012C) a little-endian host
			// yields {0x2C, 0x01}, which the reversal below turns into {0x01, 0x2C}, the
			// high-byte-first order Modbus registers use.
			byte[] data = BitConverter.GetBytes(value);
			// On a big-endian host GetBytes already returns high byte first, so the bytes are left
			// untouched; reversing unconditionally would send them swapped there.
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			// One register is written, so data must hold exactly two bytes; a negative short such
			// as -1 is sent as its two's-complement bytes {0xFF, 0xFF}.
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(613, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			// The whole framed request is written before any reply is read; the reply for this
			// request is only looked for after this write returns.
			this.Stream.Write(req, (int)0, (int)req.Length);
			// The reply is read expecting the WriteMultipleRegisters function code even though
			// only one register is written, so the PDU request and the expected reply have to
			// agree on that function.
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			// The interpreted result is discarded; the method returns nothing, so any rejection of
			// the write can only reach the caller through this call itself.
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 614 as a signed 16-bit value, mirroring WriteSoakLink below, which writes
		/// the same register.
		/// </summary>
		public short ReadSoakLink(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(614, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			// Reads the next reply from the stream and expects the ReadHoldingRegisters function
			// code, matching the PDU built above.
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			// Values holds the register bytes as received, high byte first; decoding relies on it
			// holding exactly the two bytes of the one register requested.
			byte[] data = result.Values;
			// Array.Reverse works in place, so result.Values itself is left in host order after
			// this step; on a little-endian host {0x01, 0x2C} becomes {0x2C, 0x01}, which ToInt16
			// reads back as 300.
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			// ToInt16 reinterprets the two bytes as signed, so a register holding 0xFFFF comes
			// back as -1, not 65535.
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Writes register 614 with the same encode, frame, send and confirm sequence as
		/// WriteSoakAction, so ReadSoakLink then returns the same value.
		/// </summary>
		public void WriteSoakLink(int address, short value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(614, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Register 615 is read as a plain short; no check is made that the value is one the device
		/// accepts.
		/// </summary>
		public short ReadTrackingType(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(615, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Writes register 615; the value is sent as given, with no range check on this side.
		/// </summary>
		public void WriteTrackingType(int address, short value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(615, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Register 616 is read as one signed 16-bit register.
		/// </summary>
		public short ReadRampEvent(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(616, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Writes register 616 with the single-register encoding used throughout: two bytes, high
		/// byte first on the wire.
		/// </summary>
		public void WriteRampEvent(int address, short value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(616, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 617, the last single-register value before the two-register block
		/// starting at 618.
		/// </summary>
		public short ReadSoakEvent(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(617, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Writes register 617; WriteSoakAction, WriteSoakLink, WriteTrackingType, WriteRampEvent
		/// and this method cover consecutive registers 613 to 617 one at a time, so setting all of
		/// them takes five round trips.
		/// </summary>
		public void WriteSoakEvent(int address, short value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(617, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads two registers, 618 and 619, as one 32-bit IEEE float; the first register holds the
		/// high word. For 1.0f the wire bytes are {0x3F, 0x80, 0x00, 0x00}, so 618 holds 0x3F80 and
		/// 619 holds 0x0000.
		/// </summary>
		public float ReadSoakProcessValue(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(618, (int)2);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			// Reversing all four bytes at once turns the high-word-first, high-byte-first wire
			// order into little-endian host order, which only works when Values holds exactly the
			// four requested bytes.
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			float val = BitConverter.ToSingle(data, (int)0);
			return (float)val;
		}
		/// <summary>
		/// Writes 618 and 619 together in one request so both halves of the float change in the
		/// same exchange; the count passed to the PDU builder is 2 to match the four data bytes.
		/// </summary>
		public void WriteSoakProcessValue(int address, float value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(618, (int)2, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads registers 620 and 621 as a signed 32-bit integer, high word in 620. A value of
		/// 70000 (0x00011170) arrives as 620 = 0x0001 and 621 = 0x1170.
		/// </summary>
		public int ReadRampTime(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(620, (int)2);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			int val = BitConverter.ToInt32(data, (int)0);
			return (int)val;
		}
		/// <summary>
		/// Writes 620 and 621 as one 32-bit integer; GetBytes on an int yields four bytes, which
		/// matches the register count of 2.
		/// </summary>
		public void WriteRampTime(int address, int value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(620, (int)2, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads registers 622 and 623 as a signed 32-bit integer with the same word and byte order
		/// as ReadRampTime.
		/// </summary>
		public int ReadSoakTime(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(622, (int)2);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			int val = BitConverter.ToInt32(data, (int)0);
			return (int)val;
		}
		/// <summary>
		/// Writes 622 and 623; negative values go out as two's complement across both registers,
		/// e.g. -1 becomes 0xFFFF in each.
		/// </summary>
		public void WriteSoakTime(int address, int value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(622, (int)2, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads registers 624 and 625 as a float, decoded the same way as ReadSoakProcessValue.
		/// </summary>
		public float ReadRunningControlSetpoint(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(624, (int)2);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			float val = BitConverter.ToSingle(data, (int)0);
			return (float)val;
		}
		/// <summary>
		/// Writes 624 and 625 as one float; splitting it into two single-register writes would
		/// leave the device briefly holding a mixed value.
		/// </summary>
		public void WriteRunningControlSetpoint(int address, float value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(624, (int)2, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads registers 626 and 627 as a signed 32-bit integer; the class offers only this read
		/// for the block.
		/// </summary>
		public int ReadRampSoakRemainingTime(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(626, (int)2);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			int val = BitConverter.ToInt32(data, (int)0);
			return (int)val;
		}
		/// <summary>
		/// Reads register 628 as a signed 16-bit value.
		/// </summary>
		public short ReadRunningRampSoakState(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(628, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Reads registers 640 and 641 as a float; the register numbering jumps from 628 to 640
		/// here.
		/// </summary>
		public float ReadConfigurationCurrentInputValue(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(640, (int)2);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			float val = BitConverter.ToSingle(data, (int)0);
			return (float)val;
		}
		/// <summary>
		/// Reads register 642 and casts the signed 16-bit value straight to SensorType; the cast
		/// does not check that the number matches a defined member, so an unexpected device value
		/// is returned as an undefined enum value.
		/// </summary>
		public SensorType ReadInputSensor(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(642, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			SensorType val = (SensorType)BitConverter.ToInt16(data, (int)0);
			return (SensorType)val;
		}
		/// <summary>
		/// Before encoding, the enum is cast to ushort so GetBytes yields exactly two bytes for the
		/// one register; an underlying value of 3 goes out as {0x00, 0x03}.
		/// </summary>
		public void WriteInputSensor(int address, SensorType value)
		{
			// Only the low 16 bits of the enum's underlying value survive this cast, so members
			// must fit in one register.
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(642, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 643 into ThermocoupleType using the same unchecked cast as
		/// ReadInputSensor.
		/// </summary>
		public ThermocoupleType ReadTCType(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(643, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			ThermocoupleType val = (ThermocoupleType)BitConverter.ToInt16(data, (int)0);
			return (ThermocoupleType)val;
		}
		/// <summary>
		/// Writes register 643 from the enum's underlying value, encoded as an unsigned 16-bit
		/// number high byte first.
		/// </summary>
		public void WriteTCType(int address, ThermocoupleType value)
		{
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(643, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 644 into RtdConfiguration; the value is whatever the device holds,
		/// defined member or not.
		/// </summary>
		public RtdConfiguration ReadRtdWire(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(644, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			RtdConfiguration val = (RtdConfiguration)BitConverter.ToInt16(data, (int)0);
			return (RtdConfiguration)val;
		}
		/// <summary>
		/// Writes register 644 from RtdConfiguration's underlying value as one register.
		/// </summary>
		public void WriteRtdWire(int address, RtdConfiguration value)
		{
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(644, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 645 into RtdAcrvOhmType via a signed 16-bit decode and cast.
		/// </summary>
		public RtdAcrvOhmType ReadRtdAcrvOhmType(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(645, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			RtdAcrvOhmType val = (RtdAcrvOhmType)BitConverter.ToInt16(data, (int)0);
			return (RtdAcrvOhmType)val;
		}
		/// <summary>
		/// Writes register 645 as two bytes taken from the enum's underlying value.
		/// </summary>
		public void WriteRtdAcrvOhmType(int address, RtdAcrvOhmType value)
		{
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(645, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 646 into ThermistorType.
		/// </summary>
		public ThermistorType ReadThermistorValue(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(646, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			ThermistorType val = (ThermistorType)BitConverter.ToInt16(data, (int)0);
			return (ThermistorType)val;
		}
		/// <summary>
		/// Writes register 646; the read decodes as signed while this write encodes as unsigned,
		/// and both give the same number for any value from 0 to 32767.
		/// </summary>
		public void WriteThermistorValue(int address, ThermistorType value)
		{
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(646, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 647 into ProcessRangeType.
		/// </summary>
		public ProcessRangeType ReadProcessRange(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(647, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			ProcessRangeType val = (ProcessRangeType)BitConverter.ToInt16(data, (int)0);
			return (ProcessRangeType)val;
		}
		/// <summary>
		/// Writes register 647 from ProcessRangeType as one big-endian 16-bit register.
		/// </summary>
		public void WriteProcessRange(int address, ProcessRangeType value)
		{
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(647, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 648 into ProcessType, the last of the consecutive enum registers 642 to
		/// 648.
		/// </summary>
		public ProcessType ReadProcessType(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(648, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			ProcessType val = (ProcessType)BitConverter.ToInt16(data, (int)0);
			return (ProcessType)val;
		}
		/// <summary>
		/// Writes register 648; the next register this class uses is 653.
		/// </summary>
		public void WriteProcessType(int address, ProcessType value)
		{
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(648, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 653 as a plain signed short rather than an enum.
		/// </summary>
		public short ReadTareMode(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(653, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Writes register 653 as a signed 16-bit value.
		/// </summary>
		public void WriteTareMode(int address, short value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(653, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 654 as a signed short.
		/// </summary>
		public short ReadRateMode(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(654, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Writes register 654 as a signed 16-bit value, high byte first.
		/// </summary>
		public void WriteRateMode(int address, short value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(654, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 655 into FilterConstants with the same unchecked cast used for the other
		/// enum registers.
		/// </summary>
		public FilterConstants ReadReadingFilterConstant(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(655, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			FilterConstants val = (FilterConstants)BitConverter.ToInt16(data, (int)0);
			return (FilterConstants)val;
		}
		/// <summary>
		/// Writes register 655 from FilterConstants' underlying value, cut to 16 bits.
		/// </summary>
		public void WriteReadingFilterConstant(int address, FilterConstants value)
		{
			byte[] data = BitConverter.GetBytes((ushort)value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(655, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads register 656 as a signed short; the class offers only this read for register 656.
		/// </summary>
		public short ReadSmartSensorPreset(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(656, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Reads register 657 as a signed short; WriteSmartSensorSelect below writes the same
		/// register.
		/// </summary>
		public short ReadSmartSensorSelect(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(657, (int)1);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			short val = BitConverter.ToInt16(data, (int)0);
			return (short)val;
		}
		/// <summary>
		/// Writes register 657 as a signed 16-bit value.
		/// </summary>
		public void WriteSmartSensorSelect(int address, short value)
		{
			byte[] data = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(657, (int)1, data);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(resp);
		}
		/// <summary>
		/// Reads registers 658 and 659 as a float, high word first, decoded the same way as the
		/// other two-register float reads.
		/// </summary>
		public float ReadSmartSensorReading1(int address)
		{
			byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(658, (int)2);
			byte[] req = ModbusEncoder.BuildRequest(address, (byte[])pdu);
			this.Stream.Write(req, (int)0, (int)req.Length);
			byte[] resp = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			ModbusHelper.ReadRegistersResponse result = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);
			byte[] data = result.Values;
			if (BitConverter.IsLittleEndian)
				Array.Reverse(data);
			float val = BitConverter.ToSingle(data, (int)0);
			return (float)val;
		}
	}
}
