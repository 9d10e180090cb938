/*
 * Holds an editable list of unit conversions and answers lookups between two units, either with a
 * stored conversion or with a two-step chain through a unit that both of them convert to. A shared
 * instance is built on first use from a fixed table grouped by base unit, and callers may replace
 * it. FindConversion and TryFindConversion run the same search; the first throws when no route
 * exists and the second returns false. Lookups go one hop, or two hops through one shared goal
 * unit, and never further.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Cake.Measures
{
    /// <summary>
    /// Wraps a List so that every ICollection call goes straight to it; duplicates are accepted and
    /// the order of addition is kept.
    /// </summary>
    public class UnitConversionGraph : ICollection<UnitConversion>
    {
        #region Fields

        /// <summary>
        /// Cached shared graph, null until Default is first read or set.
        /// </summary>
        private static UnitConversionGraph defaultGraph;
        private List<UnitConversion> conversions;

        #endregion //Fields

        #region Constructors

        public UnitConversionGraph()
        {
            conversions = new List<UnitConversion>();
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Built on first read and then reused; assigning null makes the next read build a fresh
        /// default table.
        /// </summary>
        public static UnitConversionGraph Default
        {
            get
            {
                if (defaultGraph == null)
                {
                    defaultGraph = CreateDefaultUnitConversionGraph();
                }
                return defaultGraph;
            }
            set
            {
                defaultGraph = value;
            }
        }

        #endregion //Properties

        #region ICollection<UnitConversion> Members

        public int Count
        {
            get
            {
                return this.conversions.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        #endregion //ICollection<UnitConversion> Members

        #region Methods

        public UnitConversion FindConversion(EngineeringUnit startUnit, EngineeringUnit goalUnit)
        {
			// Deferred query over the current list that is evaluated again each time it is used
			// below; when several entries match, the earliest added one wins.
			IEnumerable<UnitConversion> startConversions = this.conversions.Where(uc => uc.StartUnit == startUnit);
			UnitConversion directConversion = startConversions.FirstOrDefault(uc => uc.GoalUnit == goalUnit);
            if (directConversion != null)
            {
                return directConversion;
            }

			// The goal units of these conversions are the candidates for a shared base. Example:
			// Psi to Bar has no direct entry, but both lists reach Pascal, so Pascal becomes the
			// base.
			IEnumerable<UnitConversion> goalConversions = this.conversions.Where(uc => uc.StartUnit == goalUnit);
			IEnumerable<EngineeringUnit> possibleBaseUnits =
				startConversions.Select(uc => uc.GoalUnit).Intersect(goalConversions.Select(uc => uc.GoalUnit));

            // With several shared units, the first in the start unit's list order is taken; an
            // empty intersection yields the enum default, which the check below treats as no
            // route.
            EngineeringUnit baseUnit = possibleBaseUnits.FirstOrDefault();
            if (baseUnit == EngineeringUnit.None)
            {
                throw new ArgumentException("Unable to find conversion chain from " + startUnit + " to " + goalUnit, 
                    "goalUnits");
            }

            // Joins the start-to-base conversion with the goal-to-base conversion through Chain;
            // in the example above, Psi to Pascal is joined with Bar to Pascal.
            directConversion = startConversions.First(mc => mc.GoalUnit == baseUnit).Chain(goalConversions.First(mc => mc.GoalUnit == baseUnit));
            return directConversion;
        }

        public bool TryFindConversion(EngineeringUnit startUnit, EngineeringUnit goalUnit, out UnitConversion conversion)
        {
			IEnumerable<UnitConversion> startConversions = this.conversions.Where(uc => uc.StartUnit == startUnit);
			// Null here unless a direct entry exists, so a false result always leaves conversion
			// null.
			conversion = startConversions.FirstOrDefault(uc => uc.GoalUnit == goalUnit);
            if (conversion != null)
            {
                return true;
            }

			IEnumerable<UnitConversion> goalConversions = this.conversions.Where(uc => uc.StartUnit == goalUnit);
			IEnumerable<EngineeringUnit> possibleBaseUnits =
				startConversions.Select(uc => uc.GoalUnit).Intersect(goalConversions.Select(uc => uc.GoalUnit));

            EngineeringUnit baseUnit = possibleBaseUnits.FirstOrDefault();
            if (baseUnit == EngineeringUnit.None)
            {
                return false;
            }

            conversion = startConversions.First(mc => mc.GoalUnit == baseUnit).Chain(goalConversions.First(mc => mc.GoalUnit == baseUnit));
            return true;
        }

        #region ICollection<UnitConversion> Members

        /// <summary>
        /// No duplicate check; an added entry only affects lookups if no earlier entry matches the
        /// same units.
        /// </summary>
        public void Add(UnitConversion item)
        {
            this.conversions.Add(item);
        }

        public void Clear()
        {
            this.conversions.Clear();
        }

        public bool Contains(UnitConversion item)
        {
            return this.conversions.Contains(item);
        }

        public void CopyTo(UnitConversion[] array, int arrayIndex)
        {
            this.conversions.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// When duplicates exist, only the first equal entry is removed.
        /// </summary>
        public bool Remove(UnitConversion item)
        {
            return this.conversions.Remove(item);
        }

        #endregion //ICollection<UnitConversion> Members

		#region IEnumerable<UnitConversion> Members

		public IEnumerator<UnitConversion> GetEnumerator()
		{
            return this.conversions.GetEnumerator();
		}

		#endregion //IEnumerable<UnitConversion> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.conversions.GetEnumerator();
        }

        #endregion //IEnumerable Members

        #endregion //Methods

        #region Private Static

        private static UnitConversionGraph CreateDefaultUnitConversionGraph()
        {
            // Each group starts with a single-argument entry for its base unit, followed by units
            // given against that base; Newton and Kilonewton are listed against Kilogram, so force
            // units chain with mass units here.
            return new UnitConversionGraph()
            { 
                new UnitConversion(EngineeringUnit.Kelvin),
                new UnitConversion(EngineeringUnit.DegreeCelsius, EngineeringUnit.Kelvin, 1, 273.15),
                new UnitConversion(EngineeringUnit.DegreeFahrenheit, EngineeringUnit.Kelvin, 5.0 / 9.0, 255.37222222222223),
                new UnitConversion(EngineeringUnit.Pascal),
                new UnitConversion(EngineeringUnit.Hectopascal, EngineeringUnit.Pascal, 100),
                new UnitConversion(EngineeringUnit.Kilopascal, EngineeringUnit.Pascal, 1000),
				new UnitConversion(EngineeringUnit.Millibar, EngineeringUnit.Pascal, 100),
                new UnitConversion(EngineeringUnit.Bar, EngineeringUnit.Pascal, 100000),
                new UnitConversion(EngineeringUnit.Psi, EngineeringUnit.Pascal, 6894.757280343134),
                new UnitConversion(EngineeringUnit.InchesOfWaterAt4C, EngineeringUnit.Pascal, 249.088917),
                new UnitConversion(EngineeringUnit.FeetOfWaterAt4C, EngineeringUnit.Pascal, 2989.067004),
                new UnitConversion(EngineeringUnit.InchesOfMercury, EngineeringUnit.Pascal, 3386.388333333),
                new UnitConversion(EngineeringUnit.MilimetersOfMercury, EngineeringUnit.Pascal, 133.32236836846923),
                new UnitConversion(EngineeringUnit.Torr, EngineeringUnit.Pascal, 133.32236836846923),
                new UnitConversion(EngineeringUnit.Kilogram),
                new UnitConversion(EngineeringUnit.Gram, EngineeringUnit.Kilogram, .001),
                new UnitConversion(EngineeringUnit.MetricTonne, EngineeringUnit.Kilogram, 1000),
                new UnitConversion(EngineeringUnit.Newton, EngineeringUnit.Kilogram, 0.101971620999988050),
                new UnitConversion(EngineeringUnit.Kilonewton, EngineeringUnit.Kilogram, 101.971620999988050),
                new UnitConversion(EngineeringUnit.Pound, EngineeringUnit.Kilogram, .453592),
                new UnitConversion(EngineeringUnit.Ounce, EngineeringUnit.Kilogram, .0283495),
				new UnitConversion(EngineeringUnit.NewtonMeter),
				new UnitConversion(EngineeringUnit.OunceInch, EngineeringUnit.NewtonMeter, 0.00706155183333),
				new UnitConversion(EngineeringUnit.PoundInch, EngineeringUnit.NewtonMeter, 0.112984829333)
                };
        }

        #endregion //Private Static
    }
}
