using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Net.Sockets;

namespace Peldenor.Devices.Products.Platinum
{
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        #region Output 2

        public short ReadOutput2Setpoint(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1059, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;
        }

        /// <summary>
        /// Writes the Output 2 setpoint parameter.
        /// If -1 is passed the pen 1 reading is used.
        /// If -2 is passed the pen 2 reading is used.
        /// </summary>
        public void WriteOutput2Setpoint(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1059, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// reads the Output 2 pulse length = minimum value of time ON pulse. This pulse will be on even if the temperature is on setpoint.
        /// </summary>
        /// <param name="address">The protocol device address</param>
        /// <returns>The pulse length</returns>
        public float ReadOutput2PulseLength(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1060, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;
        }

        /// <summary>
        /// writes the Output 2 pulse length = minimum value of time ON pulse. This pulse will be on even if the temperature is on setpoint.
        /// </summary>
        /// <param name="address">The protocol device address</param>
        /// <param name="value">The pulse length</param>
        public void WriteOutput2PulseLength(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1060, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// reads output 2 ON/OFF deadband = value below setpoint or above setpoint where output turns off.
        /// </summary>
        /// <param name="address">the protocol device address</param>
        /// <returns>the output 2 ON/OFF deadband in degrees F or C</returns>
        public float ReadOutput2OnOffDeadband(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1062, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }

        /// <summary>
        /// writes output 2 ON/OFF deadband = value below setpoint or above setpoint where output turns off.
        /// </summary>
        /// <param name="address">the protocol device address</param>
        /// <param name="value">the output 2 ON/OFF deadband in degrees F or C</param>
        public void WriteOutput2OnOffDeadband(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1062, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads output 2 Output Range = Min timeperiod allowed between states change. Must be evenly divisible in BASIC units of 10ms
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput2OutputRange(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1064, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }
        /// <summary>
        /// writes output 2 Output Range =  Min timeperiod allowed between states change. Must be evenly divisible in BASIC units of 10ms
        /// </summary>
        /// <param name="address">the protocol device address</param>
        /// <param name="value">the output 2 output range</param>
        public void WriteOutput2OutputRange(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1064, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads output 2 Retransmission Reading 1 = Begining of the retransmission range. (see retransmission output 1)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput2RetransmissionReading1(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1066, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }
        /// <summary>
        /// writes output 2 Retransmission Reading 1 = Begining of the retransmission range. (see retransmission output 1)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput2RetransmissionReading1(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1066, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads Output 2 Retransmission Output 1 = Retransmission output at ret 1 endpoint. (0-5 or 0-10Vdc corresponds to -100 to 100 linear units).If -100 to 100 then this selects the volatage that corresponds to when the Reading o/p 2 is -100(iron)100(constanrt)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput2RetransmissionOutput1(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1068, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }
        /// <summary>
        /// writes  Output 2 Retransmission Output 1 = Retransmission output at ret 1 endpoint. (0-5 or 0-10Vdc corresponds to -100 to 100 linear units).If -100 to 100 then this selects the volatage that corresponds to when the Reading o/p 2 is -100(iron)100(constanrt)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput2RetransmissionOutput1(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1068, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads Output 2 retransmission reading 2 = end point of range. If set to 800 the meter will output 100 % when the reading is 800
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput2RetransmissionReading2(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1070, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }

        /// <summary>
        /// Writes output 2 retransmission reading 2 = end point of range. If set to 800 the meter will output 100 % when the reading is 800
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput2RetransmissionReading2(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1070, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads Output 2 Retransmission Output 2 = Retransmission output at retr 2 endpoint.(For Platinum PID32RTD: 0-5 or 0-10 = 0-100%)(For Platinum PID32RTC only: Linear transmission 0-5 or 0-10Vdc = -100 to 100 linear units) 
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput2RetransmissionOutput2(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1072, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }
        /// <summary>
        /// writes output 2 Retransmission Output 2 = Retransmission output at retr 2 endpoint.(For Platinum PID32RTD: 0-5 or 0-10 = 0-100%)(For Platinum PID32RTC only: Linear transmission 0-5 or 0-10Vdc = -100 to 100 linear units) 
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput2RetransmissionOutput2(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1072, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion
        #region Output 3
        /// <summary>
        /// read output 3  Hardware type = 0=NONE ,  1=CURRENT , 2=VOLTAGE , 3=RELAY  , 4=NULL , 5=LIMIT , 6=ALARM R1 , 7=ALARM R1 AF , 8=ALARM R2 , 9=ALARM R2 AF
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput3HWType(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1088, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// determines the mode of output 3
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput3Mode(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1089, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// Writes output 3 Mode = Determines the mode of output 3 
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput3Mode(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1089, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads output 3 ON/OFF Action = if heat then the output is used to heat , if cool output is used to cool
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput3OnOffAction(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1090, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// Writes output 3  ON/OFF Action = if heat then the output is used to heat , if cool output is used to cool    
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput3OnOffAction(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1090, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads output 3 Setpoint = Value that Output 3 will try to equal. If -1 then the reading 1 (measured value is used. If -2 then reading 2 (usually setpoint) is used
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput3Setpoint(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1091, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// writes the output 3 Setpoint parameter
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput3Setpoint(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1091, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// reads the output 3 pulse length = minimum value of time ON pulse. This pulse will be on even if the temperature is on setpoint.
        /// </summary>
        /// <param name="address">The protocol device address</param>
        /// <returns>The pulse length</returns>
        public float ReadOutput3PulseLength(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1092, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;
        }

        /// <summary>
        /// writes the output 3 pulse length = minimum value of time ON pulse. This pulse will be on even if the temperature is on setpoint.
        /// </summary>
        /// <param name="address">The protocol device address</param>
        /// <param name="value">The pulse length</param>
        public void WriteOutput3PulseLength(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1092, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// reads output 3 ON/OFF deadband = value below setpoint or above setpoint where output turns off
        /// </summary>
        /// <param name="address">the protocol device address</param>
        /// <returns>the output ON/OFF deadband in degrees F or C</returns>
        public float ReadOutput3OnOffDeadband(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1094, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }

        /// <summary>
        /// writes output 3 ON/OFF deadband = value below setpoint or above setpoint where output turns off
        /// </summary>
        /// <param name="address">the protocol device address</param>
        /// <param name="value">the output ON/OFF deadband in degrees F or C</param>
        public void WriteOutput3OnOffDeadband(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1094, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// reads output 3 Output Range = Min timeperiod allowed between states change. Must be evenly divisible in BASIC units of 10ms
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput3OutputRange(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1096, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// writes output 3 Output Range = Min timeperiod allowed between states change. Must be evenly divisible in BASIC units of 10ms
        /// </summary>
        /// <param name="address">the protocol device address</param>
        /// <param name="value">the output 3 output range</param>
        public void WriteOutput3OutputRange(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1096, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads output 3 Retransmission Reading 1 = Begining of the retransmission range. (see retransmission output 1)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput3RetransmissionReading1(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1098, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }
        /// <summary>
        /// writes output 3 Retransmission Reading 1 = Begining of the retransmission range. (see retransmission output 1)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput3RetransmissionReading1(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1098, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads Output 3 Retransmission Output 1 = Retransmission output at ret 1 endpoint. (0-5 or 0-10Vdc corresponds to -100 to 100 linear units).If -100 to 100 then this selects the volatage that corresponds to when the Reading o/p 3 is -100(iron)100(constanrt)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput3RetransmissionOutput1(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1100, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }
        /// <summary>
        /// writes  Output 3 Retransmission Output 1 = Retransmission output at ret 1 endpoint. (0-5 or 0-10Vdc corresponds to -100 to 100 linear units).If -100 to 100 then this selects the volatage that corresponds to when the Reading o/p 3 is -100(iron)100(constanrt)
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput3RetransmissionOutput1(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1100, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads Output 3 retransmission reading 2 = end point of range. If set to 800 the meter will output 100 % when the reading is 800
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput3RetransmissionReading2(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1102, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }

        /// <summary>
        /// Writes output 3 retransmission reading 2 = end point of range. If set to 800 the meter will output 100 % when the reading is 800
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput3RetransmissionReading2(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1102, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads Output 3 Retransmission Output 2 = Retransmission output at retr 2 endpoint.(For Platinum PID32RTD: 0-5 or 0-10 = 0-100%)(For Platinum PID32RTC only: Linear transmission 0-5 or 0-10Vdc = -100 to 100 linear units) 
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public float ReadOutput3RetransmissionOutput2(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1104, 2);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a 32 bit float.
            var value = BitConverter.ToSingle(bytes, 0);

            return value;

        }
        /// <summary>
        /// writes output 3 Retransmission Output 2 = Retransmission output at retr 2 endpoint.(For Platinum PID32RTD: 0-5 or 0-10 = 0-100%)(For Platinum PID32RTC only: Linear transmission 0-5 or 0-10Vdc = -100 to 100 linear units) 
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput3RetransmissionOutput2(int address, float value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1104, 2, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion
        #region Output 4
        /// <summary>
        /// read output 4  Hardware type = 0=NONE ,  1=CURRENT , 2=VOLTAGE , 3=RELAY  , 4=NULL , 5=LIMIT , 6=ALARM R1 , 7=ALARM R1 AF , 8=ALARM R2 , 9=ALARM R2 AF
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput4HWType(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1120, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// determines the mode of output 4
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput4Mode(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1121, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// Writes output 4 Mode = Determines the mode of output 4 
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput4Mode(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1121, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads output 4 ON/OFF Action = if heat then the output is used to heat , if cool output is used to cool
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput4OnOffAction(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1122, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// Writes output 4  ON/OFF Action = if heat then the output is used to heat , if cool output is used to cool    
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput4OnOffAction(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1122, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        /// <summary>
        /// reads output 4 Setpoint = Value that Output 4 will try to equal. If -1 then the reading 1 (measured value is used. If -2 then reading 2 (usually setpoint) is used
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public short ReadOutput4Setpoint(int address)
        {
            // Send the read request
            var functionRequestBytes = ModbusHelper.BuildPduReadHoldingRegisters(1123, 1);
            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            // Decode the response
            var data = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            // Flip the register bytes to little endianess.
            byte[] bytes = data.Values;

            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            // Convert the bytes to a signed 16 bit integer.
            var value = BitConverter.ToInt16(bytes, 0);

            return value;

        }

        /// <summary>
        /// writes the output 4 Setpoint parameter
        /// </summary>
        /// <param name="address">the protocol device address</param>
        public void WriteOutput4Setpoint(int address, short value)
        {

            var data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);

            var functionRequestBytes = ModbusHelper.BuildPduWriteHoldingRegisters(1123, 1, data);

            var request = ModbusEncoder.BuildRequest(address, functionRequestBytes);
            Stream.Write(request, 0, request.Length);

            // Read the response
            var response = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);

            // Check for an error
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
        #endregion
    }
}
