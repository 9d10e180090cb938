/*
 * Builds DC voltage measurements from a magnitude and unit, refusing any unit outside
 * ElectricalVoltageUom.ValidUnits, and parses them through MeasurementBase.Parse.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements {

	[DataContract]
	public class ElectricalVoltageDC : MeasurementBase {

		public ElectricalVoltageDC(double magnitude, IUom uom)
			: base(magnitude, uom) {
			// Validates the Uom property set by the base constructor, so the check runs only after
			// base construction.
			if (!ElectricalVoltageUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "uom");
			}
		}

		public ElectricalVoltageDC(IMeasurement measurement)
			: base(measurement.Magnitude, measurement.Uom) {
			if (!ElectricalVoltageUom.ValidUnits.Contains(Uom)) {
				throw new ArgumentException("Invalid unit for measurement type", "measurement");
			}
		}

		public new static ElectricalVoltageDC Parse(string s) {
			return MeasurementBase.Parse<ElectricalVoltageDC>(s, null);
		}

		public new static ElectricalVoltageDC Parse(string s, IFormatProvider provider) {
			// A null provider becomes the current thread's culture here, while the one-argument
			// overload passes null straight through.
			return MeasurementBase.Parse<ElectricalVoltageDC>(s, provider ?? Thread.CurrentThread.CurrentCulture);
		}
	}
}
