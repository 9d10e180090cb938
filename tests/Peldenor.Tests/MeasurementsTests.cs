/*
 * Checks unit conversion, parsing and abbreviation lookup for typed measurements. A pressure
 * conversion that changes the reference needs a barometric reading, which is passed as the third
 * argument.
 */
using System.Globalization;
using Peldenor.Measurements;
using Xunit;

namespace Peldenor.Tests {
	public class MeasurementsTests {
		[Fact]
		public void ConvertsThroughTheDefaultConversions() {
			var gauge = new Pressure(14.5038, Uom.Psi, PressureReference.Gauge);
			var barometer = new Pressure(1, Uom.Bar, PressureReference.Absolute);
			// 14.5038 psi is about 1 bar gauge, and adding the 1 bar absolute barometer gives 2
			// bar absolute; as vacuum, the same pressure reads -1 bar.
			Assert.Equal(2.0, gauge.ConvertMagnitude(Uom.Bar, PressureReference.Absolute, barometer), 3);
			Assert.Equal(-1.0, gauge.ConvertMagnitude(Uom.Bar, PressureReference.Vacuum, barometer), 3);
			// 100 °C × 9/5 + 32 = 212 °F.
			Assert.Equal(212.0, new Temperature(100, Uom.DegreeCelsius).ConvertMagnitude(Uom.DegreeFahrenheit), 6);
			Assert.Equal(9.8064, new Pressure(1, Uom.MillimetersOfWaterAt4C, PressureReference.Gauge).ConvertMagnitude(Uom.Pascal), 6);
			Assert.Equal(1000.0, new Pressure(1, Uom.Kilopascal, PressureReference.Gauge).ConvertMagnitude(Uom.Pascal), 6);
		}

		[Fact]
		public void ParsesATypedMeasurementByItsUnitAbbreviation() {
			var temperature = Temperature.Parse("-12.5 °F", CultureInfo.InvariantCulture);
			Assert.Equal(-12.5, temperature.Magnitude);
			Assert.Equal(Uom.DegreeFahrenheit, temperature.Uom);
			// The magnitude and the abbreviation can be written with or without a space between
			// them, as "3kN" shows, and the unit of another quantity is rejected with
			// FormatException.
			Assert.Equal(Uom.Kilonewton, Force.Parse("3kN", CultureInfo.InvariantCulture).Uom);
			Assert.Throws<System.FormatException>(() => Force.Parse("3 °C", CultureInfo.InvariantCulture));
			// ToString writes the magnitude and the abbreviation with no space between them.
			Assert.Equal("-12.5°F", temperature.ToString(CultureInfo.InvariantCulture));
		}

		[Fact]
		public void FindsUnitsAndReferencesByAbbreviation() {
			// Lookup accepts both the upper-case "PSI" and the plural "kelvins".
			Assert.Equal(Uom.Psi, Uom.FindUnitWithAbbreviation("PSI"));
			Assert.Equal(Uom.Millibar, Uom.FindUnitWithAbbreviation("mbar"));
			Assert.Equal(Uom.Kelvin, Uom.FindUnitWithAbbreviation("kelvins"));
			Assert.Equal("G", PressureReference.Gauge.GetAbbreviation());
			Assert.Equal(PressureReference.SealedGauge, PressureMeasurement.GetReferenceFromAbbreviation("SG"));
		}
	}
}
