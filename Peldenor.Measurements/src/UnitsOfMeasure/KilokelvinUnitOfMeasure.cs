/*
 * Temperature unit whose resource names are Kelvin with the Kilo prefix.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class KilokelvinUnitOfMeasure : UnitOfMeasureBase {
        public KilokelvinUnitOfMeasure() : base("Temperature", "Kelvin", "Kilo") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Temperature", "Kelvin", "Kilo");
        }
    }
}
