/*
 * Torque unit named OunceForceInch, with no prefix argument.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure {
    [DataContract]
    public class OunceForceInchUnitOfMeasure : UnitOfMeasureBase {
        public OunceForceInchUnitOfMeasure() : base("Torque", "OunceForceInch") { }

        /// <summary>
        /// Data contract deserialization skips the constructor, so this re-sets the same names;
        /// keep both argument lists identical.
        /// </summary>
        [OnDeserializing]
        void DeserializationInitializer(StreamingContext ctx) {
            this.InitializeResourceNames("Torque", "OunceForceInch");
        }
    }
}
