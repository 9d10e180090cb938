using System;
using System.Linq;
using System.Text;

namespace Peldenor.Devices.Products.Platinum
{
    /// <summary>
    /// Represents the Platinum Modbus Protocol
    /// </summary>
    public partial class PlatinumModbusProtocol : StreamProtocolBase
    {
        /// <summary>
        /// Enumeration of modbus registers available for access.
        /// </summary>
        public enum ModbusRegister
        {
            //Unit Identification (Read Only)
            /// <summary>
            /// The device identification code
            /// </summary>
            DeviceId = 0x200,
            /// <summary>
            /// Device firmware version number
            /// </summary>
            VersionNumber = 0x202,
            /// <summary>
            /// The device system status
            /// </summary>
            SystemStatus = 0x204,
            /// <summary>
            /// The boot loader version number
            /// </summary>
            BootLoaderVersion = 0x206,
            /// <summary>
            /// Hardware version
            /// </summary>
            HardwareVersion = 0x208,
            /// <summary>
            /// Smart Output Version
            /// </summary>
            SmartOutputVersion = 0x20A,
            /// <summary>
            /// Isolated Ouput Version number
            /// </summary>
            IsolatedOutputVersion = 0x20C,

            //4x-Image Registers A-Current Operational Values of Inputs, Outputs, and Alarms (Read Only)
            /// <summary>
            /// Latest reading from current sensor 
            /// </summary>
            CurrentInputValue = 0x210,
            /// <summary>
            /// Latest reading from remote sensor 
            /// </summary>
            RemoteSensorValue = 0x212,
            /// <summary>
            /// Remote setpoint value, active when current control setpoint source is set to Remote
            /// </summary>
            RemoteSetpointValue = 0x214,
            /// <summary>
            /// Latest reading from smart sensor 
            /// </summary>
            SmartSensorValue = 0x216,
            /// <summary>
            /// Current value of all digital input bits 
            /// </summary>
            InputDigital = 0x21E,
            /// <summary>
            /// Active value of control setpoint number one 
            /// </summary>
            CurrentSetpoint1 = 0x220,
            /// <summary>
            /// Active value of control setpoint number two 
            /// </summary>
            CurrentSetpoint2 = 0x222,
            /// <summary>
            /// Active control setpoint 
            /// </summary>
            ControlSetpoint = 0x224,
            /// <summary>
            /// Peak value of selected data format and type for current reading  
            /// </summary>
            PeakValue = 0x226,
            /// <summary>
            /// Valley value of selected data format and type for current reading  
            /// </summary>
            ValleyValue = 0x228,
            /// <summary>
            /// Output percent calculated by control algorithm 
            /// </summary>
            PidOutput = 0x22A,
            /// <summary>
            /// Flag, if set indicates that the primary input is valid; this flag is not set if sensor break exists
            /// </summary>
            CurrentInputValid = 0x22C,
            /// <summary>
            /// Reflects the state of the alarms, regardless of hysteresis
            /// </summary>
            AlarmState = 0x22D,
            /// <summary>
            /// Reflects the state of ramp-soak 
            /// </summary>
            RampSoakState = 0x22E,
            /// <summary>
            /// Output One State 
            /// </summary>
            OutputState1 = 0x230,
            /// <summary>
            /// Output Two State 
            /// </summary>
            OutputState2 = 0x231,
            /// <summary>
            /// Output Three State 
            /// </summary>
            OutputState3 = 0x232,
            /// <summary>
            /// Output Four State 
            /// </summary>
            OutputState4 = 0x233,
            /// <summary>
            /// Output Five State 
            /// </summary>
            OutputState5 = 0x234,
            /// <summary>
            /// Output Six State 
            /// </summary>
            OutputState6 = 0x235,
            /// <summary>
            /// Output Seven State 
            /// </summary>
            OutputState7 = 0x236,
            /// <summary>
            /// Output Eight State 
            /// </summary>
            OutputState8 = 0x237,

