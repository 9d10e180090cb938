/*
 * Maps unit abbreviation strings to records that pair a numeric code with a standard unit of
 * measure and a pressure reference. The table is built once in a static initializer as a list and
 * converted to a dictionary keyed by Abbreviation. ToDictionary throws on a duplicate key, so
 * every abbreviation must be unique, while codes may repeat, as 11 and 13 do.
 */
using System.Collections.Generic;
using System.Linq;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.PX409RS485
{
	public static class PX409RS485Uom
	{
		/// <summary>
		/// Immutable record: all four values are fixed by the constructor and exposed only through
		/// getters.
		/// </summary>
		public class PX409RS485Unit
		{
			private readonly string abbreviation;
			private readonly int code;
			private readonly IUom standardUnit;
			private readonly PressureReference pressureReference;

			public PX409RS485Unit(string abbreviation, int code, IUom standardUnit, PressureReference pressureReference)
			{
				this.abbreviation = abbreviation;
				this.code = code;
				this.standardUnit = standardUnit;
				this.pressureReference = pressureReference;
			}


			public string Abbreviation
			{ get { return abbreviation; } }

			public int Code
			{ get { return code; } }

			public IUom StandardUnit
			{ get { return standardUnit; } }

			public PressureReference PressureReference
			{ get { return pressureReference; } }
		}

		/// <summary>
		/// "in-H2O" and "in-H2O G" share code 11, and "hPa" and "hPa A" share code 13, so a code
		/// does not identify a single abbreviation. Lookup uses the default ordinal string
		/// comparison, so a key must match exactly, including case and the single space. For
		/// example, "bar G" gives code 15, Bar and Gauge, but "bar g" is not found.
		/// </summary>
		private static Dictionary<string, PX409RS485Unit> stringToUnit = new List<PX409RS485Unit>
		{
			{ new PX409RS485Unit("PSI G",   07, Uom.Psi,                        PressureReference.Gauge) },
			{ new PX409RS485Unit("PSI A",   08, Uom.Psi,                        PressureReference.Absolute) },
			{ new PX409RS485Unit("PSI D",   09, Uom.Psi,                        PressureReference.Differential) },
			{ new PX409RS485Unit("PSI V",   10, Uom.Psi,                        PressureReference.Vacuum) },
			{ new PX409RS485Unit("in-H2O",  11, Uom.InchesOfWaterAt4C,          PressureReference.Gauge) },
			{ new PX409RS485Unit("in-H2O G",11, Uom.InchesOfWaterAt4C,          PressureReference.Gauge) }, 
			{ new PX409RS485Unit("in-Hg A", 12, Uom.InchesOfMercuryAt60F,       PressureReference.Absolute) },
			{ new PX409RS485Unit("hPa",     13, Uom.Hectopascal,                PressureReference.Absolute) },
			{ new PX409RS485Unit("hPa A",   13, Uom.Hectopascal,                PressureReference.Absolute) },
			{ new PX409RS485Unit("in-H2O D",14, Uom.InchesOfWaterAt4C,          PressureReference.Differential) },
			{ new PX409RS485Unit("bar G",   15, Uom.Bar,                        PressureReference.Gauge) },
			{ new PX409RS485Unit("bar A",   16, Uom.Bar,                        PressureReference.Absolute) },
			{ new PX409RS485Unit("bar D",   17, Uom.Bar,                        PressureReference.Differential) },
			{ new PX409RS485Unit("bar V",   18, Uom.Bar,                        PressureReference.Vacuum) },
			{ new PX409RS485Unit("mb G",    19, Uom.Millibar,                   PressureReference.Gauge) },
			{ new PX409RS485Unit("mb A",    20, Uom.Millibar,                   PressureReference.Absolute) },
			{ new PX409RS485Unit("mb D",    21, Uom.Millibar,                   PressureReference.Differential) },
			{ new PX409RS485Unit("mb V",    22, Uom.Millibar,                   PressureReference.Vacuum) },
			{ new PX409RS485Unit("in-H2O A",23, Uom.InchesOfWaterAt4C,          PressureReference.Absolute) },
			{ new PX409RS485Unit("in-H2O V",24, Uom.InchesOfWaterAt4C,          PressureReference.Vacuum) },
			{ new PX409RS485Unit("torr G",  25, Uom.Torr,                       PressureReference.Gauge) },
			{ new PX409RS485Unit("torr A",  26, Uom.Torr,                       PressureReference.Absolute) },
			{ new PX409RS485Unit("torr D",  27, Uom.Torr,                       PressureReference.Differential) },
			{ new PX409RS485Unit("torr V",  28, Uom.Torr,                       PressureReference.Vacuum) },
			{ new PX409RS485Unit("ft-H2O G",29, Uom.FeetOfWaterAt4C,            PressureReference.Gauge) },
			{ new PX409RS485Unit("ft-H2O A",30, Uom.FeetOfWaterAt4C,            PressureReference.Absolute) },
			{ new PX409RS485Unit("ft-H2O D",31, Uom.FeetOfWaterAt4C,            PressureReference.Differential) },
			{ new PX409RS485Unit("ft-H2O V",32, Uom.FeetOfWaterAt4C,            PressureReference.Vacuum) },
			{ new PX409RS485Unit("kPa G",   33, Uom.Kilopascal,                 PressureReference.Gauge) },
			{ new PX409RS485Unit("kPa A",   34, Uom.Kilopascal,                 PressureReference.Absolute) },
			{ new PX409RS485Unit("kPa D",   35, Uom.Kilopascal,                 PressureReference.Differential) },
			{ new PX409RS485Unit("kPa V",   36, Uom.Kilopascal,                 PressureReference.Vacuum) },
			{ new PX409RS485Unit("hPa G",   37, Uom.Hectopascal,                PressureReference.Gauge) },
			{ new PX409RS485Unit("hPa D",   38, Uom.Hectopascal,                PressureReference.Differential) },
			{ new PX409RS485Unit("hPa V",   39, Uom.Hectopascal,                PressureReference.Vacuum) },
			{ new PX409RS485Unit("in-Hg G", 40, Uom.InchesOfMercuryAt60F,       PressureReference.Gauge) },
			{ new PX409RS485Unit("in-Hg D", 41, Uom.InchesOfMercuryAt60F,       PressureReference.Differential) },
			{ new PX409RS485Unit("in-Hg V", 42, Uom.InchesOfMercuryAt60F,       PressureReference.Vacuum) },
			{ new PX409RS485Unit("mmHg G",  43, Uom.MillimetersOfMercuryAt60F,  PressureReference.Gauge) },
			{ new PX409RS485Unit("mmHg A",  44, Uom.MillimetersOfMercuryAt60F,  PressureReference.Absolute) },
			{ new PX409RS485Unit("mmHg D",  45, Uom.MillimetersOfMercuryAt60F,  PressureReference.Differential) },
			{ new PX409RS485Unit("mmHg V",  46, Uom.MillimetersOfMercuryAt60F,  PressureReference.Vacuum) }
		}
		.ToDictionary(kv => kv.Abbreviation);

		/// <summary>
		/// Returns the static dictionary itself rather than a copy, so any caller that adds or
		/// removes an entry changes the shared table.
		/// </summary>
		public static IDictionary<string, PX409RS485Unit> StringToUnit
		{ get { return stringToUnit; } }
	}
}
