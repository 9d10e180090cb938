using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements
{
    /// <summary>
    /// Class wrapper for Relative Humidity.
    /// </summary>
    [DataContract]
    public class RelativeHumidity : MeasurementBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RelativeHumidity"/> class.
        /// </summary>
        /// <param name="magnitude">Magnitude of the relative humidity.</param>
        /// <param name="uom">Unit of measure for the relative humidity.</param>
        public RelativeHumidity( double magnitude, IUom uom ) : base( magnitude, uom )
        {
            if ( !RelativeHumidityUom.ValidUnits.Contains( Uom ) )
                throw new ArgumentException( "Invalid unit for measurement type", "uom" );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RelativeHumidity"/> class.
        /// </summary>
        /// <param name="measurement">Relative Humidity value.</param>
        public RelativeHumidity( IMeasurement measurement ) : base( measurement.Magnitude, measurement.Uom )
        {
            if ( !RelativeHumidityUom.ValidUnits.Contains( Uom ) )
                throw new ArgumentException( "Invalid unit for measurement type", "measurement" );
        }

		/// <summary>
        /// Parses a relative humidity string in the current culture.
        /// </summary>
        /// <param name="s">Relative Humidity string.</param>
        /// <returns>Instance of <see cref="RelativeHumidity"/>.</returns>
        public static RelativeHumidity Parse( string s ) 
		{
            return Parse<RelativeHumidity>( s, null );
		}

		/// <summary>
        /// Parses an relative humidity string in the specified culture-specific format.
        /// </summary>
        /// <param name="s">Relative humidity string.</param>
		/// <param name="provider">An object that supplies culture-specific formatting information.</param>
        /// <returns>Instance of <see cref="RelativeHumidity"/>.</returns>
		public static RelativeHumidity Parse( string s, IFormatProvider provider ) 
		{
			return Parse<RelativeHumidity>( s, provider ?? Thread.CurrentThread.CurrentCulture );
		}
    }
}