            //4x-Image Registers B-Alpha Settings (Read/Write)
            /// <summary>
            /// Run Mode
            /// </summary>
            RunMode = 0x240,
            /// <summary>
            /// Factory Reset
            /// </summary>
            FactoryReset = 0x241,
            /// <summary>
            /// Latch Reset
            /// </summary>
            LatchReset = 0x242,
            /// <summary>
            /// PID Autotune Start
            /// </summary>
            PidAutotuneStart = 0x243,
            /// <summary>
            /// Autotune Done 
            /// </summary>
            PidAutotuneDone = 0x244,

            ProcessScaleEnable = 0x245,
            TareReset = 0x246,
            ReadingDecimalPosition = 0x248,

            DisplayUnits = 0x249,
            DisplayColorNormal = 0x24A,
            DisplayBrightness = 0x24B,
            TimeFormat = 0x24C,
            DisplayAlarmControl = 0x24D,
            DisplayRounding = 0x24E,


            /// <summary>
            /// Thermocouple Calibration Type
            /// </summary>
            TCalType = 0x250,
            SetIcePoint = 0x251,
            SetTCalOnePoint = 0x252,
            SetTCalTwoPointLow = 0x253,
            SetTCalTwoPointHigh = 0x254,
            TCalIcePointOffset = 0x258,
            TCalOnePointOffset = 0x25A,
            TCalTwoPointOffset = 0x25C,
            TCalTwoPointGain = 0x25E,

            RampSoakMode = 0x260,
            RampSoakProfileSelect = 0x261,
            CurrentProfile = 0x262,
            CurrentSegment = 0x263,
            SegmentsPerProfile = 0x264,
            SoakAction = 0x265,
            SoakLink = 0x266,
            TrackingType = 0x267,
            RampEvent = 0x268,
            SoakEvent = 0x269,
            SoakProcessValue = 0x26A,
            RampTime = 0x26C,
            SoakTime = 0x26E,
            RunningControlSetpoint = 0x270,
            RampSoakRemainingTime = 0x272,
            RunningRampSoakState = 0x274,
            ConfigurationCurrentInputValue = 0x280,
            InputSensor = 0x282,
            TCType = 0x283,
            RtdWire = 0x284,
            RtdAcrvOhmType = 0x285,
            ThermistorValue = 0x286,
            ProcessRange = 0x287,
            ProcessType = 0x288,
            TareMode = 0x28D,
            RateMode = 0x28E,
            ReadingFilterConstant = 0x28F,
            SmartSensorPreset = 0x290,
            SmartSensorSelect = 0x291,
            SmartSensorReading1 = 0x292,
            SmartSensorReading2 = 0x294,
            SmartSensorReading3 = 0x296,
            SmartSensorReading4 = 0x298,

