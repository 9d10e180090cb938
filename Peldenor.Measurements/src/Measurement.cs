/*
 * Converts a measurement's magnitude into another unit and tests it against an expected value
 * within a tolerance. Each operation takes either a caller's UnitConversionCollection or a default
 * collection built once from PeldenorHandbookUnitConversions on first use.
 */
using System;
using System.Text;

namespace Peldenor.Measurements {
	public static class Measurement {
		static UnitConversionCollection defaultConversions;

		public static UnitConversionCollection DefaultConversions {
			get {
				if (defaultConversions == null) {
					defaultConversions = new UnitConversionCollection(PeldenorHandbookUnitConversions.Conversions);
				}
				return defaultConversions;
			}
		}

		public static double ConvertMagnitude(this IMeasurement measurement, IUom uom) {
			return ConvertMagnitude(measurement, uom, DefaultConversions);
		}

		public static double ConvertMagnitude(this IMeasurement measurement, IUom uom, UnitConversionCollection conversions) {
			// Both operands are IUom, so == compares references: only the very same unit object
			// skips the lookup.
			if (measurement.Uom == uom) {
				return measurement.Magnitude;
			}
			var conversion = conversions.FindConversion(measurement.Uom, uom);
			return conversion.Convert(measurement.Magnitude);
		}

		/// <summary>
		/// Expected and tolerance are both brought into the measured unit. Example: measured 100
		/// Pa, expected 0.102 kPa (102 Pa), tolerance 5 Pa gives diff 2 &lt; 5, true. A diff
		/// exactly equal to the tolerance gives false.
		/// </summary>
		public static bool IsWithinTolerance(this IMeasurement measurement, IMeasurement expected, IMeasurement tolerance) {
			var tolMag = Math.Abs(tolerance.ConvertMagnitude(measurement.Uom));
			var diff = Math.Abs(expected.ConvertMagnitude(measurement.Uom) - measurement.Magnitude);
			return diff < tolMag;
		}

		public static bool IsWithinTolerance(this IMeasurement measurement, IMeasurement expected, IMeasurement tolerance, UnitConversionCollection conversions) {
			var tolMag = Math.Abs(tolerance.ConvertMagnitude(measurement.Uom, conversions));
			var diff = Math.Abs(expected.ConvertMagnitude(measurement.Uom, conversions) - measurement.Magnitude);
			return diff < tolMag;
		}
	}
}
