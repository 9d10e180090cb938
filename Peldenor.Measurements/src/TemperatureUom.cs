using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements
{
    /// <summary>
    /// A collection of defined units for Temperature measurements.
    /// </summary>
    static public class TemperatureUom
    {
        /// <summary>
        /// A preferred set of units for this class of units of measure.
        /// </summary>
        public static ISet<IUom> ValidUnits
        {
            get
            {
                ISet<IUom> uoms;
                if (!(Uom.ValidUnitsByType.TryGetValue(typeof(TemperatureUom), out uoms)) || uoms == null)
                {
                    uoms = new HashSet<IUom>(UomUtility.StaticUnits(typeof(TemperatureUom)));
                    Uom.ValidUnitsByType[typeof(TemperatureUom)] = uoms;
                }
                return uoms;
            }
            set
            {
                Uom.ValidUnitsByType[typeof(TemperatureUom)] = value;
            }
        }

        /// <summary>
        /// Unit for °Celsius
        /// </summary>
        public static IUom DegreeCelsius { get { return Uom.DegreeCelsius; } }
        /// <summary>
        /// Unit for °Fahrenheit
        /// </summary>
        public static IUom DegreeFahrenheit { get { return Uom.DegreeFahrenheit; } }
        /// <summary>
        /// Unit for Kelvin
        /// </summary>
        public static IUom Kelvin { get { return Uom.Kelvin; } }
        /// <summary>
        /// Unit for attokelvin
        /// One quintillionth of a Kelvin
        /// </summary>
        public static IUom Attokelvin { get { return Uom.Attokelvin; } }
        /// <summary>
        /// Unit for centikelvin
        /// One hundredths of a Kelvin
        /// </summary>
        public static IUom Centikelvin { get { return Uom.Centikelvin; } }
        /// <summary>
        /// Unit for decakelvin
        /// Ten times a Kelvin
        /// </summary>
        public static IUom Decakelvin { get { return Uom.Decakelvin; } }
        /// <summary>
        /// Unit for decikelvin
        /// One tenth of a Kelvin
        /// </summary>
        public static IUom Decikelvin { get { return Uom.Decikelvin; } }
        /// <summary>
        /// Unit for exakelvin
        /// One quintillion times a Kelvin
        /// </summary>
        public static IUom Exakelvin { get { return Uom.Exakelvin; } }
        /// <summary>
        /// Unit for femtokelvin
        /// One quadrillionths of a Kelvin
        /// </summary>
        public static IUom Femtokelvin { get { return Uom.Femtokelvin; } }
        /// <summary>
        /// Unit for gigakelvin
        /// One billion times a Kelvin
        /// </summary>
        public static IUom Gigakelvin { get { return Uom.Gigakelvin; } }
        /// <summary>
        /// Unit for hectokelvin
        /// A Hundred times a Kelvin
        /// </summary>
        public static IUom Hectokelvin { get { return Uom.Hectokelvin; } }
        /// <summary>
        /// Unit for kilokelvin
        /// A thousand times a Kelvin
        /// </summary>
        public static IUom Kilokelvin { get { return Uom.Kilokelvin; } }
        /// <summary>
        /// Unit for megakelvin
        /// A million times a Kelvin
        /// </summary>
        public static IUom Megakelvin { get { return Uom.Megakelvin; } }
        /// <summary>
        /// Unit for microkelvin
        /// One millionth of a Kelvin
        /// </summary>
        public static IUom Microkelvin { get { return Uom.Microkelvin; } }
        /// <summary>
        /// Unit for millikelvins
        /// One thousandth of a Kelvin
        /// </summary>
        public static IUom Millikelvin { get { return Uom.Millikelvin; } }
        /// <summary>
        /// Unit for nanokelvin
        /// One billionth of a Kelvin
        /// </summary>
        public static IUom Nanokelvin { get { return Uom.Nanokelvin; } }
        /// <summary>
        /// Unit for petakelvin
        /// One quadrillion times a Kelvin
        /// </summary>
        public static IUom Petakelvin { get { return Uom.Petakelvin; } }
        /// <summary>
        /// Unit for picokelvin
        /// One trillionth of a Kelvin
        /// </summary>
        public static IUom Picokelvin { get { return Uom.Picokelvin; } }
        /// <summary>
        /// Unit for terakelvin
        /// One trillion times a Kelvin
        /// </summary>
        public static IUom Terakelvin { get { return Uom.Terakelvin; } }
        /// <summary>
        /// Unit for yoctokelvin
        /// One septillionths of a Kelvin
        /// </summary>
        public static IUom Yoctokelvin { get { return Uom.Yoctokelvin; } }
        /// <summary>
        /// Unit for yottakelvin
        /// One septillion times a Kelvin
        /// </summary>
        public static IUom Yottakelvin { get { return Uom.Yottakelvin; } }
        /// <summary>
        /// Unit for zeptokelvin
        /// One sextillionths of a Kelvin
        /// </summary>
        public static IUom Zeptokelvin { get { return Uom.Zeptokelvin; } }
        /// <summary>
        /// Unit for zettakelvin
        /// One sextillion times a Kelvin
        /// </summary>
        public static IUom Zettakelvin { get { return Uom.Zettakelvin; } }

        /// <summary>
        /// Returns a unit in the Temperature class with the specified string abbreviation
        /// </summary>
        /// <exception cref="Peldenor.Measurements.UnitsOfMeasure.NoSuchUomException">When no match is found.</exception>
        /// <param name="unit">The string abbreviation to locate.</param>
        /// <returns>A unit for the Temperature class, with the specified string abbreviation</returns>
        public static IUom FindUnitWithAbbreviation(string unit)
        {
            return Uom.FindUnitWithAbbreviation(unit, typeof(TemperatureUom));
        }
    }

}
