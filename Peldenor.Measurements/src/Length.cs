/*
 * Builds length measurements from a magnitude and any IUom, with no unit check, and parses them
 * through MeasurementBase.Parse.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements {

	[DataContract]
	public class Length : MeasurementBase {

		public Length(double magnitude, IUom uom)
			: base(magnitude, uom) {
		}

		public Length(IMeasurement measurement)
			: base(measurement.Magnitude, measurement.Uom) {
		}

		public new static Length Parse(string s) {
			return MeasurementBase.Parse<Length>(s, null);
		}

		public new static Length Parse(string s, IFormatProvider provider) {
			// Null provider falls back to the current thread's culture; the one-argument form
			// passes null as is.
			return MeasurementBase.Parse<Length>(s, provider ?? Thread.CurrentThread.CurrentCulture);
		}
	}
}
