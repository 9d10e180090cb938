/*
 * Torque unit named NewtonMeter, with no prefix argument.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class NewtonMeterUnitOfMeasure : UnitOfMeasureBase {
        public NewtonMeterUnitOfMeasure() : base("Torque", "NewtonMeter") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Torque", "NewtonMeter");
        }
    }
}
