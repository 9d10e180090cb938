/*
 * Holds a magnitude paired with a unit, and converts between that pair and text in both
 * directions. Parse splits the text with ParseParts and builds the concrete type through its
 * (double, IUom) constructor. ToString fills the resource format string by asking FormatPart for
 * each named placeholder, and subclasses override FormatString and FormatPart to add their own
 * parts. Equality and hashing use the exact magnitude and unit, while ordering converts the other
 * measurement into this unit first.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements {

	[DataContract]
	public abstract class MeasurementBase : IMeasurement {

		protected MeasurementBase(double magnitude, IUom uom) {
			if (uom == null) {
				throw new ArgumentNullException("uom");
			}
			Magnitude = magnitude;
			Uom = uom;
		}

		[DataMember(IsRequired = true)]
		public double Magnitude { get; private set; }

		[DataMember(IsRequired = true)]
		public IUom Uom { get; private set; }

		/// <summary>
		/// T needs a public (double, IUom) constructor. When that constructor throws, for example
		/// because the unit does not fit T, the exception reaches here wrapped in a
		/// TargetInvocationException and is turned into a FormatException.
		/// </summary>
		public static T Parse<T>(string s, IFormatProvider provider) where T : IMeasurement {
			double magnitude;
			var uom = ParseParts(s, provider, out magnitude);
			try {
				return (T)Activator.CreateInstance(typeof(T), magnitude, uom);
			} catch (TargetInvocationException ex) {
				throw new FormatException("The unit does not fit the measurement type", ex.InnerException);
			}
		}

		static IUom ParseParts(string s, IFormatProvider provider, out double magnitude) {
			if (s == null) {
				throw new ArgumentNullException("s");
			}
			s = s.Trim();
			var dc = " " + Resources.DirectCurrent_Abbreviation;
			if (s.EndsWith(dc, StringComparison.CurrentCultureIgnoreCase)) {
				s = s.Substring(0, s.Length - dc.Length);
			}
			var numberFormat = NumberFormatInfo.GetInstance(provider);
			int end = 0;
			// Greedily takes digits, signs, exponent letters and decimal separators, so "2.5e"
			// first yields end = 4.
			while (end < s.Length && (char.IsDigit(s[end]) || "+-eE".IndexOf(s[end]) >= 0
				|| string.CompareOrdinal(s, end, numberFormat.NumberDecimalSeparator, 0, numberFormat.NumberDecimalSeparator.Length) == 0)) {
				end++;
			}
			// an exponent sign with no digits after it belongs to the unit (for example "5 e")
			while (end > 0 && !double.TryParse(s.Substring(0, end), NumberStyles.Float, numberFormat, out magnitude)) {
				end--;
			}
			// The loop can stop at zero with nothing parsed, so the prefix is checked again here
			// to report text that has no number at all.
			if (end == 0 || !double.TryParse(s.Substring(0, end), NumberStyles.Float, numberFormat, out magnitude)) {
				throw new FormatException("No number found in '" + s + "'");
			}
			var abbreviation = s.Substring(end).Trim();
			var uom = Peldenor.Measurements.Uom.FindUnitWithAbbreviation(abbreviation);
			if (uom == null) {
				throw new FormatException("No unit found with the abbreviation '" + abbreviation + "'");
			}
			return uom;
		}

		protected virtual string FormatString {
			get { return Resources.Measurement_FormatString; }
		}

		protected virtual string FormatPart(string name, IFormatProvider provider) {
			switch (name) {
				case "magnitude":
					return Magnitude.ToString(provider);
				case "spacingIfRequired":
					// Percent and degree units go straight after the number, with no space.
					return Uom.Abbreviation.StartsWith("°") || Uom.Abbreviation.StartsWith("%") ? "" : " ";
				case "abbreviation":
					return this is ElectricalCurrentDC || this is ElectricalVoltageDC
						? Uom.Abbreviation + " " + Resources.DirectCurrent_Abbreviation
						: Uom.Abbreviation;
				default:
					return "";
			}
		}

		public string ToString(IFormatProvider provider) {
			var text = FormatString;
			// Names this class does not handle, such as "separator" and "dcac", are replaced by an
			// empty string, so they vanish from the text.
			foreach (var name in new[] { "magnitude", "separator", "spacingIfRequired", "abbreviation", "dcac", "pressureType" }) {
				text = text.Replace("{" + name + "}", FormatPart(name, provider));
			}
			return text;
		}

		public override string ToString() {
			return ToString(Thread.CurrentThread.CurrentCulture);
		}

		public virtual bool Equals(IMeasurement other) {
			if (other == null) {
				return false;
			}
			// Exact comparison: 1 bar and 1000 mbar are not equal because their units differ.
			return Uom.Equals(other.Uom) && Magnitude == other.Magnitude;
		}

		public override bool Equals(object obj) {
			return Equals(obj as IMeasurement);
		}

		public override int GetHashCode() {
			return Magnitude.GetHashCode() ^ Uom.GetHashCode();
		}

		public virtual int CompareTo(IMeasurement other) {
			if (other == null) {
				return 1;
			}
			// The other magnitude is converted into this unit, so 1 bar compared with 500 mbar
			// compares 1 with 0.5.
			return Magnitude.CompareTo(Uom.Equals(other.Uom) ? other.Magnitude : other.ConvertMagnitude(Uom));
		}
	}
}
