/*
 * Reads and writes single device settings as Modbus holding registers over the Stream inherited
 * from StreamProtocolBase, with each setting tied to one fixed register number. Every reader
 * builds a Read Holding Registers PDU, wraps it with the caller's device address, writes the
 * request and blocks in ModbusEncoder.ReadRequestResponse. It then turns the big-endian register
 * bytes into a short, float or CommunicationProtocol value. Every writer goes the other way: it
 * turns the host value into big-endian bytes, builds a Write Multiple Registers PDU, sends it and
 * parses the acknowledgement. Shorts and enums take one register and floats take two. Each call is
 * a complete request and reply on the shared stream, so calls on one stream must run one after
 * another.
 */
using System;

namespace Peldenor.Devices.Products.Platinum
{

	public partial class PlatinumModbusProtocol : StreamProtocolBase
	{
		/// <summary>
		/// 报警2显示颜色
		/// </summary>
		public short ReadAlarm2DisplayColor(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1315, 1);
            // The device address goes only into the ADU wrapper, while the register number 1315
            // and the count of 1 are fixed in the PDU. Changing the address changes which device
            // answers, not which setting is read.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// Modbus carries each register high byte first, but BitConverter uses host order, so
			// little-endian hosts must swap the bytes. Example: wire bytes 0x01 0x02 become 0x02
			// 0x01, which ToInt16 reads as 0x0102 = 258. Without the swap the same register would
			// read as 513.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// ToInt16 is signed, so a register holding 0xFFFF comes back as -1 and any value above
			// 32767 turns negative. It throws if rVal is null or holds fewer than two bytes.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			// The raw register value is returned with no scaling or range check, so the caller
			// must interpret the number.
			return val;
		}
		/// <summary>
		/// 报警2显示颜色
		/// </summary>
		public void WriteAlarm2DisplayColor(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// GetBytes gives host-order bytes, and reversing them gives the high-byte-first order
			// Modbus expects. Example: 258 comes out as 0x02 0x01 on a little-endian host and is
			// sent as 0x01 0x02. On a big-endian host the bytes are already in that order, so the
			// swap is skipped.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1315, 1, regVal);
			// The PDU names start register 1315, a count of 1, and the two bytes in regVal. Modbus
			// requires the byte count to be twice the register count, so the short's two bytes
			// match exactly one register.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 报警2高高模式
		/// </summary>
		public short ReadAlarm2HighHighMode(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1316, 1);
            // Register 1316 follows the display color register 1315. The one-register alarm 2
            // settings in this file take the consecutive registers 1315 through 1319.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// Only one register is read, so this reversal just swaps its high and low bytes. The
			// word order problem that matters for the float readers does not arise here.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// A mode register holding 0x0003 arrives as 0x00 0x03, is reversed to 0x03 0x00, and
			// comes back as 3.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 报警2高高模式
		/// </summary>
		public void WriteAlarm2HighHighMode(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// The reversal must come before the PDU is built so the register receives its high
			// byte first. Building the PDU from the unreversed array on a little-endian host would
			// store 258 as 513.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1316, 1, regVal);
			// The write uses the Write Multiple Registers function even though only register 1316
			// changes. ReadRequestResponse below is given that same function code, so the reply is
			// read as a write acknowledgement.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 报警2锁存类型
		/// </summary>
		public short ReadAlarm2LatchType(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1317, 1);
            // Each call writes its request in full before reading the reply. The reply read from
            // the stream is taken to belong to this request, so no other request may be written to
            // the same stream in between.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// Array.Reverse changes the array rVal refers to in place, so after this step rVal
			// holds host-order bytes, not wire order.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The latch type is returned as the raw signed register value, so a latch code of 1 on
			// the wire (0x00 0x01) reads as 1.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 报警2锁存类型
		/// </summary>
		public void WriteAlarm2LatchType(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// On a little-endian host, 1 comes out of GetBytes as 0x01 0x00 and goes out as 0x00
			// 0x01, which register 1317 stores as 0x0001.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1317, 1, regVal);
			// Register 1317 and a count of 1 must stay paired with the two-byte regVal. A larger
			// count would ask the device to take more register bytes than the request holds.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 报警2接点闭合类型
		/// </summary>
		public short ReadAlarm2ContactClosureType(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1318, 1);
            // Register 1318 sits between the latch type at 1317 and the power-on state at 1319.
            // Reading it touches no neighbouring register, because the count is 1.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// Reversal is tied to the host's byte order, not the device's. The register is always
			// taken as big-endian, and only the host side is adjusted.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The contact closure type is returned as a signed short, so an unexpected register
			// value such as 0x8000 arrives as -32768, not as a large positive number.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 报警2接点闭合类型
		/// </summary>
		public void WriteAlarm2ContactClosureType(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// The same two-byte, high-byte-first encoding as the other short writers. A negative
			// value such as -1 is sent as 0xFF 0xFF.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1318, 1, regVal);
			// The request wraps the register 1318 PDU with the caller's device address. The
			// write's result only shows up through the acknowledgement parsed at the end.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 报警2上电状态
		/// </summary>
		public short ReadAlarm2PowerOnState(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1319, 1);
            // Register 1319 is the last of the consecutive one-register alarm 2 settings. The
            // alarm 2 limits start right after it at 1320.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// The bytes must be reversed before ToInt16 runs below. Swapping the order of these
			// two steps would decode the value in wire order and swap its two bytes.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The power-on state comes back as whatever code the register holds. No mapping to
			// named states is made here.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 报警2上电状态
		/// </summary>
		public void WriteAlarm2PowerOnState(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// The value is converted and reversed before the request exists, so the bytes sent are
			// fixed at this point.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1319, 1, regVal);
			// The acknowledgement parsed below is not returned. A caller learns of a failed write
			// only through what IntepretResponseWriteRegsters does with the reply.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 绝对报警2下限
		/// </summary>
		public float ReadAbsoluteAlarm2Low(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1320, 2);
            // A float takes four bytes, so this reader asks for two registers, 1320 and 1321. The
            // next setting therefore starts two registers later, at 1322.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// Reversing all four bytes at once swaps the bytes inside each register and also swaps
			// the two registers. Register 1320 is therefore treated as the high half of the float.
			// Example: wire bytes 0x41 0x20 0x00 0x00 become 0x00 0x00 0x20 0x41.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// ToSingle reads the reversed bytes as an IEEE 754 single, so 0x41200000 gives 10.0.
			// It throws if fewer than four bytes are present.
			float val=(System.BitConverter.ToSingle(rVal, 0));
			// The float is returned as decoded, so NaN or infinity bit patterns in the registers
			// pass through with no check.
			return val;
		}
		/// <summary>
		/// 绝对报警2下限
		/// </summary>
		public void WriteAbsoluteAlarm2Low(int address, float  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// GetBytes(float) yields four bytes, and the reversal puts the high word first. For
			// 10.0f, register 1320 receives 0x4120 and register 1321 receives 0x0000.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1320, 2, regVal);
			// This PDU declares two registers from 1320 and carries four bytes, which keeps the
			// Modbus rule of two bytes per register. Declaring a count of 1 while passing four
			// bytes would break that pairing.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 绝对报警2上限
		/// </summary>
		public float ReadAbsoluteAlarm2High(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1322, 2);
            // The absolute high limit occupies registers 1322 and 1323, with the same
            // high-word-first layout as the low limit at 1320.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// This single reversal is what makes register 1322 the float's high half. Reversing
			// each register on its own would keep the bytes in order but put the low word first.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// A high limit of -5.5 travels as 0xC0 0xB0 0x00 0x00, is reversed, and ToSingle
			// returns -5.5.
			float val=(System.BitConverter.ToSingle(rVal, 0));
			return val;
		}
		/// <summary>
		/// 绝对报警2上限
		/// </summary>
		public void WriteAbsoluteAlarm2High(int address, float  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// -5.5f gives 0x00 0x00 0xB0 0xC0 on a little-endian host, which becomes 0xC0 0xB0
			// 0x00 0x00 after reversal, so register 1322 gets 0xC0B0 and register 1323 gets
			// 0x0000.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1322, 2, regVal);
			// The limit is written in one Write Multiple Registers request, so both halves of the
			// float go out in the same message, not as two separate writes.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 偏差报警2下限
		/// </summary>
		public float ReadDeviationAlarm2Low(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1324, 2);
            // The deviation low limit takes registers 1324 and 1325. The alarm 2 floats run in
            // steps of two, from 1320 up to 1332.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// The two registers read as 0x3F80 and 0x0000 arrive as 0x3F 0x80 0x00 0x00 and become
			// 0x00 0x00 0x80 0x3F here.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// Those bytes decode as 0x3F800000, which is 1.0. The value is returned as a float
			// with no unit or sign change.
			float val=(System.BitConverter.ToSingle(rVal, 0));
			return val;
		}
		/// <summary>
		/// 偏差报警2下限
		/// </summary>
		public void WriteDeviationAlarm2Low(int address, float  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// The float's bytes are reversed as a whole, so the high word always goes to the lower
			// register number, 1324, and the low word to 1325.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1324, 2, regVal);
			// The ADU for registers 1324 and 1325 takes the caller's address, so the same limit
			// can be set on any device reached over this stream.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 偏差报警2上限
		/// </summary>
		public float ReadDeviationAlarm2High(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1326, 2);
            // Registers 1326 and 1327 hold the deviation high limit. Asking for two registers is
            // what makes four bytes available to ToSingle below.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// If the device returned only one register, rVal would hold two bytes and the decode
			// below would throw instead of returning a partial value.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// A zero limit comes back as 0.0, since four zero bytes decode to positive zero.
			float val=(System.BitConverter.ToSingle(rVal, 0));
			return val;
		}
		/// <summary>
		/// 偏差报警2上限
		/// </summary>
		public void WriteDeviationAlarm2High(int address, float  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// Reversal happens once on the whole four-byte array. Splitting it into two
			// per-register swaps would put the low word first on the wire.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1326, 2, regVal);
			// The request covers registers 1326 and 1327 in one message, which keeps the two
			// halves of the float together.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 报警2高高偏差
		/// </summary>
		public float ReadAlarm2HighHighOffset(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1328, 2);
            // The high-high offset takes registers 1328 and 1329, right after the deviation
            // limits, in the same two-register float layout.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// The full reversal decodes register 1328 as the high word. Example: 0x4248 then
			// 0x0000 becomes 0x42480000.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// 0x42480000 decodes to 50.0. The offset is returned as stored, so a negative offset
			// keeps its sign bit.
			float val=(System.BitConverter.ToSingle(rVal, 0));
			return val;
		}
		/// <summary>
		/// 报警2高高偏差
		/// </summary>
		public void WriteAlarm2HighHighOffset(int address, float  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// 50.0f is sent as 0x42 0x48 0x00 0x00, so register 1328 holds 0x4248 and register
			// 1329 holds 0x0000.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1328, 2, regVal);
			// The write uses start register 1328 and a count of 2, matching the four-byte regVal
			// built above.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 报警2延迟开
		/// </summary>
		public float ReadAlarm2OnDelay(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1330, 2);
            // The on-delay is carried as a float in registers 1330 and 1331. It is neither
            // converted nor limited here.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// Reversing the two registers and their bytes in one step gives the little-endian
			// float layout BitConverter needs on such hosts.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// A delay of 2.5 in the registers (0x4020 0x0000) decodes from 0x40200000 to 2.5.
			float val=(System.BitConverter.ToSingle(rVal, 0));
			return val;
		}
		/// <summary>
		/// 报警2延迟开
		/// </summary>
		public void WriteAlarm2OnDelay(int address, float  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// 2.5f is sent high word first, as 0x40 0x20 0x00 0x00.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1330, 2, regVal);
			// Start register 1330 and a count of 2 must both change if this setting moves, because
			// the float always spans two registers.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 报警2延迟关
		/// </summary>
		public float ReadAlarm2OffDelay(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1332, 2);
            // The off-delay in registers 1332 and 1333 is the last alarm 2 float. It ends the
            // block that starts at 1315.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// The same whole-array reversal as the other float readers, so register 1332 supplies
			// the high word.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The decoded delay is returned as a float, and fractional values such as 0.5
			// (0x3F000000) come through as they are.
			float val=(System.BitConverter.ToSingle(rVal, 0));
			return val;
		}
		/// <summary>
		/// 报警2延迟关
		/// </summary>
		public void WriteAlarm2OffDelay(int address, float  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// 0.5f is sent as 0x3F 0x00 0x00 0x00, so register 1332 gets 0x3F00 and register 1333
			// gets 0x0000.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1332, 2, regVal);
			// The request carries four bytes for two registers starting at 1332. As with the other
			// writers, the reply is parsed but not returned.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 激振电压
		/// </summary>
		public short ReadExcitationVoltage(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1472, 1);
            // The excitation voltage is a single register at 1472, outside the alarm 2 block. It
            // is read with a count of 1.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// Only the two bytes of register 1472 are swapped. The value is taken as one whole
			// register, not split.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The register is returned as a signed code. Example: 0x000A reads as 10. Nothing here
			// converts it to volts.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 激振电压
		/// </summary>
		public void WriteExcitationVoltage(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// Any short is accepted and sent as two big-endian bytes. The method does not limit
			// the allowed range.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1472, 1, regVal);
			// The write targets register 1472 alone, so no neighbouring register is changed.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 数字报警1状态
		/// </summary>
		public short ReadDbAnnunciator1State(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1504, 1);
            // Annunciator state registers sit four apart at 1504, 1508, 1512 and 1516, each
            // followed by its mode register. Only a reader exists for a state, unlike the mode
            // next to it.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// The swap gives ToInt16 the host byte order for the one state register.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The state is returned as the raw signed register value, so a register of 0x0001
			// reads as 1.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}

		/// <summary>
		/// 数字报警1模式
		/// </summary>
		public short ReadDbAnnunciator1Mode(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1505, 1);
            // The mode of annunciator 1 is register 1505, one past its state at 1504.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// As with the state, only the two bytes of this single register are swapped.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The mode code is returned as stored, with no check against a set of valid modes.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 数字报警1模式
		/// </summary>
		public void WriteDbAnnunciator1Mode(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// The mode value is made big-endian before the PDU is built, the same way as every
			// short writer.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1505, 1, regVal);
			// Writing the mode at 1505 does not touch the read-only state register at 1504,
			// because the count is 1.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 数字报警2状态
		/// </summary>
		public short ReadDbAnnunciator2State(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1508, 1);
            // Annunciator 2's state is at 1508, which is 1504 plus 4. Annunciator n's state sits
            // at 1504 + 4(n-1).
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}

		/// <summary>
		/// 数字报警2模式
		/// </summary>
		public short ReadDbAnnunciator2Mode(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1509, 1);
            // Annunciator 2's mode is at 1509, one past its state. This state-plus-one pairing
            // holds for all four annunciators.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// The reversal adjusts only the host side, so the decoded value does not depend on the
			// host's byte order.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 数字报警2模式
		/// </summary>
		public void WriteDbAnnunciator2Mode(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// Example: mode 2 goes out as 0x00 0x02 after the reversal on a little-endian host.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1509, 1, regVal);
			// This request targets register 1509, so a copy-paste change to another annunciator
			// must update this number and the one in the reader together.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 数字报警3状态
		/// </summary>
		public short ReadDbAnnunciator3State(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1512, 1);
            // Annunciator 3's state is at 1512 = 1504 + 4·2.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}

		/// <summary>
		/// 数字报警3模式
		/// </summary>
		public short ReadDbAnnunciator3Mode(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1513, 1);
            // Annunciator 3's mode is register 1513.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 数字报警3模式
		/// </summary>
		public void WriteDbAnnunciator3Mode(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1513, 1, regVal);
			// This writes a single register at 1513. The reply is read with the Write Multiple
			// Registers function code passed to ReadRequestResponse.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// 数字报警4状态
		/// </summary>
		public short ReadDbAnnunciator4State(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1516, 1);
            // Annunciator 4's state at 1516 = 1504 + 4·3 is the last in the series.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}

		/// <summary>
		/// 数字报警4模式
		/// </summary>
		public short ReadDbAnnunciator4Mode(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1517, 1);
            // Annunciator 4's mode at 1517 follows its state register, as in the other three.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// 数字报警4模式
		/// </summary>
		public void WriteDbAnnunciator4Mode(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1517, 1, regVal);
			// A mode write for annunciator 4 reaches only register 1517.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// Usb协议
		/// </summary>
		public CommunicationProtocol ReadUsbProtocol(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1536, 1);
            // The USB protocol is one register at 1536, at the start of the three USB settings
            // that run to 1538.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			// The bytes are swapped before the cast below so the enum gets the value in host
			// order.
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The register is read as a short and cast to CommunicationProtocol. C# does not check
			// enum casts, so a register value with no matching member is still returned, holding
			// that number.
			CommunicationProtocol val=(CommunicationProtocol)(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// Usb协议
		/// </summary>
		public void WriteUsbProtocol(int address,CommunicationProtocol  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes((UInt16)value);
			// Casting to UInt16 makes GetBytes produce exactly two bytes, one register's worth,
			// which are then put in high-byte-first order.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1536, 1, regVal);
			// The enum's numeric value is written to register 1536. ReadUsbProtocol gets the same
			// number back through its short-to-enum cast.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// Usb识别符
		/// </summary>
		public short ReadUsbRecognitionCharacter(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1537, 1);
            // The USB identifier is the single register at 1537. It is returned as a plain short,
            // not as characters.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The identifier comes back as a signed number. Any character meaning is up to the
			// caller.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// Usb识别符
		/// </summary>
		public void WriteUsbRecognitionCharacter(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// The identifier value is sent as two big-endian bytes, like the other short settings.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1537, 1, regVal);
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}

		/// <summary>
		/// UsbDataFlow
		/// </summary>
		public short ReadUsbDataFlow(int address)
		{
			// 构建返回数据请求ADU
			byte[] moudbusReadHoldingRegisters = ModbusHelper.BuildPduReadHoldingRegisters(1538, 1);
            // USB data flow is register 1538, the last of the USB settings read here.
            byte[] request = ModbusEncoder.BuildRequest(address, moudbusReadHoldingRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
			// 读取返回数据
			byte[] result= ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // 解析返回数据
            ModbusHelper.ReadRegistersResponse registers = ModbusHelper.IntepretResponseReadHoldingRegsters(result);
			// 得到对应寄存器值
			byte[] rVal = registers.Values;
			if(BitConverter.IsLittleEndian) Array.Reverse(rVal);
			// The data flow setting is returned as a raw signed register value, with no mapping to
			// named options.
			short val=(System.BitConverter.ToInt16(rVal, 0));
			return val;
		}
		/// <summary>
		/// UsbDataFlow
		/// </summary>
		public void WriteUsbDataFlow(int address, short  value)
		{
			// 写寄存器值
			byte[] regVal = System.BitConverter.GetBytes(value);
			// The value is reversed on little-endian hosts so register 1538 receives its high byte
			// first.
			if (System.BitConverter.IsLittleEndian) Array.Reverse(regVal);
			// 构建返回数据请求ADU
			byte[] moudbusWriteMultipleRegisters = ModbusHelper.BuildPduWriteHoldingRegisters(1538, 1, regVal);
			// This last writer follows the same order as the rest: convert, reverse, build the
			// PDU, wrap it with the address, send, then read the acknowledgement.
			byte[] request = ModbusEncoder.BuildRequest(address, moudbusWriteMultipleRegisters);
			// 发送请求,等待响应数据
			this.Stream.Write(request, 0, request.Length);
            // 读取返回数据
            byte[] result = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // 解析返回数据
            ModbusHelper.IntepretResponseWriteRegsters(result);
		}
	}
}