            PidAdaptiveControlEnable = 0x2A0,
            PidAction = 0x2A1,
            PidAutoTuneTimeout = 0x2A2,
            PidProportionalGain = 0x2A4,
            PidIntegralGain = 0x2A6,
            PidDerivativeGain = 0x2A8,
            PidPercentLow = 0x2AA,
            PidPercentHigh = 0x2AC,
            PidMaxRate = 0x2AE,
            PidStabilityTimeout = 0x2B0,
            PidStabilityRate = 0x2B2,
            SafetyDelayedPowerOnRun = 0x2C0,
            SafetyDelayedOperRun = 0x2C1,
            SafetySetpointLimitLow = 0x2C2,
            SafetySetpointLimitHigh = 0x2C4,
            LoopBreakEnable = 0x2C6,
            LoopBreakTime = 0x2C8,
            OpenCircuitEnable = 0x2CA,
            PasswordInitEnable = 0x2D0,
            PasswordInit = 0x2D2,
            PasswordProgramEnable = 0x2D4,
            PasswordProgram = 0x2D6,
            SetpointOneMode = 0x2E0,
            AbsoluteSetpointOne = 0x2E2,
            SetpointTwoMode = 0x2E8,
            AbsoluteSetpointTwo = 0x2EA,
            DeviationSetpointTwo = 0x2EC,
            /// <summary>
            /// 4-20mA Live input reading
            /// </summary>
            Db4to20ManualLive = 0x300,
            /// <summary>
            /// Represents the value of Input 1 of the 4-20mA calibration point
            /// </summary>
            Db4to20Reading1 = 0x302,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 4-20ma calibration 
            /// </summary>
            Db4To20Input1 = 0x304,
            /// <summary>
            /// Represents the value of Input 2 of the 4-20mA calibration point
            /// </summary>
            Db4to20Reading2 = 0x306,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 4-20ma calibration 
            /// </summary>
            Db4To20Input2 = 0x308,
            /// <summary>
            /// 0-24mA Live input reading
            /// </summary>
            Db0to24ManualLive = 0x320,
            /// <summary>
            /// Represents the value of Input 1 of the 0-24mA calibration point
            /// </summary>
            Db0to24Reading1 = 0x322,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 0-24mA calibration 
            /// </summary>
            Db0to24Input1 = 0x324,
            /// <summary>
            /// Represents the value of Input 2 of the 0-24mA calibration point
            /// </summary>
            Db0to24Reading2 = 0x326,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 0-24mA calibration 
            /// </summary>
            Db0to24Input2 = 0x328,
            /// <summary>
            /// 0 - 10 Voltage Input live reading
            /// </summary>
            Db10VoltManualLive = 0x340,
            /// <summary>
            /// Represents the value of Input 1 of the 0-10V calibration point
            /// </summary>
            Db10VoltReading1 = 0x342,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 0-10V calibration 
            /// </summary>
            Db10VoltInput1 = 0x344,
            /// <summary>
            /// Represents the value of Input 2 of the 0-10V calibration point
            /// </summary>
            Db10VoltReading2 = 0x346,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 0-10V calibration 
            /// </summary>
            Db10VoltInput2 = 0x348,
            /// <summary>
            /// 0-1 Voltage live input reading
            /// </summary>
            Db1VoltManualLive = 0x360,
            /// <summary>
            /// Represents the value of Input 1 of the 0-1V calibration point
            /// </summary>
            Db1VoltReading1 = 0x362,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 0-1V calibration 
            /// </summary>
            Db1VoltInput1 = 0x364,
            /// <summary>
            /// Represents the value of Input 2 of the 0-1V calibration point
            /// </summary>
            Db1VoltReading2 = 0x366,
            /// <summary>
            /// Represents the value that is input by the user for the device to sync up with for the 0-1V calibration 
            /// </summary>
            Db1VoltInput2 = 0x368,
            /// <summary>
            /// Calibration input value from the user
            /// </summary>
            DbPoint1VoltManualLive = 0x380,
            /// <summary>
            /// Contains the value of the first input value for the -100mv to 100mV
            /// </summary>
            DbPoint1VoltReading1 = 0x382,
            /// <summary>
            /// Contains the value of the user input value for the -100mv to 100mV
            /// </summary>
            DbPoint1VoltInput1 = 0x384,
            /// <summary>
            /// Contains the value of the second input value for the -100mv to 100mV
            /// </summary>
            DbPoint1VoltReading2 = 0x386,
            /// <summary>
            /// Contains the value of the second user input value for the -100mv to 100mV
            /// </summary>
            DbPoint1VoltInput2 = 0x388,
            /// <summary>
            /// Live input value used to sync device to the user
            /// </summary>
            DbPoint05VoltManualLive = 0x3A0,
            /// <summary>
            /// Contains the first device reading from the sensor for the -50mv and 50mv
            /// </summary>
            DbPoint05VoltReading1 = 0x3A2,
            /// <summary>
            /// Contains the first user value for the -50mv to 50mv
            /// </summary>
            DbPoint05VoltInput1 = 0x3A4,
            /// <summary>
            /// Cotnains the second device reading from the sensor for the -50mv and 50mv
            /// </summary>
            DbPoint05VoltReading2 = 0x3A6,
            /// <summary>
            /// Contains the second user input for the -50mv to 50mv
            /// </summary>
            DbPoint05VoltInput2 = 0x3A8,
            /// <summary>
            /// Represents the process range for the device
            /// </summary>
            RspProcessRange = 0x3D0,
            /// <summary>
            /// Holds the value of the remote spoint enable for how the device can change the remote setpoint
            /// </summary>
            RspEnable = 0x3D2,
            /// <summary>
            /// Setpoint of the 4-20mA minimum output
            /// </summary>
            Rsp4to20SetpointMin = 0x3D8,
            /// <summary>
            /// Input value used in the calibration with 4-20mA min
            /// </summary>
            Rsp4to20InputMin = 0x3DA,
            /// <summary>
            /// Setpoint of the 4-20mA maximum output
            /// </summary>
            Rsp4to20SetpointMax = 0x3DC,
            /// <summary>
            /// Input value used in the calibration with 4-20mA max
            /// </summary>
            Rsp4to20InputMax = 0x3DE,
            /// <summary>
            /// Setpoint of the 0-24mA minimum output
            /// </summary>
            Rsp0to24SetpointMin = 0x3E0,
            /// <summary>
            /// Input value used in calibration with 0-24mA min
            /// </summary>
            Rsp0to24InputMin = 0x3E2,
            /// <summary>
            /// Setpoint of the 0-24mA maximum output
            /// </summary>
            Rsp0to24SetpointMax = 0x3E4,
            /// <summary>
            /// Input value used in calibration with 0-24mA max
            /// </summary>
            Rsp0to24InputMax = 0x3E6,
            /// <summary>
            /// Setpoint of the 0-10V minimum output
            /// </summary>
            Rsp0to10SetpointMin = 0x3E8,
            /// <summary>
            /// Input value used in calibration with 0-10V min
            /// </summary>
            Rsp0to10InputMin = 0x3EA,
            /// <summary>
            /// Setpoint of the 0-10V maximum output
            /// </summary>
            Rsp0to10SetpointMax = 0x3EC,
            /// <summary>
            /// Input value used in calibration with 0-10V max
            /// </summary>
            Rsp0to10InputMax = 0x3EE,
            /// <summary>
            /// Setpoint of the 0-1V minimum output
            /// </summary>
            Rsp0to1SetpointMin = 0x3F0,
            /// <summary>
            /// Input value used in calibration with 0-1V min
            /// </summary>
            Rsp0to1InputMin = 0x3F2,
            /// <summary>
            /// Setpoint of the 0-1V maximum output
            /// </summary>
            Rsp0to1SetpointMax = 0x3F4,
            /// <summary>
            /// Input value used in calibration with 0-1V max
            /// </summary>
            Rsp0to1InputMax = 0x3F6,

