/*
 * Unit whose group and unit resource names are both RelativeHumidity.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class RelativeHumidityUnitOfMeasure : UnitOfMeasureBase {
        public RelativeHumidityUnitOfMeasure() : base("RelativeHumidity", "RelativeHumidity") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("RelativeHumidity", "RelativeHumidity");
        }
    }
}
