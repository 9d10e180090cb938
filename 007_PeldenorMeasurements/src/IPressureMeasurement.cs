using System;

namespace Peldenor.Measurements {
    public interface IPressureMeasurement : IMeasurement, IEquatable<IPressureMeasurement>, IComparable<IPressureMeasurement> {
        PressureReference Reference { get; }
    }

    public enum PressureReference {
        Absolute,
        Differential,
        Gauge,
        Vacuum,
        CompoundGauge,
        SealedGauge,
        VentedGauge
    }
}
