using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements
{
    /// <summary>
    /// A collection of defined units for RelativeHumidity measurements.
    /// </summary>
    static public class RelativeHumidityUom
    {
        /// <summary>
        /// A preferred set of units for this class of units of measure.
        /// </summary>
        public static ISet<IUom> ValidUnits
        {
            get
            {
                ISet<IUom> uoms;
                if (!(Uom.ValidUnitsByType.TryGetValue(typeof(RelativeHumidityUom), out uoms)) || uoms == null)
                {
                    uoms = new HashSet<IUom>(UomUtility.StaticUnits(typeof(RelativeHumidityUom)));
                    Uom.ValidUnitsByType[typeof(RelativeHumidityUom)] = uoms;
                }
                return uoms;
            }
            set
            {
                Uom.ValidUnitsByType[typeof(RelativeHumidityUom)] = value;
            }
        }

        /// <summary>
        /// Unit for %RH
        /// </summary>
        public static IUom RelativeHumidity { get { return Uom.RelativeHumidity; } }

        /// <summary>
        /// Returns a unit in the RelativeHumidity class with the specified string abbreviation
        /// </summary>
        /// <exception cref="Peldenor.Measurements.UnitsOfMeasure.NoSuchUomException">When no match is found.</exception>
        /// <param name="unit">The string abbreviation to locate.</param>
        /// <returns>A unit for the RelativeHumidity class, with the specified string abbreviation</returns>
        public static IUom FindUnitWithAbbreviation(string unit)
        {
            return Uom.FindUnitWithAbbreviation(unit, typeof(RelativeHumidityUom));
        }
    }

}
