using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Peldenor.Measurements
{
    /// <summary>
    /// Collection of unit conversions that attempts to find multi-step conversion if direct unit conversion cannot be
    /// found.
    /// </summary>
    public class UnitConversionCollection : IEnumerable< UnitConversion >
    {
        private HashSet< UnitConversion > knownConversions = new HashSet< UnitConversion >();
        private static Dictionary< string, double > siPrefixesToFactor =
            new Dictionary<string, double> { { "Yotta", 1e24 },
                                             { "Zetta", 1e21 },
                                             { "Exa",   1e18 },
                                             { "Peta",  1e15 },
                                             { "Tera",  1e12 },
                                             { "Giga",  1e9 },
                                             { "Mega",  1e6 },
                                             { "Kilo",  1e3 },
                                             { "Hecto", 1e2 },
                                             { "Deca",  1e1 },
                                             { "",      1 },
                                             { "Deci",  1e-1 },
                                             { "Centi", 1e-2 },
                                             { "Milli", 1e-3 },
                                             { "Micro", 1e-6 },
                                             { "Nano",  1e-9 },
                                             { "Pico",  1e-12 },
                                             { "Femto", 1e-15 },
                                             { "Atto",  1e-18 },
                                             { "Zepto", 1e-21 },
                                             { "Yocto", 1e-24 } };

        public UnitConversionCollection()
        {
            
        }

        public UnitConversionCollection( UnitConversionCollection conversions )
        {
            foreach ( UnitConversion conversion in conversions.knownConversions )
                knownConversions.Add( conversion );
        }

        /// <summary>
        /// Finds the conversion rule to go from <paramref name="startUnits"/> to <paramref name="goalUnits"/>.
        /// </summary>
        /// <param name="startUnits">Start unit.</param>
        /// <param name="goalUnits">Goal unit.</param>
        /// <returns>Unit conversion from start unit to goal units.</returns>
        /// <exception cref="ArgumentException">An unknown conversion path from <paramref name="startUnits"/> to
        /// <paramref name="goalUnits"/>.</exception>
        public virtual UnitConversion FindConversion( IUom startUnits, IUom goalUnits )
        {
            if ( startUnits.Equals( goalUnits ) )
                return new UnitConversion( startUnits, goalUnits );

            IEnumerable< UnitConversion > fromStartConversions = knownConversions.Where( mc => mc.FromUnit == startUnits );
            UnitConversion result = fromStartConversions.FirstOrDefault( mc => mc.ToUnit == goalUnits );
            if ( result == null )
            {
                IEnumerable< UnitConversion > fromGoalConversions = knownConversions.Where( mc => mc.FromUnit == goalUnits );
                IEnumerable< IUom > commonUnits = fromStartConversions.Select( mc => mc.ToUnit )
                                                                          .Intersect( fromGoalConversions.Select( mc => mc.ToUnit ) );
                IUom commonUnit = commonUnits.FirstOrDefault();
                if ( commonUnit == null )
                {
                    throw new ArgumentException( "Unable to find conversion chain from " + startUnits + " to " + goalUnits, "goalUnits" );
                }
                else
                {
                    result = fromStartConversions.First( mc => mc.ToUnit == commonUnit ).Chain( fromGoalConversions.First( mc => mc.ToUnit == commonUnit ) );
                }
            }

            return result;
        }

        /// <summary>
        /// Attempts to find the conversion rule to go from <paramref name="startUnits"/> to <paramref name="goalUnits"/>.
        /// </summary>
        /// <param name="startUnits">Start unit.</param>
        /// <param name="goalUnits">Goal unit.</param>
        /// <param name="result">Unit conversion from start unit to goal units.</param>
        /// <returns>true if conversion is found; otherwise, false.</returns>
        public virtual bool TryFindConversion( IUom startUnits, IUom goalUnits, out UnitConversion result )
        {
            if ( startUnits.Equals( goalUnits ) )
            {
                result = new UnitConversion( startUnits, goalUnits );
                return true;
            }

            IEnumerable< UnitConversion > fromStartConversions = knownConversions.Where( mc => mc.FromUnit == startUnits );
            result = fromStartConversions.FirstOrDefault( mc => mc.ToUnit == goalUnits );
            if ( result == null )
            {
                IEnumerable< UnitConversion > fromGoalConversions = knownConversions.Where( mc => mc.FromUnit == goalUnits );
                IEnumerable< IUom > commonUnits = fromStartConversions.Select( mc => mc.ToUnit )
                                                                          .Intersect( fromGoalConversions.Select( mc => mc.ToUnit ) );
                IUom commonUnit = commonUnits.FirstOrDefault();
                if ( commonUnit == null )
                {
                    return false;
                }
                else
                {
                    result = fromStartConversions.FirstOrDefault( mc => mc.ToUnit == commonUnit )
                                                 .Chain( fromGoalConversions.First( mc => mc.ToUnit == commonUnit ) );
                    if ( result == null )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns an IQueryable object for this conversion collection.
        /// </summary>
        /// <returns>An IQueryable object for this conversion collection.</returns>
        public virtual IQueryable< UnitConversion > QueryConversions()
        {
            return knownConversions.AsQueryable();
        }

        /// <summary>
        /// Adds a new unit conversion rule to this collection.
        /// </summary>
        /// <param name="conversion">Unit conversion rule.</param>
        public virtual void Add( UnitConversion conversion )
        {
            knownConversions.Add( conversion );
        }

        /// <summary>
        /// Adds a new unit conversion rule to this collection.
        /// </summary>
        /// <param name="conversions">Unit conversion rule to add.</param>
        public virtual void AddRange( IEnumerable< UnitConversion > conversions )
        {
            foreach( UnitConversion uc in conversions )
                knownConversions.Add( uc );
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection of measurement conversion rules.
        /// </summary>
        public IEnumerator< UnitConversion > GetEnumerator()
        {
            return knownConversions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return knownConversions.GetEnumerator();
        }

        /// <summary>
        /// Adds conversions for the SI prefixed variants of a base unit to the conversion collection, each chained
        /// with the given base unit conversion.
        /// </summary>
        /// <param name="baseConversion">Base unit conversion rule for units.</param>
        /// <param name="uomType">Static class that has standard units of measure.</param>
        public void AddWithSIPrefixes( UnitConversion baseConversion, Type uomType )
        {
            PropertyInfo baseUnitProperty = null;
            foreach ( PropertyInfo property in uomType.GetProperties() )
            {
                IUom uomValue = property.GetValue( null, null ) as IUom;
                if ( uomValue != null && uomValue.Equals( baseConversion.FromUnit ) )
                {
                    baseUnitProperty = property;
                    break;
                }
            }

            if ( baseUnitProperty != null )
            {
                foreach ( KeyValuePair< string, double > siPrefixKvp in siPrefixesToFactor )
                {
                    string propName = baseUnitProperty.Name;
                    if ( !string.IsNullOrEmpty( siPrefixKvp.Key ) )
                        propName = siPrefixKvp.Key + Char.ToLowerInvariant( baseUnitProperty.Name[0] ) + baseUnitProperty.Name.Substring(1);
                    
                    PropertyInfo prefixedUnitProperty = uomType.GetProperties().FirstOrDefault( pi => pi.Name == propName );
                    if ( prefixedUnitProperty != null )
                    {
                        IUom prefixedUnit = prefixedUnitProperty.GetValue( null, null ) as IUom;
                        if ( prefixedUnit != null )
                        {
                            UnitConversion prefixedToUnitConversion = new UnitConversion( prefixedUnit, baseConversion.FromUnit, siPrefixKvp.Value );
                            knownConversions.Add( prefixedToUnitConversion.Chain( baseConversion ) );
                        }
                    }
                }
            }
        }

        internal void AddWithSIPrefixes( UnitConversion baseConversion )
        {
            AddWithSIPrefixes( baseConversion, typeof( Uom ) );
        }
    }
}
