/*
 * Builds force measurements from a magnitude and unit, refusing any unit outside
 * ForceUom.ValidUnits, and parses them through MeasurementBase.Parse.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements {

	[DataContract]
	public class Force : MeasurementBase {
	
		public Force(double magnitude, IUom uom)
			: base(magnitude, uom) {
			// Checks the Uom the base constructor stored, after base construction.
			if (!ForceUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "uom");
			}
		}

		public Force(IMeasurement measurement)
			: base(measurement.Magnitude, measurement.Uom) {
			if (!ForceUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "measurement");
			}
		}

		public new static Force Parse(string s) {
			return MeasurementBase.Parse<Force>(s, null);
		}

		public new static Force Parse(string s, IFormatProvider provider) {
			// Null provider falls back to the current thread's culture; the one-argument form
			// passes null as is.
			return MeasurementBase.Parse<Force>(s, provider ?? Thread.CurrentThread.CurrentCulture);
		}
	}
}
