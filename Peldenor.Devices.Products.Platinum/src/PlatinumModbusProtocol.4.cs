/*
 * Reads and writes single device values over Modbus holding registers. Each value has its own
 * method, and each call runs one full request and reply on the shared Stream. Every method adds
 * 512 to a base register number and asks ModbusHelper for a one- or two-register read or write
 * PDU. ModbusEncoder.BuildRequest wraps that PDU for the given device address, the request is
 * written, and then ModbusEncoder.ReadRequestResponse blocks for the reply. Data is handled most
 * significant byte first, so on little-endian hosts bytes are reversed around each BitConverter
 * call; short values use one register, int and float values use two.
 */
using System;
using System.IO.Ports;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using Peldenor.Devices;

namespace Peldenor.Devices.Products.Platinum {
	/// <summary>Protocol for Smart Sensor Platinum</summary>
	public partial class PlatinumModbusProtocol : StreamProtocolBase {

		/// <summary>Smart sensor reading 2</summary>
		public float ReadSmartSensorReading2(int address) {
			// Register 148 + 512 = 660, and the count of 2 covers registers 660 and 661, whose
			// four bytes together form one float.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(148 + 512, 2);
			// The address argument is only the device address placed in the frame; the register
			// number is already fixed inside the PDU built above.
			var request = ModbusEncoder.BuildRequest(address, pdu);
			// The request is written before the reply is read, and no lock is taken here, so two
			// calls sharing this Stream at the same time could each read the other's reply.
			Stream.Write(request, 0, request.Length);
			// Blocks reading the reply from the same Stream that carried the request, passing the
			// function code this request used; any exception it throws reaches the caller
			// unchanged.
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			// Returns a result whose Values bytes are converted below; the register count
			// requested above decides how many bytes the code expects there.
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			// The code treats Values as most significant byte first, so on a little-endian host
			// the whole array is reversed before conversion, and on a big-endian host it is used
			// as is.
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Example: reply bytes 3F 80 00 00 become 00 00 80 3F after reversal, which ToSingle
			// reads as 1.0.
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}

		/// <summary>Smart sensor reading 3</summary>
		public float ReadSmartSensorReading3(int address) {
			// 150 + 512 = 662, so this reads registers 662 and 663, the pair right after the one
			// used by reading 2.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(150 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			// Array.Reverse changes the array that Values refers to in place, so after this line
			// result.Values holds host byte order rather than reply order.
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}

		/// <summary>Smart sensor reading 4</summary>
		public float ReadSmartSensorReading4(int address) {
			// 152 + 512 = 664; readings 2, 3 and 4 occupy the consecutive register pairs 660, 662
			// and 664 and have read methods only.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(152 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// ToSingle reads the first four bytes, so the float uses the full two-register reply.
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}