            //4x-Sector Registers (Read/Write)
            Output1HWType = 0x400,
            Output1Mode = 0x401,
            Output1OnOffAction = 0x402,
            Output1Setpoint = 0x403,
            Output1PulseLength = 0x404,
            Output1OnOffDeadband = 0x406,
            Output1OutputRange = 0x408,
            Output1RetransmissionReading1 = 0x40A,
            Output1RetransmissionOutput1 = 0x40C,
            Output1RetransmissionReading2 = 0x40E,
            Output1RetransmissionOutput2 = 0x410,

            Output2HWType = 0x420,
            Output2Mode = 0x421,
            Output2OnOffAction = 0x422,
            Output2Setpoint = 0x423,
            Output2PulseLength = 0x424,
            Output2OnOffDeadband = 0x426,
            Output2OutputRange = 0x428,
            Output2RetransmissionReading1 = 0x42A,
            Output2RetransmissionOutput1 = 0x42C,
            Output2RetransmissionReading2 = 0x42E,
            Output2RetransmissionOutput2 = 0x430,

            Output3HWType = 0x440,
            Output3Mode = 0x441,
            Output3OnOffAction = 0x442,
            Output3Setpoint = 0x443,
            Output3PulseLength = 0x444,
            Output3OnOffDeadband = 0x446,
            Output3OutputRange = 0x448,
            Output3RetransmissionReading1 = 0x44A,
            Output3RetransmissionOutput1 = 0x44C,
            Output3RetransmissionReading2 = 0x44E,
            Output3RetransmissionOutput2 = 0x450,

