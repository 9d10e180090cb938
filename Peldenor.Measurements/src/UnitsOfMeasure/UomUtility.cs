/*
 * Resolves a unit string to an IUom by reflecting over a type's public static IUom properties and
 * its first public static ISet<IUom> property, which AllUnits merges. Primary abbreviations are
 * searched before alternate ones, and an exact match wins over a loose one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Peldenor.Measurements.UnitsOfMeasure
{
	internal static class UomUtility
	{
		public static IUom FindUnitWithAbbreviation( string unit, Type type )
		{
			IUom foundLooseUnit = null;

			// first check the abbreviations.
			foreach( var iuom in AllUnits( type ) )
			{
				if( iuom == null
				||  string.IsNullOrEmpty( iuom.Abbreviation ) ) 
					continue;

				// An exact match returns at once; a case-insensitive or space-stripped match (e.g.
				// "K M" for "km") is only remembered, and a later one overwrites it.
				if( iuom.Abbreviation.Equals( unit, StringComparison.CurrentCulture ) )
					return iuom;

				else if( iuom.Abbreviation.Equals( unit, StringComparison.CurrentCultureIgnoreCase )
				  || iuom.Abbreviation.Replace( " ", string.Empty ).Equals( unit.Replace( " ", string.Empty ), StringComparison.CurrentCultureIgnoreCase ) )
					foundLooseUnit = iuom;
			}

			// A loose primary match beats even an exact alternate match.
			if( foundLooseUnit != null )
				return foundLooseUnit;

			// now check alternate abbreviations.
			foreach( var iuom in AllUnits( type ) )
			{
				foreach( var a in iuom.AlternateAbbreviations )
				{
					if( a.Equals( unit, StringComparison.CurrentCulture ) )
						return iuom;

					else if( a.Equals( unit, StringComparison.CurrentCultureIgnoreCase )
						  || a.Replace( " ", string.Empty ).Equals( unit.Replace( " ", string.Empty ), StringComparison.CurrentCultureIgnoreCase ) )
						foundLooseUnit = iuom;
				}
			}

			return foundLooseUnit;
		}

		public static IEnumerable<IUom> AllUnits( Type type )
		{
			// Union drops duplicates and lists static properties first.
			return StaticUnits( type ).Union( ValidUnits( type ) );
		}

		public static IEnumerable<IUom> StaticUnits( Type type )
		{
			var properties = type.GetProperties( BindingFlags.Static | BindingFlags.Public ).Where( p => p.PropertyType == typeof( IUom ) );
			// Getters run lazily on enumeration; null values are skipped.
			var units = properties.Select( p => p.GetValue( null, null ) as IUom ).Where( u => u != null );
			return units;
		}

		public static IEnumerable<IUom> ValidUnits( Type type )
		{
			IEnumerable<IUom> validUnits = null;

			var validUnitsProperty = type.GetProperties( BindingFlags.Static | BindingFlags.Public ).Where( p => p.PropertyType == typeof( System.Collections.Generic.ISet<IUom> ) ).FirstOrDefault();

			if( validUnitsProperty != default( PropertyInfo ) )
				validUnits = validUnitsProperty.GetValue( null, null ) as IEnumerable<IUom>;

			// A missing property or null set gives an empty sequence.
			return validUnits ?? Enumerable.Empty<IUom>();
		}
	}
}
