/*
 * Extends a measurement with a pressure reference, adding equality and ordering against other
 * pressure measurements alongside the base measurement comparisons.
 */
using System;

namespace Peldenor.Measurements {
    public interface IPressureMeasurement : IMeasurement, IEquatable<IPressureMeasurement>, IComparable<IPressureMeasurement> {
        PressureReference Reference { get; }
    }

    /// <summary>
    /// Members get implicit values from zero in declaration order, so inserting or reordering them
    /// changes any stored integers; default(PressureReference) is Absolute, not Unknown.
    /// </summary>
    public enum PressureReference {
        Absolute,
        Differential,
        Gauge,
        Vacuum,
        CompoundGauge,
        SealedGauge,
        VentedGauge,
        SealedDifferential,
        PositiveDifferential,
        NegativeDifferential,
        CompoundPressure,
        DifferentialPressure,
        Atmospheric,
        BottomPortVacuum,
        Unknown,
        BarometricGauge,
        CalibratedGauge,
        Barometric,
        Zero,
        Weighted
    }
}
