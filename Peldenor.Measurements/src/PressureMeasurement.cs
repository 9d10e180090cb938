/*
 * Converts pressure magnitudes across units and across pressure references: absolute, the four
 * gauge kinds and vacuum. A barometer reading bridges absolute with gauge or vacuum. Abbreviations
 * for references are mapped both ways through the Resources string table. Every ConvertMagnitude
 * overload funnels into the five-argument one, filling a missing unit with the pressure's own, a
 * missing barometer with the settable DefaultBarometerReading, and missing conversions with
 * Measurement.DefaultConversions. The tolerance checks move the expected value into the measured
 * value's unit and reference before comparing.
 */
using System;
using System.Reflection;

namespace Peldenor.Measurements {
	public static class PressureMeasurement {
		static readonly IPressureMeasurement vented = new Pressure(0, Uom.Pascal, PressureReference.Gauge);

		public static IPressureMeasurement Vented {
			get { return vented; }
		}

		/// <summary>
		/// Static and null until assigned. Each overload without a barometer parameter uses it, so
		/// absolute conversions through them throw until it is set.
		/// </summary>
		public static IPressureMeasurement DefaultBarometerReading { get; set; }

		public static string GetAbbreviation(this PressureReference reference) {
			var enumMemberValue = reference.ToString();
			// Absolute looks up key Pressure_Type_Absolute_Abbreviation; ResourceManager.GetString
			// returns null when the key is absent.
			return Resources.ResourceManager.GetString("Pressure_Type_" + enumMemberValue + "_Abbreviation");
		}