            Output4HWType = 0x460,
            Output4Mode = 0x461,
            Output4OnOffAction = 0x462,
            Output4Setpoint = 0x463,
            Output4PulseLength = 0x464,
            Output4OnOffDeadband = 0x466,
            Output4OutputRange = 0x468,
            Output4RetransmissionReading1 = 0x46A,
            Output4RetransmissionOutput1 = 0x46C,
            Output4RetransmissionReading2 = 0x46E,
            Output4RetransmissionOutput2 = 0x470,

            Output5HWType = 0x480,
            Output5Mode = 0x481,
            Output5OnOffAction = 0x482,
            Output5Setpoint = 0x483,
            Output5PulseLength = 0x484,
            Output5OnOffDeadband = 0x486,
            Output5OutputRange = 0x488,
            Output5RetransmissionReading1 = 0x48A,
            Output5RetransmissionOutput1 = 0x48C,
            Output5RetransmissionReading2 = 0x48E,
            Output5RetransmissionOutput2 = 0x490,

            Output6HWType = 0x4A0,
            Output6Mode = 0x4A1,
            Output6OnOffAction = 0x4A2,
            Output6Setpoint = 0x4A3,
            Output6PulseLength = 0x4A4,
            Output6OnOffDeadband = 0x4A6,
            Output6OutputRange = 0x4A8,
            Output6RetransmissionReading1 = 0x4AA,
            Output6RetransmissionOutput1 = 0x4AC,
            Output6RetransmissionReading2 = 0x4AE,
            Output6RetransmissionOutput2 = 0x4B0,

            Output7HWType = 0x4C0,
            Output7Mode = 0x4C1,
            Output7OnOffAction = 0x4C2,
            Output7Setpoint = 0x4C3,
            Output7PulseLength = 0x4C4,
            Output7OnOffDeadband = 0x4C6,
            Output7OutputRange = 0x4C8,
            Output7RetransmissionReading1 = 0x4CA,
            Output7RetransmissionOutput1 = 0x4CC,
            Output7RetransmissionReading2 = 0x4CE,
            Output7RetransmissionOutput2 = 0x4D0,

            Output8HWType = 0x4E0,
            Output8Mode = 0x4E1,
            Output8OnOffAction = 0x4E2,
            Output8Setpoint = 0x4E3,
            Output8PulseLength = 0x4E4,
            Output8OnOffDeadband = 0x4E6,
            Output8OutputRange = 0x4E8,
            Output8RetransmissionReading1 = 0x4EA,
            Output8RetransmissionOutput1 = 0x4EC,
            Output8RetransmissionReading2 = 0x4EE,
            Output8RetransmissionOutput2 = 0x4F0,

            Alarm1State = 0x500,
            Alarm1Type = 0x501,
            Alarm1Mode = 0x502,
            Alarm1DisplayColor = 0x503,
            Alarm1HighHighMode = 0x504,
            Alarm1LatchType = 0x505,
            Alarm1ContactClosureType = 0x506,
            Alarm1PowerOnState = 0x507,
            AbsoluteAlarm1Low = 0x508,
            AbsoluteAlarm1High = 0x50A,
            DeviationAlarm1Low = 0x50C,
            DeviationAlarm1High = 0x50E,
            Alarm1HighHighOffset = 0x510,
            Alarm1OnDelay = 0x512,
            Alarm1OffDelay = 0x514,

