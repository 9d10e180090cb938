/*
 * Holds a low and a high measurement as a data-contract pair, in a generic form bound to one
 * measurement type and a plain form over IMeasurement.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements {
	[DataContract]
	public class MeasurementRange<T> : IMeasurementRange<T> where T : IMeasurement {

		/// <summary>
		/// Stores both ends as given, with no ordering, unit or null check.
		/// </summary>
		public MeasurementRange(T low, T high) {
			Low = low;
			High = high;
		}

		[DataMember(IsRequired=true)]
		public T Low { get; private set; }

		[DataMember(IsRequired = true)]
		public T High { get; private set; }
	}

	[DataContract]
	public class MeasurementRange : IMeasurementRange {

		public MeasurementRange(IMeasurement low, IMeasurement high) {
			Low = low;
			High = high;
		}

		[DataMember(IsRequired=true)]
		public IMeasurement Low { get; private set; }

		[DataMember(IsRequired = true)]
		public IMeasurement High { get; private set; }
	}
}
