using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
    #region ElectricalVoltage UnitsOfMeasure

    /// <summary>
    /// Represents the Petavolt UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PetavoltUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PetavoltUnitOfMeasure"/>.
        /// </summary>
        public PetavoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Peta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("ElectricalVoltage", "Volt", "Peta");
    }

    /// <summary>
    /// Represents the Picovolt UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PicovoltUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PicovoltUnitOfMeasure"/>.
        /// </summary>
        public PicovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Pico") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("ElectricalVoltage", "Volt", "Pico");
    }

    /// <summary>
    /// Represents the Teravolt UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TeravoltUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TeravoltUnitOfMeasure"/>.
        /// </summary>
        public TeravoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Tera") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("ElectricalVoltage", "Volt", "Tera");
    }

    /// <summary>
    /// Represents the Yoctovolt UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YoctovoltUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YoctovoltUnitOfMeasure"/>.
        /// </summary>
        public YoctovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Yocto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("ElectricalVoltage", "Volt", "Yocto");
    }

    /// <summary>
    /// Represents the Yottavolt UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YottavoltUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YottavoltUnitOfMeasure"/>.
        /// </summary>
        public YottavoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Yotta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("ElectricalVoltage", "Volt", "Yotta");
    }

    /// <summary>
    /// Represents the Zeptovolt UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZeptovoltUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeptovoltUnitOfMeasure"/>.
        /// </summary>
        public ZeptovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Zepto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("ElectricalVoltage", "Volt", "Zepto");
    }

    /// <summary>
    /// Represents the Zettavolt UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZettavoltUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZettavoltUnitOfMeasure"/>.
        /// </summary>
        public ZettavoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Zetta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("ElectricalVoltage", "Volt", "Zetta");
    }

    #endregion
}