            Alarm2State = 0x520,
            Alarm2Type = 0x521,
            Alarm2Mode = 0x522,
            Alarm2DisplayColor = 0x523,
            Alarm2HighHighMode = 0x524,
            Alarm2LatchType = 0x525,
            Alarm2ContactClosureType = 0x526,
            Alarm2PowerOnState = 0x527,
            AbsoluteAlarm2Low = 0x528,
            AbsoluteAlarm2High = 0x52A,
            DeviationAlarm2Low = 0x52C,
            DeviationAlarm2High = 0x52E,
            Alarm2HighHighOffset = 0x530,
            Alarm2OnDelay = 0x532,
            Alarm2OffDelay = 0x534,
            ExcitationVoltage = 0x5C0,
            //4x-Sector Registers (Read Only)
            DbAnnunciator1State = 0x5E0,
            DbAnnunciator1Mode = 0x5E1,

            DbAnnunciator2State = 0x5E4,
            DbAnnunciator2Mode = 0x5E5,

            DbAnnunciator3State = 0x5E8,
            DbAnnunciator3Mode = 0x5E9,

            DbAnnunciator4State = 0x5EC,
            DbAnnunciator4Mode = 0x5ED,

            //USB SETTINGS
            UsbProtocol = 0x600,
            UsbRecognitionCharacter = 0x601,
            UsbDataFlow = 0x602,
            UsbEchoMode = 0x603,
            UsbContinuousDataPeriod = 0x604,
            UsbDataFormatStatus = 0x606,
            UsbDataFormatReading = 0x607,
            UsbDataFormatPeak = 0x608,
            UsbDataFormatValley = 0x609,
            UsbDataFormatUnit = 0x60A,
            UsbSeparationCharacter = 0x60B,
            UsbLineFeed = 0x60C,
            UsbDeviceAddress = 0x60D,
            UsbModbusMode = 0x60E,
            UsbModbusEol = 0x60F,

            //ETHERNET SETTINGS
            EthernetProtocol = 0x620,
            EthernetRecognitionCharacter = 0x621,
            EthernetDataFlow = 0x622,
            EthernetEchoMode = 0x623,
            EthernetContinuousDataPeriod = 0x624,
            EthernetDataFormatStatus = 0x626,
            EthernetDataFormatReading = 0x627,
            EthernetDataFormatPeak = 0x628,
            EthernetDataFormatValley = 0x629,
            EthernetDataFormatUnit = 0x62A,
            EthernetSeparationCharacter = 0x62B,
            EthernetLineFeed = 0x62C,
            EthernetDeviceAddress = 0x62D,
            EthernetModbusMode = 0x62E,
            EthernetModbusEol = 0x62F,

            //SERIAL SETTINGS
            SerialProtocol = 0x640,
            SerialRecognitionCharacter = 0x641,
            SerialDataFlow = 0x642,
            SerialEchoMode = 0x643,
            SerialContinuousDataPeriod = 0x644,
            SerialDataFormatStatus = 0x646,
            SerialDataFormatReading = 0x647,
            SerialDataFormatPeak = 0x648,
            SerialDataFormatValley = 0x649,
            SerialDataFormatUnit = 0x64A,
            SerialSeparationCharacter = 0x64B,
            SerialLineFeed = 0x64C,
            SerialDeviceAddress = 0x64D,
            SerialModbusMode = 0x64E,
            SerialModbusEol = 0x64F,
            SerialMode = 0x650,
            SerialBaudRate = 0x651,
            SerialParity = 0x652,
            SerialDataBits = 0x653,
            SerialStopBits = 0x654,

            //LINEARIZATION SETTINGS
            DbLinearizationManualLive = 0x700,
            DbNumberOfLinearizationPoints = 0x701,

            DbPoint1Reading1 = 0x702,
            DbPoint1Input1 = 0x704,

            DbPoint1Reading2 = 0x706,
            DbPoint1Input2 = 0x708,

