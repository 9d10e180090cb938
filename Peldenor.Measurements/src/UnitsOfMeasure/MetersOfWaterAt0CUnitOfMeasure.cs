/*
 * Pressure column unit built from "Water", Uom.Meter and a reference Temperature of 0 in
 * Uom.DegreeCelsius.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class MetersOfWaterAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase {
        public MetersOfWaterAt0CUnitOfMeasure()
            : base("Water", Uom.Meter, new Temperature(0, Uom.DegreeCelsius)) {
        }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this repeats its three
        /// arguments; keep them matching the constructor's.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Water", Uom.Meter, new Temperature(0, Uom.DegreeCelsius));
        }
    }
}
