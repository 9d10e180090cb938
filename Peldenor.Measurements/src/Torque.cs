using System;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Measurements
{
    /// <summary>
    /// Class wrapper for Torque.
    /// </summary>
    [DataContract]
    public class Torque : MeasurementBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Torque"/> class.
        /// </summary>
        /// <param name="magnitude">Magnitude of the torque quantity.</param>
        /// <param name="uom">Unit of measure for the torque quantity.</param>
        public Torque( double magnitude, IUom uom ) : base( magnitude, uom )
        {
            if ( !TorqueUom.ValidUnits.Contains( Uom ) )
                throw new ArgumentException( "Invalid unit for measurement type", "uom" );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Torque"/> class.
        /// </summary>
        /// <param name="measurement">torque value.</param>
        public Torque( IMeasurement measurement ) : base( measurement.Magnitude, measurement.Uom )
        {
            if ( !TorqueUom.ValidUnits.Contains( Uom ) )
                throw new ArgumentException( "Invalid unit for measurement type", "measurement" );
        }

		/// <summary>
        /// Parses a torque string in the current culture.
        /// </summary>
        /// <param name="s">torque string.</param>
        /// <returns>Instance of <see cref="Torque"/>.</returns>
		public static Torque Parse( string s ) 
		{
			return Parse<Torque>( s, null );
		}

		/// <summary>
        /// Parses an torque string in the specified culture-specific format.
        /// </summary>
        /// <param name="s">torque string.</param>
		/// <param name="provider">An object that supplies culture-specific formatting information.</param>
        /// <returns>Instance of <see cref="Torque"/>.</returns>
		public static Torque Parse( string s, IFormatProvider provider ) 
		{
			return Parse<Torque>( s, provider ?? Thread.CurrentThread.CurrentCulture );
		}
    }
}
