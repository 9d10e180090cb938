/*
 * Temperature unit named DegreeFahrenheit, with no prefix argument.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class DegreeFahrenheitUnitOfMeasure : UnitOfMeasureBase {
        public DegreeFahrenheitUnitOfMeasure() : base("Temperature", "DegreeFahrenheit") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Temperature", "DegreeFahrenheit");
        }
    }
}