		public static PressureReference GetReferenceFromAbbreviation(string abbreviation) {
			// Scans static non-public properties of Resources and compares each matching value
			// case-insensitively under the current culture. The first match whose middle name
			// parses wins, and GetProperties has no guaranteed order, so two entries sharing an
			// abbreviation resolve by that order.
			foreach (var prop in typeof(Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)) {
				if (prop.Name.StartsWith("Pressure_Type_") && prop.Name.EndsWith("_Abbreviation")) {
					var value = prop.GetValue(null, null) as string;
					if (String.Equals(abbreviation, value, StringComparison.CurrentCultureIgnoreCase)) {
						// Strips two leading segments and the trailing one:
						// Pressure_Type_VentedGauge_Abbreviation becomes
						// Type_VentedGauge_Abbreviation, then VentedGauge_Abbreviation, then
						// VentedGauge.
						var referenceStr = prop.Name.Substring(prop.Name.IndexOf('_') + 1);
						referenceStr = referenceStr.Substring(referenceStr.IndexOf('_') + 1);
						referenceStr = referenceStr.Substring(0, referenceStr.IndexOf('_'));
						PressureReference reference;
						// A name that fails to parse is skipped and the scan goes on.
						if (Enum.TryParse(referenceStr, out reference)) {
							return reference;
						}
					}
				}
			}
			throw new ArgumentException("No pressure type found", "abbreviation");
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, IUom uom, PressureReference reference, IPressureMeasurement barometerReading, UnitConversionCollection conversions) {
			if (pressure.Uom == uom && pressure.Reference == reference) {
				return pressure.Magnitude;
			}
			// Same reference means only the unit changes, and no barometer is needed.
			if (pressure.Reference == reference) {
				return pressure.ConvertMagnitude(uom, conversions);
			}
			// Differential pressures may change unit only; any reference change involving them
			// throws.
			if (pressure.Reference == PressureReference.Differential || reference == PressureReference.Differential) {
				throw new InvalidOperationException("Cannot convert to or from a differential pressure");
			}
			// Converting the unit first lets the barometer reading, also brought into uom, be
			// added or subtracted directly. That call binds to the unit-only
			// Measurement.ConvertMagnitude, so the barometer's own reference is ignored.
			double magnitude = pressure.ConvertMagnitude(uom, conversions);
			switch (pressure.Reference) {
				case PressureReference.Absolute:
					if (barometerReading == null) {
						throw new InvalidOperationException("Cannot convert between absolute and gague pressure types without barometer reading");
					}
					// convert from Absolute to
					switch (reference) {
						case PressureReference.Gauge:
						case PressureReference.CompoundGauge:
						case PressureReference.SealedGauge:
						case PressureReference.VentedGauge:
							// Example: 101.5 kPa absolute with a 100 kPa barometer gives 1.5 kPa
							// gauge, or 100 − 101.5 = −1.5 kPa vacuum.
							magnitude -= barometerReading.ConvertMagnitude(uom, conversions); // P_absolute - P_atmosphere = P_gauge
							break;
						case PressureReference.Vacuum:
							magnitude = barometerReading.ConvertMagnitude(uom, conversions) - magnitude; // P_atmosphere - P_absolute = P_vacuum
							break;
					}
					break;
				// The four gauge kinds are treated alike: a change between two of them hits no
				// inner case and returns the unit-converted magnitude.
				case PressureReference.Gauge:
				case PressureReference.CompoundGauge:
				case PressureReference.SealedGauge:
				case PressureReference.VentedGauge:
					// convert from Gauge to ...
					switch (reference) {
						case PressureReference.Absolute:
							if (barometerReading == null) {
								throw new InvalidOperationException("Cannot convert between absolute and gague pressure types without barometer reading");
							}
							magnitude += barometerReading.ConvertMagnitude(uom, conversions); // P_gauge + P_atmosphere = P_absolute
							break;
						case PressureReference.Vacuum:
							// A sign flip needing no barometer, e.g. −20 kPa gauge is 20 kPa
							// vacuum.
							magnitude = -magnitude; // P_vacuum = -P_gauge
							break;
					}
					break;
				case PressureReference.Vacuum:
					// convert from Vacuum to ...
					switch (reference) {
						case PressureReference.Gauge:
						case PressureReference.CompoundGauge:
						case PressureReference.SealedGauge:
						case PressureReference.VentedGauge:
							magnitude = -magnitude; // P_gauge = -P_vacuum
							break;
						case PressureReference.Absolute:
							if (barometerReading == null) {
								throw new InvalidOperationException("Cannot convert between absolute and gague pressure types without barometer reading");
							}
							// Example: 20 kPa vacuum with a 101 kPa barometer gives 81 kPa
							// absolute.
							magnitude = barometerReading.ConvertMagnitude(uom, conversions) - magnitude; // P_atmosphere - P_vacuum = P_absolute
							break;
					}
					break;
			}
			return magnitude;
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, IUom uom, PressureReference reference, IPressureMeasurement barometerReading) {
			return pressure.ConvertMagnitude(uom, reference, barometerReading, Measurement.DefaultConversions);
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, IUom uom, PressureReference reference) {
			return pressure.ConvertMagnitude(uom, reference, DefaultBarometerReading);
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, PressureReference reference, IPressureMeasurement barometerReading) {
			return pressure.ConvertMagnitude(pressure.Uom, reference, barometerReading);
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, PressureReference reference) {
			return pressure.ConvertMagnitude(pressure.Uom, reference, DefaultBarometerReading);
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, IUom uom, PressureReference reference, UnitConversionCollection conversions) {
			return pressure.ConvertMagnitude(uom, reference, DefaultBarometerReading, conversions);
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, PressureReference reference, IPressureMeasurement barometerReading, UnitConversionCollection conversions) {
			return pressure.ConvertMagnitude(pressure.Uom, reference, barometerReading, conversions);
		}

		public static double ConvertMagnitude(this IPressureMeasurement pressure, PressureReference reference, UnitConversionCollection conversions) {
			return pressure.ConvertMagnitude(pressure.Uom, reference, DefaultBarometerReading, conversions);
		}

		public static bool IsWithinTolerance(this IPressureMeasurement measurement, IPressureMeasurement expected, IMeasurement tolerance) {
			// The tolerance is only unit-converted and made positive, while expected is moved into
			// the measured unit and reference using DefaultBarometerReading. Example: measured 1.0
			// kPa gauge, expected 101.3 kPa absolute, barometer 100 kPa gives expected 1.3, diff
			// 0.3, passing a 0.5 kPa tolerance.
			var tolMag = Math.Abs(tolerance.ConvertMagnitude(measurement.Uom));
			var diff = Math.Abs(expected.ConvertMagnitude(measurement.Uom, measurement.Reference) - measurement.Magnitude);
			return diff < tolMag;
		}

		public static bool IsWithinTolerance(this IPressureMeasurement measurement, IPressureMeasurement expected, IMeasurement tolerance, UnitConversionCollection conversions) {
			var tolMag = Math.Abs(tolerance.ConvertMagnitude(measurement.Uom, conversions));
			// Binds to the overload taking conversions, which still uses DefaultBarometerReading.
			var diff = Math.Abs(expected.ConvertMagnitude(measurement.Uom, measurement.Reference, conversions) - measurement.Magnitude);
			return diff < tolMag;
		}
	}
}
