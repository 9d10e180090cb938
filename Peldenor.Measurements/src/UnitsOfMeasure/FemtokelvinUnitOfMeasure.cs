/*
 * Temperature unit whose resource names are Kelvin with the Femto prefix.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class FemtokelvinUnitOfMeasure : UnitOfMeasureBase {
        public FemtokelvinUnitOfMeasure() : base("Temperature", "Kelvin", "Femto") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Temperature", "Kelvin", "Femto");
        }
    }
}
