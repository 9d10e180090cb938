using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Sensors
{
    /// <summary>
    /// A sensor that reports its firmware.
    /// </summary>
    public interface IFirmwareDescription
    {
        string FirmwareName { get; }

        string FirmwareVersion { get; }
    }

    /// <summary>
    /// A sensor that reports its serial number.
    /// </summary>
    public interface ISerializedSensor
    {
        string SerialNumber { get; }
    }

    /// <summary>
    /// A sensor that reports the range it was calibrated for.
    /// </summary>
    public interface ICalibratedRange
    {
        double LowRange { get; }

        double HighRange { get; }

        int CalibratedDecimalPlaces { get; }

        EngineeringUnit UnitOfMeasure { get; }
    }

    /// <summary>
    /// A pressure sensor that reports the range and the pressure reference it was calibrated for.
    /// </summary>
    public interface ICalibratedPressureRange : ICalibratedRange
    {
        PressureReferenceType PressureReference { get; }
    }

    /// <summary>
    /// A sensor connected through a serial port.
    /// </summary>
    public interface ISerialPortSensor
    {
    }
}
