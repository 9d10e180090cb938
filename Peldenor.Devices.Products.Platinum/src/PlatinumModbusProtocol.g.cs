using System;
using System.Text;
using System.Net.Sockets;
using System.IO;
using Peldenor.Devices;

namespace Peldenor.Devices.Products.Platinum
{
    /// <summary>
    /// Protocol access for Platinum via Modbus
    /// </summary>
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {

        /// <summary>
        /// Reads the value of section 0to24

        /// </summary>
        public float ReadRsp0to24InputMax(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(998, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] inputMaxBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(inputMaxBytes);
            float inputMax =  System.BitConverter.ToSingle(inputMaxBytes, 0);
            return inputMax;
        }

        /// <summary>
        /// Writes the value of section 0to24

        /// </summary>
        public void WriteRsp0to24InputMax(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(998, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to10

        /// </summary>
        public float ReadRsp0to10SetpointMin(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1000, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] setpointMinBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(setpointMinBytes);
            float setpointMin =  System.BitConverter.ToSingle(setpointMinBytes, 0);
            return setpointMin;
        }

        /// <summary>
        /// Writes the value of section 0to10

        /// </summary>
        public void WriteRsp0to10SetpointMin(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1000, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to10

        /// </summary>
        public float ReadRsp0to10InputMin(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1002, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] inputMinBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(inputMinBytes);
            float inputMin =  System.BitConverter.ToSingle(inputMinBytes, 0);
            return inputMin;
        }

        /// <summary>
        /// Writes the value of section 0to10

        /// </summary>
        public void WriteRsp0to10InputMin(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1002, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to10

        /// </summary>
        public float ReadRsp0to10SetpointMax(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1004, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] setpointMaxBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(setpointMaxBytes);
            float setpointMax =  System.BitConverter.ToSingle(setpointMaxBytes, 0);
            return setpointMax;
        }

        /// <summary>
        /// Writes the value of section 0to10

        /// </summary>
        public void WriteRsp0to10SetpointMax(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1004, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to10

        /// </summary>
        public float ReadRsp0to10InputMax(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1006, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] inputMaxBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(inputMaxBytes);
            float inputMax =  System.BitConverter.ToSingle(inputMaxBytes, 0);
            return inputMax;
        }

        /// <summary>
        /// Writes the value of section 0to10

        /// </summary>
        public void WriteRsp0to10InputMax(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1006, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to1

        /// </summary>
        public float ReadRsp0to1SetpointMin(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1008, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] setpointMinBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(setpointMinBytes);
            float setpointMin =  System.BitConverter.ToSingle(setpointMinBytes, 0);
            return setpointMin;
        }

        /// <summary>
        /// Writes the value of section 0to1

        /// </summary>
        public void WriteRsp0to1SetpointMin(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1008, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to1

        /// </summary>
        public float ReadRsp0to1InputMin(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1010, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] inputMinBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(inputMinBytes);
            float inputMin =  System.BitConverter.ToSingle(inputMinBytes, 0);
            return inputMin;
        }

        /// <summary>
        /// Writes the value of section 0to1

        /// </summary>
        public void WriteRsp0to1InputMin(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1010, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to1

        /// </summary>
        public float ReadRsp0to1SetpointMax(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1012, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] setpointMaxBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(setpointMaxBytes);
            float setpointMax =  System.BitConverter.ToSingle(setpointMaxBytes, 0);
            return setpointMax;
        }

        /// <summary>
        /// Writes the value of section 0to1

        /// </summary>
        public void WriteRsp0to1SetpointMax(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1012, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section 0to1

        /// </summary>
        public float ReadRsp0to1InputMax(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1014, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] inputMaxBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(inputMaxBytes);
            float inputMax =  System.BitConverter.ToSingle(inputMaxBytes, 0);
            return inputMax;
        }

        /// <summary>
        /// Writes the value of section 0to1

        /// </summary>
        public void WriteRsp0to1InputMax(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1014, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public short ReadOutput1HWType(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1024, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] hWTypeBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(hWTypeBytes);
            short hWType =  System.BitConverter.ToInt16(hWTypeBytes, 0);
            return hWType;
        }


        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public short ReadOutput1Mode(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1025, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] modeBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(modeBytes);
            short mode =  System.BitConverter.ToInt16(modeBytes, 0);
            return mode;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1Mode(int address, short value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1025, 1, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public short ReadOutput1OnOffAction(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1026, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] onOffActionBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(onOffActionBytes);
            short onOffAction =  System.BitConverter.ToInt16(onOffActionBytes, 0);
            return onOffAction;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1OnOffAction(int address, short value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1026, 1, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public short ReadOutput1Setpoint(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1027, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] setpointBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(setpointBytes);
            short setpoint =  System.BitConverter.ToInt16(setpointBytes, 0);
            return setpoint;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1Setpoint(int address, short value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1027, 1, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public float ReadOutput1PulseLength(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1028, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] pulseLengthBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(pulseLengthBytes);
            float pulseLength =  System.BitConverter.ToSingle(pulseLengthBytes, 0);
            return pulseLength;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1PulseLength(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1028, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public float ReadOutput1OnOffDeadband(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1030, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] onOffDeadbandBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(onOffDeadbandBytes);
            float onOffDeadband =  System.BitConverter.ToSingle(onOffDeadbandBytes, 0);
            return onOffDeadband;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1OnOffDeadband(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1030, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public short ReadOutput1OutputRange(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1032, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] outputRangeBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(outputRangeBytes);
            short outputRange =  System.BitConverter.ToInt16(outputRangeBytes, 0);
            return outputRange;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1OutputRange(int address, short value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1032, 1, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public float ReadOutput1RetransmissionReading1(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1034, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] retransmissionReading1Bytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(retransmissionReading1Bytes);
            float retransmissionReading1 =  System.BitConverter.ToSingle(retransmissionReading1Bytes, 0);
            return retransmissionReading1;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1RetransmissionReading1(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1034, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public float ReadOutput1RetransmissionOutput1(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1036, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] retransmissionOutput1Bytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(retransmissionOutput1Bytes);
            float retransmissionOutput1 =  System.BitConverter.ToSingle(retransmissionOutput1Bytes, 0);
            return retransmissionOutput1;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1RetransmissionOutput1(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1036, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public float ReadOutput1RetransmissionReading2(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1038, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] retransmissionReading2Bytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(retransmissionReading2Bytes);
            float retransmissionReading2 =  System.BitConverter.ToSingle(retransmissionReading2Bytes, 0);
            return retransmissionReading2;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1RetransmissionReading2(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1038, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output1

        /// </summary>
        public float ReadOutput1RetransmissionOutput2(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1040, 2);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] retransmissionOutput2Bytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(retransmissionOutput2Bytes);
            float retransmissionOutput2 =  System.BitConverter.ToSingle(retransmissionOutput2Bytes, 0);
            return retransmissionOutput2;
        }

        /// <summary>
        /// Writes the value of section Output1

        /// </summary>
        public void WriteOutput1RetransmissionOutput2(int address, float value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1040, 2, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output2

        /// </summary>
        public short ReadOutput2HWType(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1056, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] hWTypeBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(hWTypeBytes);
            short hWType =  System.BitConverter.ToInt16(hWTypeBytes, 0);
            return hWType;
        }


        /// <summary>
        /// Reads the value of section Output2

        /// </summary>
        public short ReadOutput2Mode(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1057, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] modeBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(modeBytes);
            short mode =  System.BitConverter.ToInt16(modeBytes, 0);
            return mode;
        }

        /// <summary>
        /// Writes the value of section Output2

        /// </summary>
        public void WriteOutput2Mode(int address, short value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1057, 1, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

        /// <summary>
        /// Reads the value of section Output2

        /// </summary>
        public short ReadOutput2OnOffAction(int address)
        {
            byte[] pdu = ModbusHelper.BuildPduReadHoldingRegisters(1058, 1);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            ModbusHelper.ReadRegistersResponse respMsg = ModbusHelper.IntepretResponseReadHoldingRegsters(resp);

            byte[] onOffActionBytes = respMsg.Values; if (System.BitConverter.IsLittleEndian) System.Array.Reverse(onOffActionBytes);
            short onOffAction =  System.BitConverter.ToInt16(onOffActionBytes, 0);
            return onOffAction;
        }

        /// <summary>
        /// Writes the value of section Output2

        /// </summary>
        public void WriteOutput2OnOffAction(int address, short value)
        {
            byte[] valueBytes = System.BitConverter.GetBytes(value); if (System.BitConverter.IsLittleEndian) System.Array.Reverse(valueBytes);
            byte[] pdu = ModbusHelper.BuildPduWriteHoldingRegisters(1058, 1, valueBytes);
            byte[] message = ModbusEncoder.BuildRequest(address, pdu);
            Stream.Write(message, 0, message.Length);

            byte[] resp = ModbusEncoder.ReadRequestResponse(Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(resp);
        }

    }

}
