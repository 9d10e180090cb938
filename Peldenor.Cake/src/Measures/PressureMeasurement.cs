/*
 * Extends a measurement with a pressure reference type that is kept through unit conversion and
 * appended to the displayed abbreviation. The Convert override hands off to ConvertPressure.
 * Because the base TryConvert calls the virtual Convert, converting through a Measurement
 * reference still produces a PressureMeasurement, with its reference type and original timestamp.
 * The typed TryConvert asks the default conversion graph for a path between the two units. When no
 * path exists, it returns false and sets the output to null.
 */
using System.Linq;

namespace Peldenor.Cake.Measures {
    
    public class PressureMeasurement : Measurement {
        private readonly PressureReferenceType pressureReferenceType;

        public PressureMeasurement(double value, EngineeringUnit unitOfMeasure, System.DateTime timeTaken, PressureReferenceType pressureReferenceType)
            : base(value, unitOfMeasure, timeTaken) {
            this.pressureReferenceType = pressureReferenceType;
        }

        public PressureMeasurement(double value, EngineeringUnit unitOfMeasure, PressureReferenceType pressureReferenceType) : this(value, unitOfMeasure, System.DateTime.Now, pressureReferenceType) { }

        public PressureReferenceType PressureReferenceType { get { return pressureReferenceType; } }

        public override string UnitAbbreviation {
            get {
                // For example, a Psi reading with a Gauge reference shows the Psi abbreviation, a
                // space, then the Gauge abbreviation. ToString in the base class picks this up
                // because the property is virtual.
                return base.UnitAbbreviation + " " + GetAbbreviation(this.PressureReferenceType);
            }
        }

        /// <summary>
        /// Converts current unit of measure to the conversion unit of measure.
        /// </summary>
        /// <param name="conversion">The UnitConversion object used to convert the measurement.</param>
        /// <returns>A new pressure measurement instance</returns>
        public override Measurement Convert(UnitConversion conversion) {
            return ConvertPressure(conversion);
        }

        /// <summary>
        /// Only the value changes, through the conversion's factor and offset. TimeTaken and the
        /// reference type are copied, so the result keeps the original reading time rather than
        /// DateTime.Now.
        /// </summary>
        public virtual PressureMeasurement ConvertPressure(UnitConversion conversion) {
            return new PressureMeasurement(conversion.Convert(Value), conversion.GoalUnit, TimeTaken, this.PressureReferenceType); 
        }

        /// <summary>
        /// This overloads rather than overrides the base TryConvert, so callers holding a
        /// PressureMeasurement get a typed result; the reference type plays no part in finding the
        /// conversion path.
        /// </summary>
        public bool TryConvert(EngineeringUnit goalUnit, out PressureMeasurement convertedMeasurement) {
            bool returnValue = false;
            convertedMeasurement = null;
            UnitConversion newConversion = null;
            if (UnitConversionGraph.Default.TryFindConversion(UnitOfMeasure, goalUnit, out newConversion)) {
                convertedMeasurement = ConvertPressure(newConversion);
                returnValue = true;
            }
            return returnValue;
        }

        public static string GetAbbreviation(PressureReferenceType referenceType) {
            var returnValue = referenceType.ToString();
            // Falls back to the enum member's name when its field has no
            // LocalizedAbbreviationNameAttribute, the same way Measurement.GetAbbreviation does
            // for units.
            var attr = typeof(PressureReferenceType).GetField(referenceType.ToString()).GetCustomAttributes(typeof(LocalizedAbbreviationNameAttribute), true).Cast<LocalizedAbbreviationNameAttribute>().FirstOrDefault();
            if (attr != null) {
                returnValue = attr.GetLocalizedAbbreviation;
            }
            return returnValue;
        }
    }
}
