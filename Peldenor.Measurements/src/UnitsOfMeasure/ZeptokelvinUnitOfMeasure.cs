/*
 * Temperature unit whose resource names are Kelvin with the Zepto prefix.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class ZeptokelvinUnitOfMeasure : UnitOfMeasureBase {
        public ZeptokelvinUnitOfMeasure() : base("Temperature", "Kelvin", "Zepto") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Temperature", "Kelvin", "Zepto");
        }
    }
}
