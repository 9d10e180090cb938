/*
 * Builds DC current measurements from a magnitude and unit, refusing any unit outside
 * ElectricalCurrentUom.ValidUnits, and parses them through MeasurementBase.Parse.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements {

	[DataContract]
	public class ElectricalCurrentDC : MeasurementBase {

		public ElectricalCurrentDC(double magnitude, IUom uom)
			: base(magnitude, uom) {
			// Checks the Uom the base constructor already stored, so validation always follows
			// base construction.
			if (!ElectricalCurrentUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "uom");
			}
		}

		public ElectricalCurrentDC(IMeasurement measurement)
			: base(measurement.Magnitude, measurement.Uom) {
			if (!ElectricalCurrentUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "measurement");
			}
		}

		public new static ElectricalCurrentDC Parse(string s) {
			return MeasurementBase.Parse<ElectricalCurrentDC>(s, null);
		}

		public new static ElectricalCurrentDC Parse(string s, IFormatProvider provider) {
			// A null provider becomes the current thread's culture here, while the one-argument
			// overload passes null straight through.
			return MeasurementBase.Parse<ElectricalCurrentDC>(s, provider ?? Thread.CurrentThread.CurrentCulture);
		}
	}
}
