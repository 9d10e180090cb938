/*
 * Builds a read-only conversion table once, on first read, covering pressure, force, torque,
 * temperature, voltage, current, resistance and length. Each group opens with a single-unit entry
 * for its base unit. Every other unit in the group is stated relative to that base by a factor
 * and, for temperature, also an offset. Entries are gathered in a mutable UnitConversionCollection
 * and then wrapped, and Measurement.DefaultConversions builds its default collection from the
 * result.
 */
namespace Peldenor.Measurements {
	public static class PeldenorHandbookUnitConversions {

		static ReadOnlyUnitConversionCollection conversions;

		public static ReadOnlyUnitConversionCollection Conversions {
			get {
				if (conversions == null) {
					var conversionList = new UnitConversionCollection();
					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.Pascal));
					// The third argument is base units per one of the first unit, as the trailing
					// note shows: one bar equals 100000 Pa.
					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.Bar, Uom.Pascal, 100000)); // 10^5 Pa
					conversionList.Add(new UnitConversion(Uom.Atmosphere, Uom.Pascal, 101330));
					conversionList.Add(new UnitConversion(Uom.Psi, Uom.Pascal, 6894.8));
					conversionList.Add(new UnitConversion(Uom.Torr, Uom.Pascal, 133.32));
					conversionList.Add(new UnitConversion(Uom.MillimetersOfMercuryAt60F, Uom.Pascal, 133.32));
					conversionList.Add(new UnitConversion(Uom.CentimetersOfMercuryAt60F, Uom.Pascal, 1333.2));
					conversionList.Add(new UnitConversion(Uom.InchesOfMercuryAt60F, Uom.Pascal, 3376.9));
					conversionList.Add(new UnitConversion(Uom.InchesOfMercuryAt0C, Uom.Pascal, 3386.39));
					conversionList.Add(new UnitConversion(Uom.InchesOfWaterAt4C, Uom.Pascal, 249.08));
					conversionList.Add(new UnitConversion(Uom.FeetOfWaterAt4C, Uom.Pascal, 2989));
					conversionList.Add(new UnitConversion(Uom.MillimetersOfWaterAt4C, Uom.Pascal, 9.8064));

					// Force is anchored on newton, so gram-force, pound-force and the other force
					// units are stated in newtons.
					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.Newton));
					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.GramForce, Uom.Newton, 0.0098067));
					conversionList.Add(new UnitConversion(Uom.PoundForce, Uom.Newton, 4.4482));
					conversionList.Add(new UnitConversion(Uom.OunceForce, Uom.Newton, 0.278013852));
					conversionList.Add(new UnitConversion(Uom.MetricTonForce, Uom.Newton, 9806.650029));

					// Torque entries use Add, not AddWithSIPrefixes, unlike the newton and pascal
					// groups.
					conversionList.Add(new UnitConversion(Uom.NewtonMeter));
					conversionList.Add(new UnitConversion(Uom.PoundForceInch, Uom.NewtonMeter, 0.112984829333)); // 1.12984829333e-1 Nm
					conversionList.Add(new UnitConversion(Uom.OunceForceInch, Uom.NewtonMeter, 0.00706155183333)); // 7.06155183333e-3 Nm

					conversionList.Add(new UnitConversion(Uom.Kelvin));
					// Factor then offset: with value × factor + offset, 25 °C gives 25 + 273.15 =
					// 298.15 K.
					conversionList.Add(new UnitConversion(Uom.DegreeCelsius, Uom.Kelvin, 1, 273.15));
					// The 9.0 forces floating division, since 5 / 9 alone is integer 0. The offset
					// equals 273.15 − 32 × 5/9, so 212 °F maps to 117.78 + 255.37 ≈ 373.15 K.
					conversionList.Add(new UnitConversion(Uom.DegreeFahrenheit, Uom.Kelvin, 5 / 9.0, 255.3722222222222));

					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.Volt));
					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.Ampere));
					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.Ohm));
					conversionList.AddWithSIPrefixes(new UnitConversion(Uom.Meter));

					// The field is assigned only after every entry has been added.
					conversions = new ReadOnlyUnitConversionCollection(conversionList);
				}
				return conversions;
			}
		}
	}
}