            DbPoint1Reading3 = 0x70A,
            DbPoint1Input3 = 0x70C,

            DbPoint1Reading4 = 0x70E,
            DbPoint1Input4 = 0x710,

            DbPoint1Reading5 = 0x712,
            DbPoint1Input5 = 0x714,

            DbPoint1Reading6 = 0x716,
            DbPoint1Input6 = 0x718,

            DbPoint1Reading7 = 0x71A,
            DbPoint1Input7 = 0x71C,

            DbPoint1Reading8 = 0x71E,
            DbPoint1Input8 = 0x720,

            DbPoint1Reading9 = 0x722,
            DbPoint1Input9 = 0x724,

            DbPoint1Reading10 = 0x726,
            DbPoint1Input10 = 0x728
        }

        /// <summary>
        /// Reads the reading of linearization point 9
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <returns>The reading value</returns>
        public float ReadDbPoint1Reading9(int address)
        {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Reading9, 2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseAsRegistersRead = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            var bytes = responseAsRegistersRead.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            var value = BitConverter.ToSingle(bytes, 0);
            return value;
        }

        /// <summary>
        /// Writes the reading of linearization point 9
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <param name="value">The reading value</param>
        public void WriteDbPoint1Reading9(int address, float value)
        {
            var newValueBytes = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(newValueBytes);

            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Reading9, 2, newValueBytes);
            
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads the input of linearization point 9
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <returns>The input value</returns>
        public float ReadDbPoint1Input9(int address)
        {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Input9, 2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseAsRegistersRead = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            var bytes = responseAsRegistersRead.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            var value = BitConverter.ToSingle(bytes, 0);
            return value;
        }

        /// <summary>
        /// Writes the input of linearization point 9
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <param name="value">The input value</param>
        public void WriteDbPoint1Input9(int address, float value)
        {
            var newValueBytes = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(newValueBytes);

            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Input9, 2, newValueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }


        /// <summary>
        /// Reads the reading of linearization point 10
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <returns>The reading value</returns>
        public float ReadDbPoint1Reading10(int address)
        {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Reading10, 2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseAsRegistersRead = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            var bytes = responseAsRegistersRead.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            var value = BitConverter.ToSingle(bytes, 0);
            return value;
        }

        /// <summary>
        /// Writes the reading of linearization point 10
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <param name="value">The reading value</param>
        public void WriteDbPoint1Reading10(int address, float value)
        {
            var newValueBytes = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(newValueBytes);

            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Reading10, 2, newValueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }

        /// <summary>
        /// Reads the input of linearization point 10
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <returns>The input value</returns>
        public float ReadDbPoint1Input10(int address)
        {
            var requestPdu = ModbusHelper.BuildPduReadHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Input10, 2);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.ReadHoldingRegisters);
            var responseAsRegistersRead = ModbusHelper.IntepretResponseReadHoldingRegsters(response);

            var bytes = responseAsRegistersRead.Values;
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);

            var value = BitConverter.ToSingle(bytes, 0);
            return value;
        }

        /// <summary>
        /// Writes the input of linearization point 10
        /// </summary>
        /// <param name="address">The Modbus device address</param>
        /// <param name="value">The input value</param>
        public void WriteDbPoint1Input10(int address, float value)
        {
            var newValueBytes = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(newValueBytes);

            var requestPdu = ModbusHelper.BuildPduWriteHoldingRegisters((ushort)Peldenor.Devices.Products.Platinum.PlatinumModbusProtocol.ModbusRegister.DbPoint1Input10, 2, newValueBytes);
            var request = ModbusEncoder.BuildRequest(address, requestPdu);
            this.Stream.Write(request, 0, request.Length);
            var response = ModbusEncoder.ReadRequestResponse(this.Stream, ModbusHelper.ModbusFunctionCode.WriteMultipleRegisters);
            ModbusHelper.IntepretResponseWriteRegsters(response);
        }
    }

   
}
