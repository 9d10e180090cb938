/*
 * Contract for a value paired with its unit, comparable and equatable with other measurements.
 */
using System;

namespace Peldenor.Measurements {
    public interface IMeasurement : IEquatable<IMeasurement>, IComparable<IMeasurement> {
        double Magnitude { get; }
        IUom Uom { get; }
    }
}
