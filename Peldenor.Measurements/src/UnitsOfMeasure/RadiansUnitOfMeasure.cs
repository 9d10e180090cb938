/*
 * Unit named Radians, grouped under the "None" resource name.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class RadiansUnitOfMeasure : UnitOfMeasureBase {
        public RadiansUnitOfMeasure() : base("None", "Radians") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("None", "Radians");
        }
    }
}
