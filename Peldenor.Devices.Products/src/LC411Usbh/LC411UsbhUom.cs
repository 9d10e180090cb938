/*
 * Maps each unit abbreviation the device prints to an LC411UsbhUnit record that pairs the
 * abbreviation with a numeric code and a standard IUom. The dictionary is built once in the static
 * field initializer, keyed by abbreviation with the default case-sensitive comparer, so "N" and
 * "n" count as different keys. LC411UsbhProtocol.AvailableUnits lists these keys.
 */
namespace Peldenor.Devices.Products.LC411Usbh
{
    using System.Collections.Generic;
    using System.Linq;

    using Peldenor.Measurements;

    public static class LC411UsbhUom
    {
        /// <summary>
        /// Backing field for <code>StringToUnit</code>.
        /// </summary>
        private static Dictionary<string, LC411UsbhUnit> stringToUnit = (from kv in new List<LC411UsbhUnit>
                                                                       {
                                                                           new LC411UsbhUnit("lb", 63, Uom.PoundForce), 
                                                                           new LC411UsbhUnit("oz", 64, Uom.OunceForce), 
                                                                           new LC411UsbhUnit("N", 65, Uom.Newton), 
                                                                           new LC411UsbhUnit("kN", 66, Uom.Kilonewton), 
                                                                           new LC411UsbhUnit("g", 67, Uom.GramForce), 
                                                                           new LC411UsbhUnit("kg", 68, Uom.KilogramForce), 
                                                                           new LC411UsbhUnit("MT", 69, Uom.MetricTonForce), 
                                                                       }
                                                                        select new
                                                                            {
                                                                                // The key is taken from the record itself;
                                                                                // ToDictionary throws ArgumentException on a
                                                                                // duplicate abbreviation, which would make the type
                                                                                // initializer fail.
                                                                                Key = kv.Abbreviation,
                                                                                Value = kv
                                                                            }).ToDictionary(x => x.Key, x => x.Value);

        /// <summary>
        /// Gets a dictionary of abbreviations as they are represented in
        /// the hardware queries to <see cref="LC411UsbhUnit"/> structures.
        /// </summary>
        public static IDictionary<string, LC411UsbhUnit> StringToUnit
        {
            get
            {
                // Returns the backing dictionary itself, so any change made through this
                // IDictionary is seen by every later lookup and by AvailableUnits.
                return stringToUnit;
            }
        }

        /// <summary>
        /// Immutable record: every field is readonly and set only in the constructor, and the
        /// numeric code is stored alongside the abbreviation but plays no part in the dictionary
        /// lookup.
        /// </summary>
        public class LC411UsbhUnit
        {
            private readonly string abbreviation;

            private readonly int code;

            private readonly IUom standardUnit;

            public LC411UsbhUnit(string abbreviation, int code, IUom standardUnit)
            {
                this.abbreviation = abbreviation;
                this.code = code;
                this.standardUnit = standardUnit;
            }

            public string Abbreviation
            {
                get
                {
                    return this.abbreviation;
                }
            }

            public int Code
            {
                get
                {
                    return this.code;
                }
            }

            public IUom StandardUnit
            {
                get
                {
                    return this.standardUnit;
                }
            }
        }
    }
}