		/// <summary>PID Ajustar Adaptivo Control Enable</summary>
		public short ReadPidAdaptiveControlEnable(int address) {
			// 160 + 512 = 672 with a count of 1, so this reads a single 16-bit register and the
			// reply carries two bytes for ToInt16.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(160 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			// Reply bytes 00 01 become 01 00 after reversal, which ToInt16 reads as 1 on a
			// little-endian host.
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>PID Ajustar Adaptivo Control Enable</summary>
		public void WritePidAdaptiveControlEnable(int address, short value) {
			// GetBytes gives host order; for value 1 on a little-endian host that is 01 00, which
			// the next line flips to 00 01 so that register 672 receives 1.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Same register 672 as the read, with a count of 1 that matches the two bytes; under
			// Modbus the byte count must be twice the register count.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(160 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			// The reply is read as a WriteMultipleRegisters reply even though only one register is
			// written, because the same write PDU builder serves one- and two-register values.
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			// Any value this call produces is discarded; the method simply returns once the call
			// returns, and an exception from it or from the steps before reaches the caller.
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Accion</summary>
		public short ReadPidAction(int address) {
			// 161 + 512 = 673, the register right after the adaptive control enable at 672.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(161 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// ToInt16 is signed, so a register holding FF FF reads as -1 rather than 65535.
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>PID Accion</summary>
		public void WritePidAction(int address, short value) {
			// Negative values go out in two's complement: -1 gives FF FF, which reversal leaves
			// unchanged.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes register 673 only; the neighbouring register 672 is untouched because the
			// count is 1.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(161 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Autotune Timeout</summary>
		public int ReadPidAutoTuneTimeout(int address) {
			// 162 + 512 = 674, and two registers hold one 32-bit integer; after the reversal
			// below, register 674 supplies the high 16 bits.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(162 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Example: reply bytes 00 00 01 2C reverse to 2C 01 00 00, which ToInt32 reads as 300.
			var value = BitConverter.ToInt32(bytes, 0);
			return value;
		}
		/// <summary>PID Autotune Timeout</summary>
		public void WritePidAutoTuneTimeout(int address, int value) {
			// For 300 on a little-endian host, GetBytes gives 2C 01 00 00; after reversal that is
			// 00 00 01 2C, sending 0x0000 to register 674 and 0x012C to 675.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// A count of 2 matches the four bytes of an int; both registers are written in one
			// request.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(162 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Ganancia Proporcional</summary>
		public float ReadPidProportionalGain(int address) {
			// 164 + 512 = 676, covering registers 676 and 677 for one float.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(164 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Any four bytes convert without error, so a reply whose bits form NaN or infinity is
			// returned as that value with no check here.
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>PID Ganancia Proporcional</summary>
		public void WritePidProportionalGain(int address, float value) {
			// For 0.5 on a little-endian host, GetBytes gives 00 00 00 3F; reversed, that is 3F 00
			// 00 00, so register 676 gets 0x3F00 and register 677 gets 0x0000.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes both halves of the float in one request, so the device never holds one new
			// register next to one old one from this call.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(164 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Ganancia Integral</summary>
		public float ReadPidIntegralGain(int address) {
			// 166 + 512 = 678, the pair following the proportional gain at 676 and 677.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(166 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>PID Ganancia Integral</summary>
		public void WritePidIntegralGain(int address, float value) {
			// The float is sent bit for bit, so NaN or infinity passed in are written as given;
			// this method does no range check.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Register 678 with count 2 mirrors ReadPidIntegralGain, so a value written here reads
			// back through that method with the same byte handling.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(166 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Ganancia Derivativa</summary>
		public float ReadPidDerivativeGain(int address) {
			// 168 + 512 = 680, registers 680 and 681.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(168 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>PID Ganancia Derivativa</summary>
		public void WritePidDerivativeGain(int address, float value) {
			// For -2.0, GetBytes gives 00 00 00 C0 on a little-endian host, which is sent as C0 00
			// 00 00.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Targets the same pair, 680 and 681, that ReadPidDerivativeGain reads.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(168 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Limite Bajo Porciento</summary>
		public float ReadPidPercentLow(int address) {
			// 170 + 512 = 682, registers 682 and 683.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(170 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Read order and reversal match the other float reads, so this value is decoded
			// exactly like the PID gains.
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>PID Limite Bajo Porciento</summary>
		public void WritePidPercentLow(int address, float value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// The low and high percent values are separate registers written by separate calls,
			// and nothing here relates one value to the other.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(170 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Limite Alto Porciento</summary>
		public float ReadPidPercentHigh(int address) {
			// 172 + 512 = 684, the pair right after the low percent at 682.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(172 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>PID Limite Alto Porciento</summary>
		public void WritePidPercentHigh(int address, float value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes registers 684 and 685 only; the low percent at 682 and 683 is left as it was.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(172 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Tasa Max</summary>
		public float ReadPidMaxRate(int address) {
			// 174 + 512 = 686, registers 686 and 687 for one float.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(174 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>PID Tasa Max</summary>
		public void WritePidMaxRate(int address, float value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Same pair, 686 and 687, as ReadPidMaxRate, with a count of 2 for the four float
			// bytes.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(174 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Tiempo Estabilizado</summary>
		public int ReadPidStabilityTimeout(int address) {
			// 176 + 512 = 688; unlike its neighbours this pair holds an int, so it is converted
			// with ToInt32 rather than ToSingle.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(176 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Example: reply bytes 00 01 00 00 reverse to 00 00 01 00, which ToInt32 reads as
			// 65536, because register 688 is the high half.
			var value = BitConverter.ToInt32(bytes, 0);
			return value;
		}
		/// <summary>PID Tiempo Estabilizado</summary>
		public void WritePidStabilityTimeout(int address, int value) {
			// Values from int.MinValue to int.MaxValue all fit in the four bytes; 65536 gives 00
			// 00 01 00 here and 00 01 00 00 after reversal.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes registers 688 and 689 together with the int's high half in 688.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(176 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>PID Tasa Estabilizada</summary>
		public float ReadPidStabilityRate(int address) {
			// 178 + 512 = 690, registers 690 and 691.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(178 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>PID Tasa Estabilizada</summary>
		public void WritePidStabilityRate(int address, float value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Register 690 with count 2 matches ReadPidStabilityRate, which decodes the pair the
			// same way.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(178 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Seguro Preajustado Pidiendo Power Delay</summary>
		public short ReadSafetyDelayedPowerOnRun(int address) {
			// 192 + 512 = 704, one register read as a signed 16-bit value.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(192 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>Seguro Preajustado Pidiendo Power Delay</summary>
		public void WriteSafetyDelayedPowerOnRun(int address, short value) {
			// For a short such as 5, GetBytes gives 05 00 on a little-endian host, sent as 00 05.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Count 1 writes only register 704; the next register, 705, is the separate value
			// handled by the methods below.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(192 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Seguro Retardado Operación Ejecutar Demora</summary>
		public short ReadSafetyDelayedOperRun(int address) {
			// 193 + 512 = 705, the single register right after 704.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(193 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>Seguro Retardado Operación Ejecutar Demora</summary>
		public void WriteSafetyDelayedOperRun(int address, short value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes only register 705, leaving register 704 as it was.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(193 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Seguro Límite Bajo de Punto de Ajuste</summary>
		public float ReadSafetySetpointLimitLow(int address) {
			// 194 + 512 = 706, registers 706 and 707 for one float.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(194 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>Seguro Límite Bajo de Punto de Ajuste</summary>
		public void WriteSafetySetpointLimitLow(int address, float value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// The low and high setpoint limits are independent writes, and nothing here makes one
			// agree with the other.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(194 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Seguro Límite Alto de Punto de Ajuste</summary>
		public float ReadSafetySetpointLimitHigh(int address) {
			// 196 + 512 = 708, the pair right after the low limit at 706.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(196 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToSingle(bytes, 0);
			return value;
		}
		/// <summary>Seguro Límite Alto de Punto de Ajuste</summary>
		public void WriteSafetySetpointLimitHigh(int address, float value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes registers 708 and 709 in one request.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(196 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Break Circuito Cerrado</summary>
		public short ReadLoopBreakEnable(int address) {
			// 198 + 512 = 710, a single register.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(198 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>Break Circuito Cerrado</summary>
		public void WriteLoopBreakEnable(int address, short value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Count 1 writes register 710 alone; register 711 is not touched.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(198 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Break Tiempo</summary>
		public int ReadLoopBreakTime(int address) {
			// 200 + 512 = 712; two registers hold a 32-bit integer with register 712 as the high
			// half.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(200 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Bytes 00 00 00 0A reverse to 0A 00 00 00, which ToInt32 reads as 10.
			var value = BitConverter.ToInt32(bytes, 0);
			return value;
		}
		/// <summary>Break Tiempo</summary>
		public void WriteLoopBreakTime(int address, int value) {
			// 10 gives 0A 00 00 00 from GetBytes and 00 00 00 0A after reversal, so register 712
			// gets 0 and register 713 gets 10.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(200 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Break Circuito Abierto</summary>
		public short ReadOpenCircuitEnable(int address) {
			// 202 + 512 = 714, a single register.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(202 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>Break Circuito Abierto</summary>
		public void WriteOpenCircuitEnable(int address, short value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes register 714 only, with the same signed 16-bit handling as the other
			// one-register values.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(202 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Contraseña Inicio Habilitar</summary>
		public short ReadPasswordInitEnable(int address) {
			// 208 + 512 = 720, a single register.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(208 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>Contraseña Inicio Habilitar</summary>
		public void WritePasswordInitEnable(int address, short value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Count 1 writes register 720 alone, separately from the two-register value that
			// starts at 722.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(208 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Contraseña Inicio</summary>
		public int ReadPasswordInit(int address) {
			// 210 + 512 = 722; the value spans registers 722 and 723 and is returned as an int.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(210 + 512, 2);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Like the other int reads, register 722 supplies the high 16 bits after the reversal.
			var value = BitConverter.ToInt32(bytes, 0);
			return value;
		}
		/// <summary>Contraseña Inicio</summary>
		public void WritePasswordInit(int address, int value) {
			// The int goes out as four bytes, most significant first, across registers 722 and
			// 723.
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Count 2 keeps both halves in one request, matching the pair that ReadPasswordInit
			// reads.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(210 + 512, 2, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

		/// <summary>Contraseña Programa Habilitar</summary>
		public short ReadPasswordProgramEnable(int address) {
			// 212 + 512 = 724, a single register.
			var pdu = ModbusHelper.BuildPduReadHoldingRegisters(212 + 512, 1);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
			var result = ModbusHelper.IntepretResponseReadHoldingRegsters(response);
			var bytes = result.Values;
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			var value = BitConverter.ToInt16(bytes, 0);
			return value;
		}
		/// <summary>Contraseña Programa Habilitar</summary>
		public void WritePasswordProgramEnable(int address, short value) {
			var bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
			// Writes register 724 only; as with every write here, the reply is read and checked
			// before the method returns.
			var pdu = ModbusHelper.BuildPduWriteHoldingRegisters(212 + 512, 1, bytes);
			var request = ModbusEncoder.BuildRequest(address, pdu);
			Stream.Write(request, 0, request.Length);
			var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
			ModbusHelper.IntepretResponseWriteRegsters(response);
		}

	}
}
