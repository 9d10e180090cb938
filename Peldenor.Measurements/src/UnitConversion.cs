using System;
using System.Linq;

namespace Peldenor.Measurements
{
    /// <summary>
    /// Unit conversion between two units.
    /// </summary>
    /// <remarks>
    /// The standard conversion is of the form:
    /// y = Mx + B
    /// where M is the gain and B is the bias.
    /// </remarks>
    public class UnitConversion
    {
        private readonly IUom fromUnit;
        private readonly IUom toUnit;
        private readonly double scale;
        private readonly double offset;
        private bool isUnitConversion;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConversion"/> class.
        /// </summary>
        /// <param name="fromUnit">Unit conversion is from.</param>
        /// <param name="toUnit">Unit conversion is to.</param>
        public UnitConversion( IUom fromUnit, IUom toUnit )
        {
            this.fromUnit = fromUnit;
            this.toUnit = toUnit;
            scale = 1;
            offset = 0;
            isUnitConversion = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConversion"/> class.
        /// </summary>
        /// <param name="fromUnit">Unit conversion is from.</param>
        public UnitConversion( IUom fromUnit ) : this( fromUnit, fromUnit )
        {       
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConversion"/> class.
        /// </summary>
        /// <param name="fromUnit">Unit conversion is from.</param>
        /// <param name="toUnit">Unit conversion is to.</param>
        /// <param name="scale">The gain on the value when converted from unit A to unit B.</param>
        public UnitConversion( IUom fromUnit, IUom toUnit, double scale ) : this( fromUnit, toUnit, scale, 0 )
        {
            this.fromUnit = fromUnit;
            this.toUnit = toUnit;
            this.scale = scale;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConversion"/> class.
        /// </summary>
        /// <param name="fromUnit">Unit conversion is from.</param>
        /// <param name="toUnit">Unit conversion is to.</param>
        /// <param name="scale">The gain on the value when converted from unit A to unit B.</param>
        /// <param name="offset">The bias on the value when converted from unit A to unit B.</param>
        public UnitConversion( IUom fromUnit, IUom toUnit, double scale, double offset )
        {
            this.fromUnit = fromUnit;
            this.toUnit = toUnit;
            this.scale = scale;
            this.offset = offset;
        }

        /// <summary>
        /// Unit conversion is from.
        /// </summary>
        public IUom FromUnit { get { return fromUnit; } }

        /// <summary>
        /// Unit conversion is to.
        /// </summary>
        public IUom ToUnit { get { return toUnit; } }

        /// <summary>
        /// The gain on the value when converted from unit A to unit B.
        /// </summary>
        public double Scale { get { return scale; } }

        /// <summary>
        /// The offset on the value when converted from unit A to unit B.
        /// </summary>
        public double Offset { get { return offset; } }

        /// <summary>
        /// Converts a measurement from the units of <see cref="FromUnit"/> to the units of <see cref="ToUnit"/>.
        /// </summary>
        /// <param name="value">Value to convert from the units of <see cref="FromUnit"/>.</param>
        /// <returns>Value converted to the units of <see cref="ToUnit"/>.</returns>
        public double Convert(double value)
        {
            if (isUnitConversion)
                return value;

            return value * scale + offset;
        }

        /// <summary>
        /// Converts a measurement from the ' ToUnit to the ' FromUnit this conversion values.
        /// </summary>
        /// <param name="value">Value to convert from the units of <see cref="ToUnit"/>.</param>
        /// <returns>Value converted to the units of <see cref="FromUnit"/>.</returns>
        public double Revert(double value)
        {
            if (isUnitConversion)
                return value;

            return (value - offset) / scale;
        }

        /// <summary>
        /// Creates an instance of <see cref="UnitConversion"/> that is opposite of this conversion.
        /// </summary>
        /// <returns>An instance of <see cref="UnitConversion"/> that is opposite of this conversion.</returns>
        public UnitConversion Reverse()
        {
            return new UnitConversion( toUnit, fromUnit, 1.0 / scale, -( offset / scale ) );
        }

        /// <summary>
        /// Concatenates two conversions together to create a new conversion.
        /// </summary>
        /// <param name="mc">The conversion.</param>
        /// <returns>A new conversion concatenated from two conversions.</returns>
        public UnitConversion Chain( UnitConversion mc )
        {
            if ( this.ToUnit == mc.ToUnit )
            {
                return new UnitConversion( this.FromUnit, mc.FromUnit, scale / mc.scale,
                                           ( offset - mc.offset ) / mc.scale );
            }

            return new UnitConversion( this.FromUnit, mc.ToUnit, scale * mc.scale, offset * mc.scale + mc.offset ); 

        }
    }
}
