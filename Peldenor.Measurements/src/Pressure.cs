/*
 * Adds a pressure reference to a measurement: it is shown through the "pressureType" placeholder,
 * taken into account by equality and hashing, and passed on when comparing.
 */
using System;
using System.Runtime.Serialization;

namespace Peldenor.Measurements {

	[DataContract]
	public class Pressure : MeasurementBase, IPressureMeasurement {

		public Pressure(double magnitude, IUom uom, PressureReference reference)
			: base(magnitude, uom) {
			Reference = reference;
		}

		[DataMember(IsRequired = true)]
		public PressureReference Reference { get; private set; }

		protected override string FormatString {
			get { return Resources.Pressure_FormatString; }
		}

		protected override string FormatPart(string name, IFormatProvider provider) {
			// Only "pressureType" is handled here; every other name goes to the base formatting.
			return name == "pressureType" ? " " + Reference.GetAbbreviation() : base.FormatPart(name, provider);
		}

		public bool Equals(IPressureMeasurement other) {
			return Equals((IMeasurement)other);
		}

		public override bool Equals(IMeasurement other) {
			var pressure = other as IPressureMeasurement;
			// A measurement that is not a pressure but has the same unit and magnitude still
			// counts as equal.
			return base.Equals(other) && (pressure == null || pressure.Reference == Reference);
		}

		public override int GetHashCode() {
			return base.GetHashCode() ^ Reference.GetHashCode();
		}

		public int CompareTo(IPressureMeasurement other) {
			if (other == null) {
				return 1;
			}
			// The conversion gets both this unit and this reference, so the other pressure is
			// compared in the same terms.
			return Magnitude.CompareTo(other.ConvertMagnitude(Uom, Reference));
		}
	}
}
