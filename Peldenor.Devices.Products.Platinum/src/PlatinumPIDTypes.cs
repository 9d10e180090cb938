/*
 * Defines the option sets used to configure and read a Platinum device, plus a small interface
 * that reports which of two protocols an implementation uses. Each enum member has an explicit
 * integer, so a cast gives that number rather than a position. Several sets skip numbers and one
 * reuses them, so none should be treated as a dense range.
 */
using System.Text;

namespace Peldenor.Devices.Products.Platinum
{
    #region IPlatinumProtocol Interface

    /// <summary>
    /// Implementations answer two yes-or-no questions, and nothing here forces exactly one of them
    /// to return true.
    /// </summary>
    public interface IPlatinumProtocol
    {
        bool IsPeldenorProtocol();
        bool IsModbusProtocol();
    }

    #endregion

    #region Public Enums

    /// <summary>
    /// ActivatedByREONBit and ActivatedBySEONBit are both 7, and ActivatedDuringRampCycle and
    /// ActivatedDuringSoakCycle are both 8, so each pair is a single value at run time: comparisons
    /// cannot tell the two names apart, and converting 7 or 8 to text yields only one name of the
    /// pair.
    /// </summary>
    public enum AnnunciatorMode
    {
        Disable = 0,
        ActivatedByAlarm1 = 1,
        ActivatedByAlarm2 = 2,
        ActivatedByOutput1 = 3,
        ActivatedByOutput2 = 4,
        ActivatedByOutput3 = 5,
        ActivatedByOutput4 = 6,
        ActivatedByREONBit = 7,
        ActivatedBySEONBit = 7,
        ActivatedDuringRampCycle = 8,
        ActivatedDuringSoakCycle = 8
    }

    public enum CommunicationProtocol
    {
        PeldenorProtocol = 0,
        ModbusProtocol = 1
    }

    public enum DataMode
    {
        Command = 0,
        Continuous = 1
    }

    public enum DisplayBrightness
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

    public enum DisplayColor
    {
        Off = 0,
        Green = 1,
        Red = 2,
        Amber = 3,
        NoChange = 4
    }

    public enum DisplayDecimalPoints
    {
        Thousandths = 0,
        Hundredths = 1
    }

    public enum DisplayUnits
    {
        NoUnits = 0,
        DegreesCelsius = 1,
        DegressFahrenheit = 2
    }

    /// <summary>
    /// Each member past NoFiltering is named after 2 raised to its value; for example X8 is 3 and
    /// 2^3 is 8, and X128 is 7.
    /// </summary>
    public enum FilterConstants
    {
        NoFiltering = 0,
        X2 = 1,
        X4 = 2,
        X8 = 3,
        X16 = 4,
        X32 = 5,
        X64 = 6,
        X128 = 7
    }

    public enum ModbusProtocolFormat
    {
        Rtu = 0,
        Ascii = 1,
        Pdu = 2
    }

    /// <summary>
    /// Values jump from 1 to 5, so 2 through 4 name no member.
    /// </summary>
    public enum ProcessRangeType
    {
        Milliampere4To20 = 0,
        Milliampere0To24 = 1,
        Volt10 = 5,
        Volt1 = 6,
        Volt0Point1 = 7
    }

    public enum ProcessReadingType
    {
        Live = 0,
        Manual = 1
    }

    public enum ProcessType
    {
        SingleEnded = 0,
        Differential = 1,
        Ratiometric = 2,
    }

    public enum RateMode
    {
        DisableRateMode = 0,
        EnableRateMode = 1
    }

    public enum ReadingDecimalPosition
    {
        None = 0,
        Tenths = 1,
        Hundredths = 2,
        Thousandths = 3
    }

    public enum RtdAcrvOhmType
    {
        Curve385Ohms100 = 0,
        Curve385Ohms500 = 1,
        Curve385Ohms1000 = 2,
        Curve392Ohms100 = 3,
        Curve3916Ohms100 = 4
    }

    public enum RtdConfiguration
    {
        TwoWire = 0,
        ThreeWire = 1,
        FourWire = 2
    }

    public enum SensorType
    {
        Thermocouple = 0,
        RTD = 1,
        ProcessInput = 2,
        Thermistor = 3,
        Remote = 4,
    }

    /// <summary>
    /// The value is an index, not the rate: Baud9600 is 5, so casting it to int gives 5, never
    /// 9600.
    /// </summary>
    public enum SerialBaudRate
    {
        Baud300 = 0,
        Baud600 = 1,
        Baud1200 = 2,
        Baud2400 = 3,
        Baud4800 = 4,
        Baud9600 = 5,
        Baud19200 = 6,
        Baud38400 = 7,
        Baud57600 = 8,
        Baud115200 = 9
    }

    public enum SerialDataBits
    {
        Bits7 = 0,
        Bits8 = 1
    }

    public enum SerialMode
    {
        RS232 = 0,
        RS485 = 1,
    }

    public enum SerialParity
    {
        None = 0,
        Odd = 1,
        Even = 2
    }

    public enum SystemState
    {
        Load = 0,
        Idle = 1,
        InputAdjust = 2,
        ControlAdjust = 3,
        Modify = 4,
        Wait = 5,
        Run = 6,
        Standby = 7,
        Stop = 8,
        Pause = 9,
        Fault = 10,
        Shutdown = 11,
        Autotune = 12
    }

    public enum TCCalibrationType
    {
        NoCalibration = 0,
        Points1 = 1,
        Points2 = 2,
        IcePoint = 3
    }

    public enum TareMode
    {
        Disabled = 0,
        Enabled = 1,
        RemoteOnly = 2
    }

    public enum ThermistorType
    {
        Ohms2250 = 0,
        Ohms5000 = 1,
        Ohms10000 = 2,
    }

    /// <summary>
    /// No member has the value 5; J to N run 0 to 4 and R to C run 6 to 9.
    /// </summary>
    public enum ThermocoupleType
    {
        J = 0,
        K = 1,
        T = 2,
        E = 3,
        N = 4,
        R = 6,
        S = 7,
        B = 8,
        C = 9
    }

    #endregion
}
