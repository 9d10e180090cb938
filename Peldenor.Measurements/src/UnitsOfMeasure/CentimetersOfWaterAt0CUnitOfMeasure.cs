/*
 * Pressure column unit built from "Water", Uom.Centimeter and a reference Temperature of 0 in
 * Uom.DegreeCelsius.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class CentimetersOfWaterAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase {
        public CentimetersOfWaterAt0CUnitOfMeasure()
            : base("Water", Uom.Centimeter, new Temperature(0, Uom.DegreeCelsius)) {
        }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this repeats its three
        /// arguments; changing one without the other makes deserialized instances differ.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Water", Uom.Centimeter, new Temperature(0, Uom.DegreeCelsius));
        }
    }
}
