using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements
{
    /// <summary>
    /// A collection of defined units for Torque measurements.
    /// </summary>
    static public class TorqueUom
    {
        /// <summary>
        /// A preferred set of units for this class of units of measure.
        /// </summary>
        public static ISet<IUom> ValidUnits
        {
            get
            {
                ISet<IUom> uoms;
                if (!(Uom.ValidUnitsByType.TryGetValue(typeof(TorqueUom), out uoms)) || uoms == null)
                {
                    uoms = new HashSet<IUom>(UomUtility.StaticUnits(typeof(TorqueUom)));
                    Uom.ValidUnitsByType[typeof(TorqueUom)] = uoms;
                }
                return uoms;
            }
            set
            {
                Uom.ValidUnitsByType[typeof(TorqueUom)] = value;
            }
        }

        /// <summary>
        /// Unit for pound-force inch
        /// </summary>
        public static IUom PoundForceInch { get { return Uom.PoundForceInch; } }
        /// <summary>
        /// Unit for ounce-force inch
        /// </summary>
        public static IUom OunceForceInch { get { return Uom.OunceForceInch; } }
        /// <summary>
        /// Unit for newton meter
        /// </summary>
        public static IUom NewtonMeter { get { return Uom.NewtonMeter; } }

        /// <summary>
        /// Returns a unit in the Torque class with the specified string abbreviation
        /// </summary>
        /// <exception cref="Peldenor.Measurements.UnitsOfMeasure.NoSuchUomException">When no match is found.</exception>
        /// <param name="unit">The string abbreviation to locate.</param>
        /// <returns>A unit for the Torque class, with the specified string abbreviation</returns>
        public static IUom FindUnitWithAbbreviation(string unit)
        {
            return Uom.FindUnitWithAbbreviation(unit, typeof(TorqueUom));
        }
    }
}
