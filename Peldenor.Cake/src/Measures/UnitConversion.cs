namespace Peldenor.Cake.Measures {
    public class UnitConversion {
        private readonly EngineeringUnit startUnit;
        private readonly EngineeringUnit goalUnit;
        private readonly double factor;
        private readonly double offset;

        public UnitConversion(EngineeringUnit startUnit, EngineeringUnit goalUnit, double factor, double offset) {
            this.startUnit = startUnit;
            this.goalUnit = goalUnit;
            this.factor = factor;
            this.offset = offset;
        }

        /// <summary>
        /// Creates a Unity conversion (conversion to and from the same unit)
        /// </summary>
        /// <param name="baseUnit">The start and goal unit of the conversion.</param>
        public UnitConversion(EngineeringUnit baseUnit)
            : this(baseUnit, baseUnit, 1.0, 0.0) { }

        /// <summary>
        /// Creates a standard conversion between different units with no offset.
        /// </summary>
        /// <param name="startUnit">The starting unit.</param>
        /// <param name="goalUnit">The end result unit.</param>
        /// <param name="factor">The proper factor to covert startUnit to goalUnit</param>
        public UnitConversion(EngineeringUnit startUnit, EngineeringUnit goalUnit, double factor)
            : this(startUnit, goalUnit, factor, 0.0) { }

        public EngineeringUnit StartUnit { get { return startUnit; } }
        public EngineeringUnit GoalUnit { get { return goalUnit; } }
        public double Factor { get { return factor; } }
        public double Offset { get { return offset; } }

        /// <summary>
        /// Converts the value the goal unit.
        /// </summary>
        /// <param name="value">Value to be converted</param>
        /// <returns>New converted value.</returns>
        public double Convert(double value) {
            return (value * Factor) + Offset;
        }

        /// <summary>
        /// Reverts the value from the goal unit to the start value.
        /// </summary>
        /// <param name="value">Value to be converted</param>
        /// <returns>New converted value.</returns>
        public double Revert(double value) {
            return (value - Offset) / Factor;
        }

        /// <summary>
        /// Converts a conversion object to its reversed conversion object.
        /// </summary>
        public UnitConversion Reverse() {
            //set the start to the current goal, invert the factor and invert the offset being
            //sure to respect the factor
            return new UnitConversion(goalUnit, startUnit, 1 / factor, (-offset / factor));
        }
        
        /// <summary>
        /// Chains current UnitConversion with to or from another UnitConversion to create a new 
        /// UnitConversion
        /// </summary>
        /// <param name="other">A different unit conversion that shares at least one common unit of measure.</param>
        /// <returns>A new unit conversion between the conversions (if any).</returns>
        public UnitConversion Chain(UnitConversion other) {
            double newFactor, newOffset;
            EngineeringUnit newStartUnit, newGoalUnit;
            if (this.GoalUnit == other.startUnit) {
                newFactor =  this.factor * other.factor;
                newOffset =  this.offset * other.factor + other.offset;
                newStartUnit = this.StartUnit;
                newGoalUnit = other.GoalUnit;
            } else if (this.GoalUnit == other.GoalUnit) {
                newFactor = this.factor / other.factor;
                newOffset = (this.offset - other.offset) / other.factor;
                newStartUnit = this.StartUnit;
                newGoalUnit = other.StartUnit;
            } else if (this.StartUnit == other.GoalUnit || this.StartUnit == other.StartUnit) {
                return this.Reverse().Chain(other);
            } else throw new System.ArgumentException("other must share units with the current conversion", "other");
            return new UnitConversion(newStartUnit, newGoalUnit, newFactor, newOffset);
        }
    }
}
