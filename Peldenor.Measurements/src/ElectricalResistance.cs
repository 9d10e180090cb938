/*
 * Builds resistance measurements from a magnitude and unit, refusing any unit outside
 * ElectricalResistanceUom.ValidUnits, and parses them through MeasurementBase.Parse.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements {

	[DataContract]
	public class ElectricalResistance : MeasurementBase {
	
		public ElectricalResistance(double magnitude, IUom uom)
			: base(magnitude, uom) {
			// Validates the Uom property set by the base constructor, so the check runs only after
			// base construction.
			if (!ElectricalResistanceUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "uom");
			}
		}

		public ElectricalResistance(IMeasurement measurement)
			: base(measurement.Magnitude, measurement.Uom) {
			if (!ElectricalResistanceUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "measurement");
			}
		}

		public new static ElectricalResistance Parse(string s) {
			return MeasurementBase.Parse<ElectricalResistance>(s, null);
		}

		public new static ElectricalResistance Parse(string s, IFormatProvider provider) {
			// A null provider becomes the current thread's culture here, while the one-argument
			// overload passes null straight through.
			return MeasurementBase.Parse<ElectricalResistance>(s, provider ?? Thread.CurrentThread.CurrentCulture);
		}
	}
}
