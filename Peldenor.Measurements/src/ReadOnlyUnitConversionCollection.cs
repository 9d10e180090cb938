using System;

namespace Peldenor.Measurements
{
    /// <summary>
    /// A conversions collection that does not allow addition of new conversions. Used internally to guarantee read-only protection.
    /// </summary>
    public class ReadOnlyUnitConversionCollection : UnitConversionCollection
    {
        public ReadOnlyUnitConversionCollection( UnitConversionCollection conversions ) : base( conversions )
        {
            
        }

        public override void Add(UnitConversion conversion)
        {
 	         throw new InvalidOperationException( "Collection is read-only" );
        }
    }
}
