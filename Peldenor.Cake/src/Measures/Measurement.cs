using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Peldenor.Cake.Measures {
    /// <summary>
    /// Contains all the unit convertible measures of engineering unit and pressure for pressure reference types.
    /// </summary>
    public class Measurement {
        private readonly double value;
        private readonly EngineeringUnit unitOfMeasure;
        private readonly System.DateTime timeTaken;

        /// <summary>
        /// Default Constructor for Measurement object.
        /// </summary>
        /// <param name="value">Value taken from PeldenorBoard hardware.</param>
        /// <param name="unitOfMeasure">Unit of Measure</param>
        /// <param name="timeTaken">Time measurement was taken.</param>
        public Measurement(double value, EngineeringUnit unitOfMeasure, System.DateTime timeTaken) {
            this.value = value;
            this.unitOfMeasure = unitOfMeasure;
            this.timeTaken = timeTaken;
        }

        /// <summary>
        /// Default Constructor for Measurement object.
        /// </summary>
        /// <param name="value">Value taken from PeldenorBoard hardware.</param>
        /// <param name="unitOfMeasure">Unit of Measure</param>
        public Measurement(double value, EngineeringUnit unitOfMeasure)
            : this(value, unitOfMeasure, System.DateTime.Now) { }

        /// <summary>
        /// The value of the measurement.
        /// </summary>
        public double Value { get { return value; } }

        /// <summary>
        /// The unit of measure of the measurement.
        /// </summary>
        public EngineeringUnit UnitOfMeasure { get { return unitOfMeasure; } }

        public virtual string UnitAbbreviation { get { return GetAbbreviation(this.UnitOfMeasure); } }

        /// <summary>
        /// Time stamp of when the measurement was taken.
        /// </summary>
        public System.DateTime TimeTaken { get { return timeTaken; } }

        public override string ToString() {
            return string.Format("{0} {1}", Value, UnitAbbreviation);
        }

        /// <summary>
        /// Converts current unit of measure to the conversion unit of measure.
        /// </summary>
        /// <param name="conversion">The UnitConversion object with the appropriate 
        /// calculations to convert the measurement appropriately</param>
        /// <returns>A new measurement instance</returns>
        public virtual Measurement Convert(UnitConversion conversion) {
            return new Measurement(conversion.Convert(value), conversion.GoalUnit, timeTaken); 
        }

        /// <summary>
        /// Converts the current unit of measure to the specified goal unit.
        /// </summary>
        /// <param name="goalUnit">The desired end unit of measurement</param>
        /// <param name="convertedMeasurement">Contains new instance of the converted measurement.</param>
        /// <returns>True of there is a valid conversion available.</returns>
        public bool TryConvert(EngineeringUnit goalUnit, out Measurement convertedMeasurement) {
            bool returnValue = false;
            convertedMeasurement = null;
            UnitConversion newConversion = null;
            if(UnitConversionGraph.Default.TryFindConversion(UnitOfMeasure, goalUnit, out newConversion)) {
                convertedMeasurement = Convert(newConversion);
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns available temperature units.
        /// </summary>
        public static IEnumerable<EngineeringUnit> TemperatureUnits { get { return temperatureUnits; } }

        /// <summary>
        /// Returns the default temperature EngineeringUnit based on RegionInfo.CurrentRegion
        /// </summary>
        public static EngineeringUnit DefaultTemperatureUnit {
            get {
                var returnValue = EngineeringUnit.DegreeFahrenheit;
                if (RegionInfo.CurrentRegion.IsMetric) {
                    returnValue = EngineeringUnit.DegreeCelsius;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Returns a collection of available pressure units.
        /// </summary>
        public static IEnumerable<EngineeringUnit> PressureUnits { get { return pressureUnits; } }
        
        /// <summary>
        /// Default Pressure EngineeringUnit based on RegionInfo.CurrentRegion
        /// </summary>
        public static EngineeringUnit DefaultPressureUnit {
            get {
                var returnValue = EngineeringUnit.Psi;
                if (RegionInfo.CurrentRegion.IsMetric) {
                    returnValue = EngineeringUnit.Bar;
                }
                return returnValue;
            }
        }
        
        /// <summary>
        /// Returns a collection of EngineeringUnit available to load units.
        /// </summary>
        public static IEnumerable<EngineeringUnit> LoadUnits { get { return loadUnits; } }
        
        /// <summary>
        /// The default Load EngineeringUnit based on RegionInfo.CurrentRegion
        /// </summary>
        public static EngineeringUnit DefaultLoadUnit {
            get {
                var returnValue = EngineeringUnit.Pound;
                if (RegionInfo.CurrentRegion.IsMetric) {
                    returnValue = EngineeringUnit.Newton;
                }
                return returnValue;
            }
        }
        
        /// <summary>
        /// Returns a collection of EngineeringUnit available to torque units.
        /// </summary>
        public static IEnumerable<EngineeringUnit> TorqueUnits { get { return torqueUnits; } }
        
        /// <summary>
        /// The default Torque EngineeringUnit based on RegionInfo.CurrentRegion
        /// </summary>
        public static EngineeringUnit DefaultTorqueUnit { 
            get {
                var returnValue = EngineeringUnit.PoundInch;
                if (RegionInfo.CurrentRegion.IsMetric) {
                    returnValue = EngineeringUnit.NewtonMeter;
                }
                return returnValue;
            }
        }

        private static List<EngineeringUnit> temperatureUnits = new List<EngineeringUnit> { 
            EngineeringUnit.DegreeCelsius, 
            EngineeringUnit.DegreeFahrenheit, 
            EngineeringUnit.Kelvin 
        };

        private static List<EngineeringUnit> pressureUnits = new List<EngineeringUnit> { 
            EngineeringUnit.Psi,
            EngineeringUnit.Bar,
            EngineeringUnit.Pascal,
            EngineeringUnit.Hectopascal,
            EngineeringUnit.Kilopascal,
            EngineeringUnit.Millibar,
            EngineeringUnit.InchesOfMercury,
            EngineeringUnit.MilimetersOfMercury,
            EngineeringUnit.Torr,
            EngineeringUnit.InchesOfWaterAt4C,
            EngineeringUnit.FeetOfWaterAt4C
        };

        private static List<EngineeringUnit> loadUnits = new List<EngineeringUnit> { 
            EngineeringUnit.Pound,
            EngineeringUnit.Kilogram,
            EngineeringUnit.Gram,
            EngineeringUnit.Newton,
            EngineeringUnit.Kilonewton,
            EngineeringUnit.Ounce,
            EngineeringUnit.MetricTonne
        };

        private static List<EngineeringUnit> torqueUnits = new List<EngineeringUnit> { 
            EngineeringUnit.PoundInch,
            EngineeringUnit.NewtonMeter,
            EngineeringUnit.OunceInch
        };

        public static string GetAbbreviation(EngineeringUnit unit) {
            var returnValue = unit.ToString();
            var attr = typeof(EngineeringUnit).GetField(unit.ToString()).GetCustomAttributes(typeof(LocalizedAbbreviationNameAttribute), true).Cast<LocalizedAbbreviationNameAttribute>().FirstOrDefault();
            if (attr != null) {
                returnValue = attr.GetLocalizedAbbreviation;
            }
            return returnValue;
        }
    }
}
