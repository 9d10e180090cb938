using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements
{
    /// <summary>
    /// Class wrapper for Temperature.
    /// </summary>
    [DataContract]
    public class Temperature : MeasurementBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Temperature"/> class.
        /// </summary>
        /// <param name="magnitude">Magnitude of the temperature.</param>
        /// <param name="uom">Unit of measure for the temperature.</param>
        public Temperature( double magnitude, IUom uom ) : base( magnitude, uom )
        {
            if ( !TemperatureUom.ValidUnits.Contains( Uom ) )
                throw new ArgumentException( "Invalid unit for measurement type", "uom" );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Temperature"/> class.
        /// </summary>
        /// <param name="measurement">Temperature value.</param>
        public Temperature( IMeasurement measurement ) : base( measurement.Magnitude, measurement.Uom )
        {
            if ( !TemperatureUom.ValidUnits.Contains( Uom ) )
                throw new ArgumentException( "Invalid unit for measurement type", "measurement" );
        }

		/// <summary>
        /// Parses a temperature string in the current culture.
        /// </summary>
        /// <param name="s">Temperature string.</param>
        /// <returns>Instance of <see cref="Temperature"/>.</returns>
		public static Temperature Parse( string s ) 
		{
			return Parse<Temperature>( s, null );
		}

		/// <summary>
        /// Parses an temperature string in the specified culture-specific format.
        /// </summary>
        /// <param name="s">Temperature string.</param>
		/// <param name="provider">An object that supplies culture-specific formatting information.</param>
        /// <returns>Instance of <see cref="Temperature"/>.</returns>
		public static Temperature Parse( string s, IFormatProvider provider ) 
		{
			return Parse<Temperature>( s, provider ?? Thread.CurrentThread.CurrentCulture );
		}
    }
}
