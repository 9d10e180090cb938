/*
 * Exposes the controller's USB and Ethernet communication settings as typed get and set calls,
 * each tied to one or two holding registers, with the USB block starting at register 1539 and the
 * Ethernet block at 1568. Every reader builds a read-holding-registers PDU, wraps it with the
 * device address through ModbusEncoder, writes it to the shared Stream, then blocks to read the
 * reply and pulls out the register bytes with ModbusHelper. Every writer works the other way: it
 * turns the value into big-endian bytes, builds a write PDU for the same register, sends it, and
 * reads the reply back. Requests and replies share one Stream, so each call must finish reading
 * its reply before another request is written. Registers carry their high byte first, so both
 * directions reverse byte order on little-endian hosts before BitConverter reads or after it
 * writes.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        /// <summary>
        /// Read the set value in USB echo mode
        /// To read:       01 03 06 03 00 01 74 0B
        /// Response:     01 03 02 00 01 79 84
        /// This version is for TE measurement.
        /// </summary>
        /// <returns></returns>
        public bool ReadUsbEchoMode(int address)
        {
            // One register is two bytes. In the example request 01 03 06 03 00 01 74 0B, 01 is the
            // device address, 03 the function code, 06 03 the start register and 00 01 the
            // register count. The last two bytes check the frame.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1539, 1);//Start address: 0603H(1539) Register Length: 1;
            // The caller's address becomes the first byte of the frame, so one instance can reach
            // different devices on the line by passing different numbers.
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            // The whole request is written before any reply is read. If another request were
            // written in between, the reply read next would not belong to this call.
            Stream.Write(requestFrame, 0, requestFrame.Length);            
            // The expected function code tells the reader which reply layout to accept. For the
            // read example the reply is 01 03 02 00 01 79 84: byte count 02, then the data 00 01.
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Only the data bytes, here 00 01, come back in Values. The address, function code,
            // byte count and check bytes stay behind in the helper.
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            // Registers arrive high byte first, but BitConverter reads in host order. On
            // little-endian hosts the data 00 01 is flipped to 01 00, which ToInt16 reads as 1.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // Only a register value of exactly 1 gives true. A value of 0, 2 or anything else
            // gives false, so a reply of 00 02 reads as off.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:(1) 01 06 06 03 00 01 B4 0A
        /// 0x00 0x01 En turn on echo mode; 0x00 0x00 En disable echo mode (default)
        /// This version is for TE measurement.
        /// Response:     01 06 06 03 00 01 B4 0A
        /// </summary>        
        public void WriteUsbEchoMode(int address, bool value)
        {
            // true maps to 1 and false to 0. The ushort cast makes GetBytes return exactly two
            // bytes, one register's worth.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value? 1:0));
            // On little-endian hosts 1 comes out of GetBytes as 01 00. Reversing it gives 00 01,
            // the register value seen in the example write frame.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This uses the same register and count as ReadUsbEchoMode, so reading right after a
            // successful write returns the value just set.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1539, 1, writeValue);//Start address: 0603H(1539) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            // The reply is read even though nothing is returned. This takes it off the Stream, so
            // the next call's reply read does not pick up these bytes.
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // The interpreted reply goes no further. The method ends once the helper has processed
            // it and gives the caller nothing back.
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value in continuous data period in USB
        /// To read:       01 03 06 04 00 02 C4 0A
        /// Response:     01 03 04 41 20 00 00 6F 10
        /// </summary>
        public float ReadUsbContinuousDataPeriod(int address)
        {
            // Two registers are read because the value is a 32-bit float spread across two
            // consecutive registers. That gives four data bytes, as in the example reply 01 03 04
            // 41 20 00 00 6F 10.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1540, 2);//Start address: 0604H(1540) Register Length: 2;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            // Reversing all four bytes at once turns the high-register-first, high-byte-first
            // order into host order. The data 41 20 00 00 becomes 00 00 20 41, which ToSingle
            // reads as 10.0.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // ToSingle reads four bytes from index 0. If Values held fewer than four bytes,
            // BitConverter would throw instead of returning a number.
            float value = BitConverter.ToSingle(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// Write the value in continuous data period in USB
        /// To write:      01 10 06 04 00 02 04 41 20 00 00 C3 72 
        /// Response:     01 10 06 04 00 02 80 0A
        /// Parameters : Continuous data period, unit is s, default value is 8.0     
        /// </summary>
        public void WriteUsbContinuousDataPeriod(int address, float value)
        {
            // GetBytes on a float gives the four IEEE 754 bytes in host order. For 10.0 on a
            // little-endian host that is 00 00 20 41.
            byte[] writeValue = BitConverter.GetBytes(value);
            // Reversing turns 00 00 20 41 into 41 20 00 00, the data bytes in the example write
            // frame, with the high register first.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // The count of 2 matches the four data bytes. In the example frame 01 10 06 04 00 02
            // 04 41 20 00 00, function 10 is followed by start register, count 00 02 and byte
            // count 04.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1540, 2, writeValue);//Start address: 0604H(1540) Register Length: 2;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            // The write reply 01 10 06 04 00 02 80 0A in the example repeats the start register
            // and count but not the data. That is why it is only interpreted, not compared with
            // the value sent.
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the data format status in USB
        /// To read:       01 03 06 06 00 01 65 0A
        /// Response:     01 03 02 00 01 79 84
        /// </summary>
        /// <returns></returns>
        public bool ReadUsbDataFormatStatus(int address)
        {
            // Register 1542 comes straight after the two period registers 1540 and 1541. A single
            // register is enough because the setting is on or off.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1542, 1);//Start address: 0606H(1542) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            // A one-register reply has two data bytes. Reversing them swaps high and low, so 00 01
            // reaches ToInt16 as 01 00.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 01 gives 1 and therefore true. Any value other than 1
            // reads as false.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:      01 06 06 06 00 01 E4 0B
        /// Response:     01 06 06 06 00 01 E4 0B
        /// Parameters : True --- Turn on data format with status; False --- turn off data format with status (defualt)
        /// </summary>
        public void WriteUsbDataFormatStatus(int address, bool value)
        {
            // Only 0 or 1 is ever sent for this flag, so this register never receives any other
            // value from this class.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This is the same single register that ReadUsbDataFormatStatus reads, so writes and
            // reads stay paired.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1542, 1, writeValue);//Start address: 0606H(1542) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            // This reply must be drained before the next request. Otherwise a following read would
            // parse this write's echo as its own answer.
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of data format reading in USB
        /// To read:       01 03 06 07 00 01 35 0B
        /// Response:     01 03 02 00 00 B8 44
        /// </summary>
        /// <returns></returns>
        public bool ReadUsbDataFormatReading(int address)
        {
            // Register 1543 sits directly after the status flag at 1542, and like it holds a
            // single on/off register.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1543, 1);//Start address: 0607H(1543) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data here is 00 00, which gives 0 and therefore false, the off
            // state.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:      01 06 06 07 00 01 F5 CB
        /// Response:     01 06 06 07 00 01 F5 CB
        /// Parameters : True --- Turn on data format with reading; False --- turn off data format with reading (defualt)     
        /// </summary>
        public void WriteUsbDataFormatReading(int address, bool value)
        {
            // true becomes register value 00 01 after the byte swap, and false becomes 00 00.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This is the same register as ReadUsbDataFormatReading, so a value set here is what
            // that method reports next.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1543, 1, writeValue);//Start address: 0607H(1543) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of data format peak in USB
        /// To read:    01 03 06 08 00 01 04 0B
        /// Response:     01  03  02  00  01  79  84
        /// </summary>
        /// <returns></returns>
        public bool ReadUsbDataFormatPeak(int address)
        {
            // Register 1544 is the next flag in the USB block, read one register at a time like
            // its neighbours.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1544, 1);//Start address: 0608H(1544) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 01 reads as true. A register holding 2 or more would read
            // as false here.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:    01 06 06 08 00 01 34 0B
        /// Response:     01 06 06 08 00 01 34 0B
        /// Parameters : True --- Turn on data format with peak; False --- turn off data format with peak (defualt)   
        /// </summary>
        public void WriteUsbDataFormatPeak(int address, bool value)
        {
            // The two bytes from GetBytes are in host order and need the swap below before they go
            // into the frame.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // Sending to register 1544 with a count of 1 means only this flag changes. The
            // neighbouring flags are untouched.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1544, 1, writeValue);//Start address: 0608H(1544) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of data format valley in USB
        /// To read:     01 03 06 09 00 01 D4 0A
        /// Response:     01  03  02  00  00  B8  44
        /// </summary>        
        public bool ReadUsbDataFormatValley(int address)
        {
            // Register 1545 is the valley flag, placed directly after the peak flag at 1544.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1545, 1);//Start address: 0609H(1545) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 00 reads as false. Only exactly 1 reads as true.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:    01 06 06 09 00 01 55 CA
        /// Response:     01 06 06 09 00 01 55 CA
        /// Parameters : True --- Turn on data format with valley; False --- turn off data format with valley (defualt)
        /// </summary>        
        public void WriteUsbDataFormatValley(int address, bool value)
        {
            // The ternary keeps the sent value to 0 or 1, whatever the caller passes.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value? 1:0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This write covers one register only, so the flags at 1544 and 1546 keep their
            // current values.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1545, 1, writeValue);//Start address: 0609H(1545) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of data format unit in USB
        /// To read:     01 03 06 0A 00 01 A4 0B
        /// Response:   01 03 02 00 01 79 84
        /// </summary>        
        public bool ReadUsbDataFormatUnit(int address)
        {
            // Register 1546 holds the unit flag. It is read with a count of 1, like the other
            // format flags.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1546, 1);//Start address: 060AH(1546) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // A reply of 00 01 makes this true. Any other register value makes it false.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:    01 06 06 0A 00 01 E5 CA
        /// Response:   01 06 06 0A 00 01 E5 CA
        /// Parameters : True --- Turn on data format with unit; FALSE --- turn off data format with unit
        /// </summary>        
        public void WriteUsbDataFormatUnit(int address, bool value)
        {
            // true and false become 1 and 0 before conversion, giving the two-byte register value
            // 00 01 or 00 00 once swapped.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This is the same register the unit reader uses, so a set followed by a get
            // round-trips.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1546, 1, writeValue);//Start address: 060AH(1546) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of separation character in USB
        /// To read:     01 03 06 0B 00 01 F5 CA
        /// Response:   01 03 02 00 01 79 84
        /// </summary>
        /// <returns></returns>
        public bool ReadUsbSeparationCharacter(int address)
        {
            // Register 1547 is read as one register and reported as a flag rather than as a
            // character value.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1547, 1);//Start address: 060BH(1547) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // Only a register value of 1 counts as set. The example reply data 00 01 gives true.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:    01 06 06 0B 00 01 74 0A
        /// Response:   01 06 06 0B 00 01 74 0A
        /// Parameters : True --- setting separation character; False --- canceling separation character
        /// </summary>        
        public void WriteUsbSeparationCharacter(int address, bool value)
        {
            // Only 0 or 1 reaches the device from here. No character code is ever written through
            // this method.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value?1:0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This writes just register 1547, leaving the line feed setting at 1548 as it is.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1547, 1, writeValue);//Start address: 060BH(1547) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of line feed in USB
        /// To read:     01 03 06 0C 00 01 04 0A
        /// Response:   01 03 02 00 01 79 84
        /// </summary>
        public bool ReadUsbLineFeed(int address)
        {
            // Register 1548 holds the USB line feed flag, read as one register.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1548, 1);//Start address: 060CH(1548) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 01 reads as true. 0 and any value other than 1 read as
            // false.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:    01 06 06 0C 00 01 35 CA
        /// Reponse:   01 06 06 0C 00 01 35 CA 
        /// Parameters : True --- Turn on line feed; False --- turn off line feed
        /// </summary>        
        public void WriteUsbLineFeed(int address, bool value)
        {
            // The flag becomes 1 or 0, and after the byte swap the register data is 00 01 or 00
            // 00.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value? 1:0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This is the same single register ReadUsbLineFeed reads, so the two stay in step.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1548, 1, writeValue);//Start address: 060CH(1548) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of device address in USB
        /// To read:      01 03 06 0D 00 01 14 0A
        /// Response:   01 03 02 00 01 79 84
        /// </summary>        
        public short ReadUsbDeviceAddress(int address)
        {
            // Unlike the flags above, register 1549 is returned as a number, so its full 16-bit
            // value matters.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1549, 1);//Start address: 060DH(1549) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The raw register value is returned without mapping. The example reply data 00 01
            // gives 1, and a register of FF FF would come back as -1 because ToInt16 is signed.
            short value = BitConverter.ToInt16(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// To write:  01 06 06 0D 00 01 A5 CB
        /// Response:   01 06 06 0D 00 01 A5 CB
        /// Parameters : Range 0-15;
        /// </summary>        
        public void WriteUsbDeviceAddress(int address, short value)
        {
            // GetBytes on a short gives two bytes in host order. For 5 that is 05 00, which the
            // swap below turns into the register data 00 05.
            byte[] writeValue = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // The value is sent as given. No range is applied here, so any short, including a
            // negative one, is encoded as its two bytes.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1549, 1, writeValue);//Start address: 060DH(1549) Register Length: 1;

            // The frame is addressed with the address argument, not with value. The number being
            // written and the device being spoken to are separate.
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }        

        /// <summary>
        /// Read the value of modbus mode in USB
        /// To read:    01 03 06 0E 00 01 45 CB
        /// Response:   01 03 02 00 02 38 45
        /// </summary>        
        public ModbusProtocolFormat ReadUsbModbusMode(int address)
        {
            // Register 1550 is read as one register and turned into a ModbusProtocolFormat value.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1550, 1);//Start address: 060EH(1550) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // Casting a number to an enum never fails in C#. A register value with no matching
            // member still comes back, as an undefined enum value, so the example data 00 02 gives
            // the enum with underlying value 2.
            var value = (ModbusProtocolFormat)BitConverter.ToInt16(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// To write:       01 06 06 0E 00 02 F4 0A
        /// Response:  01 T6 06 0E 00 02 F4 0A
        /// Parameters : 0 -RTU; 1 -ASCII (default value is 0)
        /// </summary>        
        public void WriteUsbModbusMode(int address, ModbusProtocolFormat value)
        {
            // The enum is cast to its underlying number before conversion. A member with value 1
            // becomes the register data 00 01 after the swap.
            byte[] writeValue = BitConverter.GetBytes((ushort)value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This targets the same register the mode reader uses, so a written mode can be read
            // back through ReadUsbModbusMode.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1550, 1, writeValue);//Start address: 060EH(1550) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of modbus end of line in USB
        /// To read:       01 03 06 0F 00 01 B5 CB
        /// Response:     01 03 02 00 02 38 45
        /// </summary>        
        public short ReadUsbModbusEol(int address)
        {
            // Register 1551 holds the line ending selection and is returned as a plain number
            // rather than an enum.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1551, 1);//Start address: 060FH(1551) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The number is returned as read. The example reply data 00 02 gives 2.
            short value = BitConverter.ToInt16(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// To write:       01 06 06 0F 00 00 f4 ca
        /// Response:    01 T6 06 0E 00 02 F4 0A
        /// Parameters : 0 -none; 1 -CRLF; 2 -CR; 3 -LF (default value is 0)
        /// </summary>       
        public void WriteUsbModbusEol(int address, short value)
        {
            // The value goes out as its two bytes. 3 becomes 03 00 from GetBytes and 00 03 after
            // the swap.
            byte[] writeValue = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This writes one register at 1551, the last register of the USB block used in this
            // class.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1551, 1, writeValue);//Start address: 060FH(1551) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the ethernet protocol type in ethernet
        /// Toread:      01 03 06 20 00 01 44 26
        /// Response:     01 03 02 00 00 b8 44
        /// </summary>
        public CommunicationProtocol ReadEthernetProtocol(int address)
        {
            // The Ethernet settings start at register 1568, a separate block from the USB
            // registers above.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1568, 1);//Start address: 0620H(1568) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // As with the mode reader, any register value becomes a CommunicationProtocol value,
            // defined member or not. The example reply data 00 00 gives the member with value 0.
            var value = (CommunicationProtocol)BitConverter.ToInt16(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// To write:       01 06 06 20 00 00 53 DB
        /// Response:    01 06 06 20 00 00 53 DB
        /// Parameters : 0 -TCP; 1-UDP client; 2-UDP server
        /// </summary>        
        public void WriteEthernetProtocol(int address, CommunicationProtocol value)
        {
            // The enum's underlying number is cast to ushort, so a member with value 2 is sent as
            // register data 00 02.
            byte[] writeValue = BitConverter.GetBytes((ushort)value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This is the same register as ReadEthernetProtocol, written with a count of 1.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1568, 1, writeValue);//Start address: 0620H(1568) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of separation character in Ethernet
        /// To read:      01 03 06 21 00 01 95 E7
        /// Response:     01 03 02 00 01 79 84
        /// </summary>        
        public short ReadEthernetRecognitionCharacter(int address)
        {
            // Register 1569 is read as a raw 16-bit number here, not as an on/off flag.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1569, 1);//Start address: 0621H(1569) Register Length: 1; 
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The full signed register value is returned. The example reply data 00 01 gives 1.
            short value = BitConverter.ToInt16(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// To write:     01 06 06 21 00 01 D5 EB
        /// Reponse:     01 06 06 21 00 01 D5 EB 
        /// Parameters : True --- setting separation character; False --- canceling separation character
        /// </summary>        
        public void WriteEthernetRecognitionCharacter(int address, short value)
        {
            // The short is sent as given, so 1 becomes the register data 00 01 after the swap, as
            // in the example frame.
            byte[] writeValue = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1569, 1, writeValue);//Start address: 0621H(1569) Register Length: 1; 
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }
        
        /// <summary>
        /// Read the value of data flow in Ethernet
        /// To read:      01 03 06 22 00 01 e4 27
        /// Response:     01 03 02 00 01 79 84
        /// </summary>        
        public short ReadEthernetDataFlow(int address)
        {
            // Register 1570 holds the Ethernet data flow setting, returned as a number.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1570, 1);//Start address: 0622H(1570) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 01 gives 1. Values such as 2 come back unchanged, since no
            // mapping is applied.
            short value = BitConverter.ToInt16(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// To write:        01 06 06 22 00 01 14 C7
        /// Response:     01 06 06 22 00 01 14 C7
        /// Parameters: 0-continuous data off; 1-continuous data then off; 2-continuous default       
        /// </summary>        
        public void WriteEthernetDataFlow(int address, short value)
        {
            // The value goes out unchanged. 2 becomes 00 02 in the frame after the swap.
            byte[] writeValue = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This writes one register at 1570. The echo flag at 1571 is not touched.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1570, 1, writeValue);//Start address: 0622H(1570) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of echo mode in Ethernet
        /// To read:      01 03 06 23 00 01 b4 d7
        /// Response:     01 03 02 00 01 79 84
        /// </summary>        
        public bool ReadEthernetEchoMode(int address)
        {
            // Register 1571 is the Ethernet echo flag, the counterpart of the USB echo flag at
            // 1539.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1571, 1);//Start address: 0623H(1571) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // Only a register value of exactly 1 gives true. The example reply data 00 01 is on.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:           01 06 06 23 00 01 74 17
        /// Response:        01 06 06 23 00 01 74 17       
        /// Parameters: False -echo mode off; True -echo mode on
        /// </summary>        
        public void WriteEthernetEchoMode(int address, bool value)
        {
            // The flag becomes 0 or 1, so this register only ever receives 00 00 or 00 01 from
            // here.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // Writing register 1571 with a count of 1 changes only the Ethernet echo setting, not
            // the USB one.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1571, 1, writeValue);//Start address: 0623H(1571) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of continuous data period in Ethernet
        /// To read:     01 03 06 24 00 02 04 27
        /// Response:     01 03 04 41 20 00 00 6F 10
        /// </summary>        
        public float ReadEthernetContinuousDataPeriod(int address)
        {
            // Two registers from 1572 are read together because the period is a four-byte float,
            // covering 1572 and 1573.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1572, 2);//Start address: 0624H(1572) Register Length: 2;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            // Reversing all four bytes puts them in host order. The example data 41 20 00 00
            // becomes 00 00 20 41, which ToSingle reads as 10.0.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // ToSingle needs at least four bytes in Values. A shorter reply makes BitConverter
            // throw rather than return a value.
            float value = BitConverter.ToSingle(valueBytes, 0);            
            return value;
        }

        /// <summary>
        /// To write:      01 10 06 24 00 02 04 41 20 00 00 c3 9f
        /// Response:     01 10 06 24 00 02 81 ca
        /// Parameters : Continuous data period, unit is s, default value is 8.0     
        /// </summary>        
        public void WriteEthernetContinuousDataPeriod(int address, float value)
        {
            // For 10.0 on a little-endian host GetBytes gives 00 00 20 41, and the reversal below
            // turns it into 41 20 00 00.
            byte[] writeValue = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // The count of 2 covers both float registers. The example frame carries byte count 04
            // and then the data 41 20 00 00.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1572, 2, writeValue);//Start address: 0624H(1572) Register Length: 2;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }
        
        /// <summary>
        /// Read the data format status in Ethernet
        /// To read:      01 03 06 26 00 01 e5 D7
        /// Response:     01 03 02 00 01 79 84
        /// </summary>        
        public bool ReadEthernetDataFormatStatus(int address)
        {
            // Register 1574 follows the two Ethernet period registers, 1572 and 1573.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1574, 1);//Start address: 0626H(1574) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 01 reads as true. Any other register value reads as false.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:      01 06 06 26 00 01 35 17
        /// Response:     01 06 06 26 00 01 35 17
        /// Parameters : False --- Turn off data format with status(Default)
        ///              True --- Turn on data format with status; 
        /// </summary>        
        public void WriteEthernetDataFormatStatus(int address, bool value)
        {
            // The ternary maps the flag to 0 or 1 before it becomes the two register bytes.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This writes the same single register ReadEthernetDataFormatStatus reads.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1574, 1, writeValue);//Start address: 0626H(1574) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of data format reading in Ethernet
        /// To read:      01 03 06 27 00 01 44 84
        /// Response:     01 03 02 00 00 b8 44
        /// </summary>        
        public bool ReadEthernetDataFormatReading(int address)
        {
            // Register 1575 is the Ethernet reading flag, next after the status flag at 1574.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1575, 1);//Start address: 0627H(1575) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // Only exactly 1 reads as true. The example reply data 00 00 reads as false, and so
            // would a register holding 2.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:      01 06 06 27 00 02 C5 18
        /// Response:     01 06 06 27 00 02 C5 18
        /// Parameters : False --- Turn off data format with reading(Default);
        ///              True --- Turn on data format with reading; 
        /// </summary>        
        public void WriteEthernetDataFormatReading(int address, bool value)
        {
            // Only 0 or 1 is produced here, so the value sent is 00 00 or 00 01 after the swap.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This is one register at 1575, so the peak flag at 1576 keeps its value.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1575, 1, writeValue);//Start address: 0627H(1575) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of data format peak in Ethernet
        /// To read:          01 03 06 28 00 01 84 87
        /// Response:          01 03 02 00 01 79 84
        /// </summary>        
        public bool ReadEthernetDataFormatPeak(int address)
        {
            // Register 1576 holds the Ethernet peak flag and is read as one register.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1576, 1);//Start address: 0628H(1576) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 01 gives 1 and therefore true.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:     01 06 06 28 00 01 75 17
        /// Response:     01 06 06 28 00 01 75 17
        /// Parameters : False --- Turn off data format with peak(Default);
        ///              True --- Turn on data format with peak; 
        /// </summary>        
        public void WriteEthernetDataFormatPeak(int address, bool value)
        {
            // The flag turns into 1 or 0, then into two host-order bytes that are swapped before
            // sending.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This writes the same register the peak reader uses, so the setting round-trips.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1576, 1, writeValue);//Start address: 0628H(1576) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);            
        }

        /// <summary>
        /// Read the value of data format valley in Ethernet
        /// To read:      01 03 06 29 00 01 d5 97
        /// Response:     01 03 02 00 00 b8 44
        /// </summary>        
        public bool ReadEthernetDataFormatValley(int address)
        {
            // Register 1577 is the Ethernet valley flag, directly after the peak flag.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1577, 1);//Start address: 0629H(1577) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 00 gives 0 and therefore false.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

        /// <summary>
        /// To write:       01 06 06 29 00 01 E5 D6
        /// Response:     01 06 06 29 00 01 E5 D6
        /// Parameters : False --- Turn off data format with valley(Default);
        ///              True --- Turn on data format with valley; 
        /// </summary>        
        public void WriteEthernetDataFormatValley(int address, bool value)
        {
            // true becomes register data 00 01 once swapped, and false becomes 00 00.
            byte[] writeValue = BitConverter.GetBytes((ushort)(value ? 1 : 0));
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(writeValue);
            }

            // This writes a single register at 1577, leaving the unit flag at 1578 unchanged.
            byte[] pduRequest = ModbusHelper.BuildPduWriteHoldingRegisters(1577, 1, writeValue);//Start address: 0629H(1577) Register Length: 1;
            byte[] writeRequest = ModbusEncoder.BuildRequest(address, pduRequest);
            Stream.Write(writeRequest, 0, writeRequest.Length);
            byte[] writeResonse = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            // The reply is consumed and handed to the helper, and the method then ends without
            // returning anything to the caller.
            ModbusHelper.IntepretResponseWriteRegsters(writeResonse);
            
        }

        /// <summary>
        /// Read the value of data format unit in Ethernet
        /// To read:      01 03 06 2A 00 01 A4 96
        /// Response:   01 03 02 00 01 79 84
        /// </summary>        
        public bool ReadEthernetDataFormatUnit(int address)
        {
            // Register 1578 holds the Ethernet unit flag and is read as one register like the
            // other format flags.
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1578, 1);//Start address: 062AH(1578) Register Length: 1;
            byte[] requestFrame = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(requestFrame, 0, requestFrame.Length);
            byte[] responesFrame = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse readInfo = ModbusHelper.IntepretResponseReadHoldingRegsters(responesFrame);
            byte[] valueBytes = readInfo.Values;
            // The two data bytes are swapped so the high byte lands where ToInt16 expects it on
            // this host.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            // The example reply data 00 01 reads as true. Only a register value of exactly 1
            // counts as on.
            bool value = (BitConverter.ToInt16(valueBytes, 0) == 1);            
            return value;
        }

    }
}
