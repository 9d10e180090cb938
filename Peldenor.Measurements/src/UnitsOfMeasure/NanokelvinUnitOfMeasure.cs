/*
 * Temperature unit whose resource names are Kelvin with the Nano prefix.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class NanokelvinUnitOfMeasure : UnitOfMeasureBase {
        public NanokelvinUnitOfMeasure() : base("Temperature", "Kelvin", "Nano") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Temperature", "Kelvin", "Nano");
        }
    }
}
