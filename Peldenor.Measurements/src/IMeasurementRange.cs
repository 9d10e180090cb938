/*
 * Two range contracts bounded by low and high measurements: one untyped, one generic over the
 * measurement type.
 */
namespace Peldenor.Measurements {
    public interface IMeasurementRange {
        IMeasurement Low { get; }
        IMeasurement High { get; }
    }

    public interface IMeasurementRange<TMeasurement> where TMeasurement : IMeasurement {
        TMeasurement Low { get; }
        TMeasurement High { get; }
    }
}
