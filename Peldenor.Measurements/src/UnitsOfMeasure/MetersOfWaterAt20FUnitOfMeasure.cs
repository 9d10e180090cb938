/*
 * Pressure column unit built from "Water", Uom.Meter and a reference Temperature of 20 in
 * Uom.DegreeFahrenheit.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class MetersOfWaterAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase {
        public MetersOfWaterAt20FUnitOfMeasure()
            : base("Water", Uom.Meter, new Temperature(20, Uom.DegreeFahrenheit)) {
        }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this repeats its three
        /// arguments; keep them matching the constructor's exactly.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Water", Uom.Meter, new Temperature(20, Uom.DegreeFahrenheit));
        }
    }
}
