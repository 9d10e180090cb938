/*
 * Reads and writes single configuration registers of a Modbus device over the inherited Stream.
 * There is one method per register and direction, covering an Ethernet block at 0x62a–0x62f and a
 * serial block at 0x640–0x650. Each call builds a PDU with ModbusHelper, wraps it for the target
 * device address with ModbusEncoder.BuildRequest, and writes it to Stream. It then blocks on
 * ModbusEncoder.ReadRequestResponse for the reply with the matching function code, so the write
 * must come first and the next reply on Stream must answer that same request. Registers travel
 * big-endian: on a little-endian host each method reverses the bytes after BitConverter.GetBytes
 * on write and before BitConverter on read.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        /// <summary>
        /// Stores a flag in register 0x62a. true is sent as 1 and false as 0, using Write Multiple
        /// Registers with a quantity of one.
        /// </summary>
        public void WriteEthernetDataFormatUnit(int address, bool value)
        {
            // The ternary yields a ushort, so GetBytes returns exactly two bytes, which fill one
            // register. On a little-endian host, true gives {0x01, 0x00}.
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            // Modbus puts the high byte first, so the host-order pair is flipped: {0x01, 0x00}
            // becomes {0x00, 0x01}. On a big-endian host GetBytes already gives that order, so the
            // reverse is skipped.
            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // The PDU starts at register 0x62a with a quantity of 1. The quantity must agree with
            // the two payload bytes in values.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x62a, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            // The whole request goes out before any reply is read. ReadRequestResponse then reads
            // from this same Stream, so no other request may be sent between these two calls.
            Stream.Write(req, 0, req.Length);

            // The expected function code is Write Multiple Registers because the PDU above was
            // built for that function, even though only one register is written.
            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // Nothing is returned to the caller, so any check of the reply happens inside
            // IntepretResponseWriteRegsters.
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads register 0x62b as a signed 16-bit number. A raw 0x002C comes back as 44. Raw
        /// values of 0x8000 and above come back negative, for example 0xFFFF as -1.
        /// </summary>
        public short ReadEthernetSeparationCharacter(int address)
        {
            // This asks for one holding register starting at 0x62b, so the reply should carry two
            // data bytes.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x62b, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // The parsed reply exposes the register bytes in wire order, high byte first.
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            // BitConverter reads in host order, so the big-endian pair is flipped first. The wire
            // bytes {0x00, 0x2C} become {0x2C, 0x00} on a little-endian host. Array.Reverse works
            // in place on this array.
            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // Only the first two bytes are decoded. This relies on the reply holding exactly one
            // register, because with more bytes the reverse would move the later ones to the
            // front.
            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes a signed 16-bit value to 0x62b, the register ReadEthernetSeparationCharacter
        /// reads back. Negative values go out in two's complement, so -1 is sent as 0xFF 0xFF.
        /// </summary>
        public void WriteEthernetSeparationCharacter(int address, Int16 value)
        {
            // For example, 0x1234 gives {0x34, 0x12} on a little-endian host, and the reverse
            // below turns it into {0x12, 0x34} for the wire.
            byte[] values = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x62b, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            // The code waits for the reply before returning, so a caller can issue the next
            // request as soon as this method ends.
            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads register 0x62c as a flag. Only a raw value of exactly 1 gives true; 0, 2 or any
        /// other value gives false.
        /// </summary>
        public Boolean ReadEthernetLineFeed(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x62c, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // The comparison is made on the signed value, so a raw 0xFFFF, decoded as -1, is also
            // false.
            Boolean readValue = BitConverter.ToInt16(values, 0) == 1 ;
            return readValue;
        }

        /// <summary>
        /// Writes 1 or 0 to 0x62c, which ReadEthernetLineFeed maps back to true and false.
        /// </summary>
        public void WriteEthernetLineFeed(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // Register 0x62c with a quantity of one, the same target ReadEthernetLineFeed reads.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x62c, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// the ETHERNET_DEVICE_ADDRESS parameter indicates the Modbus device address of the device.
        /// </summary>
        public Int16 ReadEthernetDeviceAddress(int address)
        {
            // The address argument only routes the request through BuildRequest. The register read
            // is always 0x62d, whichever device answers.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x62d, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // The result is returned as signed, so a raw value above 0x7FFF would come back
            // negative.
            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes register 0x62d on the device reached at address. The request is routed by the
        /// address argument, not by the value being written, so later calls keep using whatever
        /// address their callers pass.
        /// </summary>
        public void WriteEthernetDeviceAddress(int address, Int16 value)
        {
            byte[] values = BitConverter.GetBytes(value);


            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // The PDU targets register 0x62d, the one ReadEthernetDeviceAddress reads, with a
            // quantity of one.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x62d, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// the ETHERNET_MODBUS_MODE parameter indicates the communication format of the device in Modbus protocol.
        /// </summary>
        public ModbusProtocolFormat ReadEthernetModbusMode(int address)
        {
            // Reads register 0x62e and casts the signed 16-bit value straight to
            // ModbusProtocolFormat with no range check. A raw value that has no named member still
            // comes back as that numeric enum value.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x62e, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // For example, wire bytes {0x00, 0x01} decode to 1, which becomes the
            // ModbusProtocolFormat value 1.
            ModbusProtocolFormat readValue = (ModbusProtocolFormat)BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Sends the enum's numeric value to register 0x62e as one register.
        /// </summary>
        public void WriteEthernetModbusMode(int address, ModbusProtocolFormat value)
        {
            // The cast to ushort keeps the low 16 bits of the enum value, so GetBytes returns two
            // bytes. A negative value would wrap, for example -1 to 0xFFFF.
            byte[] values = BitConverter.GetBytes((ushort)value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x62e, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// the ETHERNET_MODBUS_EOL parameter indicates the last byte of frame of the Modbus unit.
        /// </summary>
        public Int16 ReadEthernetModbusEol(int address)
        {
            // Reads 0x62f, the last register of the Ethernet block, as a signed 16-bit number with
            // no further mapping.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x62f, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes a signed 16-bit value to 0x62f. Apart from the register number, the steps are the
        /// same as the other Int16 writers.
        /// </summary>
        public void WriteEthernetModbusEol(int address, Int16 value)
        {
            byte[] values = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // The PDU targets 0x62f, the same register ReadEthernetModbusEol reads.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x62f, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// the SERIAL_PROTOCOL parameter indicates the communication protocol of the serial device.
        /// </summary>
        public CommunicationProtocol ReadSerialProtocol(int address)
        {
            // Reads 0x640, the start of the serial block. The raw value is cast to
            // CommunicationProtocol without validation, in the same way ReadEthernetModbusMode
            // casts its value.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x640, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // For example, a raw value of 2 becomes the CommunicationProtocol value 2, whether or
            // not a member is named for it.
            CommunicationProtocol readValue = (CommunicationProtocol)BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes the enum's numeric value to register 0x640.
        /// </summary>
        public void WriteSerialProtocol(int address, CommunicationProtocol value)
        {
            // The cast to ushort turns the enum into exactly two bytes, so the payload fills one
            // register.
            byte[] values = BitConverter.GetBytes((ushort)value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x640, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// the SERIAL_RECOGNITION_CHARACTER parameter indicates the separator that the serial device recognizes as the end character of a transmission.
        /// </summary>
        public Int16 ReadSerialRecognitionCharacter(int address)
        {
            // Reads 0x641 as a signed 16-bit number. A character code such as 0x0D comes back as
            // 13; the code does not convert it to a char.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x641, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes a signed 16-bit value to 0x641. A character code has to be passed as its numeric
        /// value.
        /// </summary>
        public void WriteSerialRecognitionCharacter(int address, Int16 value)
        {
            byte[] values = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // Register 0x641 with a quantity of one, the same register
            // ReadSerialRecognitionCharacter decodes.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x641, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads 0x642 as a raw signed 16-bit number with no mapping to any named values.
        /// </summary>
        public Int16 ReadSerialDataFlow(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x642, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes a raw signed 16-bit value to 0x642. The value is not checked before it is sent.
        /// </summary>
        public void WriteSerialDataFlow(int address, Int16 value)
        {
            byte[] values = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // Register 0x642 with a quantity of one, the same register ReadSerialDataFlow reads.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x642, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads register 0x643 and decodes it like the other flags: only a raw value of 1 gives
        /// true.
        /// </summary>
        public Boolean ReadSerialEchoMode(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x643, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Boolean readValue = BitConverter.ToInt16(values, 0) == 1;
            return readValue;
        }

        /// <summary>
        /// Writes 1 for true and 0 for false to 0x643.
        /// </summary>
        public void WriteSerialEchoMode(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x643, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// SERIAL_CONTINUOUS_DATA_PERIOD
        /// </summary>
        public float ReadSerialContinuousDataPeriod(int address)
        {
            // Reads two registers, 0x644 and 0x645, as one 32-bit float. The next register any
            // method here touches is 0x646, so 0x645 is the second half of this value.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x644, 2);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            // Reversing all four bytes swaps both the word order and the byte order into
            // little-endian host order. For example, wire {0x3F, 0x80, 0x00, 0x00} becomes {0x00,
            // 0x00, 0x80, 0x3F}, which ToSingle reads as 1.0.
            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // ToSingle needs four bytes at index 0, and the two requested registers supply exactly
            // that.
            float readValue = BitConverter.ToSingle(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes an IEEE 754 single-precision value across 0x644 and 0x645, with the high word in
        /// the lower register.
        /// </summary>
        public void WriteSerialContinuousDataPeriod(int address, float value)
        {
            // GetBytes on a float returns four bytes. 1.0f gives {0x00, 0x00, 0x80, 0x3F} on a
            // little-endian host.
            byte[] values = BitConverter.GetBytes(value);

            // After the reverse the bytes are {0x3F, 0x80, 0x00, 0x00}, so 0x644 receives 0x3F80
            // and 0x645 receives 0x0000.
            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // The quantity of 2 must agree with the four payload bytes. This is the only writer
            // here that sends more than one register.
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x644, 2, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            // The reply is still checked as Write Multiple Registers, the same function code the
            // single-register writers use.
            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// the status of Enable or Disable the additional information transmitted
        /// </summary>
        public Boolean ReadSerialDataFormatStatus(int address)
        {
            // Reads register 0x646, the first of the data-format flags 0x646–0x64a that follow the
            // float, and compares it with 1.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x646, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Boolean readValue = BitConverter.ToInt16(values, 0) == 1;
            return readValue;
        }

        /// <summary>
        /// Writes the 0x646 flag as 1 or 0, which ReadSerialDataFormatStatus maps back to true and
        /// false.
        /// </summary>
        public void WriteSerialDataFormatStatus(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x646, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// the status of Enable or Disable the reading.
        /// </summary>
        public Boolean ReadSerialDataFormatReading(int address)
        {
            // Reads register 0x647 with the same flag decoding: exactly 1 gives true, anything
            // else gives false.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x647, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Boolean readValue = BitConverter.ToInt16(values, 0) == 1;
            return readValue;
        }

        /// <summary>
        /// Writes 1 or 0 to 0x647.
        /// </summary>
        public void WriteSerialDataFormatReading(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x647, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads register 0x648 as a flag. Only a raw value of 1 gives true.
        /// </summary>
        public Boolean ReadSerialDataFormatPeak(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x648, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Boolean readValue = BitConverter.ToInt16(values, 0) == 1;
            return readValue;
        }

        /// <summary>
        /// Writes 1 or 0 to 0x648, the register ReadSerialDataFormatPeak reads.
        /// </summary>
        public void WriteSerialDataFormatPeak(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x648, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads register 0x649 as a flag, the last one before the registers that mirror the
        /// Ethernet block.
        /// </summary>
        public Boolean ReadSerialDataFormatValley(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x649, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Boolean readValue = BitConverter.ToInt16(values, 0) == 1;
            return readValue;
        }

        /// <summary>
        /// Writes 1 or 0 to 0x649.
        /// </summary>
        public void WriteSerialDataFormatValley(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x649, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads 0x64a, which pairs with 0x62a written by WriteEthernetDataFormatUnit. From 0x64a
        /// to 0x64f, each serial register sits 0x20 above the Ethernet register with the matching
        /// name and encoding.
        /// </summary>
        public Boolean ReadSerialDataFormatUnit(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x64a, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Boolean readValue = BitConverter.ToInt16(values, 0) == 1;
            return readValue;
        }

        /// <summary>
        /// Writes 1 or 0 to 0x64a. The encoding is the same as WriteEthernetDataFormatUnit uses for
        /// 0x62a.
        /// </summary>
        public void WriteSerialDataFormatUnit(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x64a, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads 0x64b, the serial counterpart of 0x62b, as a signed 16-bit number.
        /// </summary>
        public Int16 ReadSerialSeparationCharacter(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x64b, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // As on the Ethernet side, a raw 0xFFFF comes back as -1 because the value is decoded
            // as signed.
            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes a signed 16-bit value to 0x64b. Negative values go out in two's complement.
        /// </summary>
        public void WriteSerialSeparationCharacter(int address, Int16 value)
        {
            byte[] values = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x64b, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads 0x64c, the serial counterpart of 0x62c. Only a raw value of 1 gives true.
        /// </summary>
        public Boolean ReadSerialLineFeed(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x64c, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Boolean readValue = BitConverter.ToInt16(values, 0) == 1;
            return readValue;
        }

        /// <summary>
        /// Writes 1 or 0 to 0x64c.
        /// </summary>
        public void WriteSerialLineFeed(int address, bool value)
        {
            byte[] values = BitConverter.GetBytes(value?(ushort)1:(ushort)0);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x64c, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads register 0x64d. The address argument routes the request and has no link to the
        /// value read back.
        /// </summary>
        public Int16 ReadSerialDeviceAddress(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x64d, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes a 16-bit value to 0x64d on the device reached at address. The request itself
        /// still uses the address argument, not the new value.
        /// </summary>
        public void WriteSerialDeviceAddress(int address, Int16 value)
        {
            byte[] values = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x64d, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads 0x64e and casts the raw signed value to ModbusProtocolFormat unchecked, as
        /// ReadEthernetModbusMode does for 0x62e.
        /// </summary>
        public ModbusProtocolFormat ReadSerialModbusMode(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x64e, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            ModbusProtocolFormat readValue = (ModbusProtocolFormat)BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes the enum's numeric value to 0x64e, with the same ushort cast as
        /// WriteEthernetModbusMode.
        /// </summary>
        public void WriteSerialModbusMode(int address, ModbusProtocolFormat value)
        {
            byte[] values = BitConverter.GetBytes((ushort)value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x64e, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads 0x64f as a signed 16-bit number, the serial counterpart of 0x62f.
        /// </summary>
        public Int16 ReadSerialModbusEol(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x64f, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            Int16 readValue = BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes a signed 16-bit value to 0x64f.
        /// </summary>
        public void WriteSerialModbusEol(int address, Int16 value)
        {
            byte[] values = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x64f, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }

        /// <summary>
        /// Reads 0x650, the highest register any method here uses, and casts the raw signed value
        /// to SerialMode without validation.
        /// </summary>
        public SerialMode ReadSerialMode(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(0x650, 1);
            byte[] req = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(req, 0, req.Length);

            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readRegistersResponse = ModbusHelper.IntepretResponseReadHoldingRegsters(data);
            byte[] values = readRegistersResponse.Values;

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            // For example, wire bytes {0x00, 0x03} decode to 3, which becomes the SerialMode value
            // 3.
            SerialMode readValue = (SerialMode)BitConverter.ToInt16(values, 0);
            return readValue;
        }

        /// <summary>
        /// Writes the enum's numeric value to 0x650 as a single register.
        /// </summary>
        public void WriteSerialMode(int address, SerialMode value)
        {
            // The cast to ushort keeps the low 16 bits of the enum value, so exactly two bytes are
            // sent.
            byte[] values = BitConverter.GetBytes((ushort)value);

            if (BitConverter.IsLittleEndian == true)
                Array.Reverse(values);

            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(0x650, 1, values);

            byte[] req = ModbusEncoder.BuildRequest((int)address, pdu);
            Stream.Write(req, 0, req.Length);

            // The write is only complete once this reply has been read, which keeps the next
            // request on Stream from overlapping this one.
            byte[] data = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(data);
        }
    }
}
