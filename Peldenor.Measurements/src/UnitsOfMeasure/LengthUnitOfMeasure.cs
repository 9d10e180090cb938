using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
    #region Length UnitsOfMeasure

    /// <summary>
    /// Represents the Meter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MeterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeterUnitOfMeasure"/>.
        /// </summary>
        public MeterUnitOfMeasure() : base("Length", "Meter") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter");
    }

    /// <summary>
    /// Represents the Attometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class AttometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttometerUnitOfMeasure"/>.
        /// </summary>
        public AttometerUnitOfMeasure() : base("Length", "Meter", "Atto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Atto");
    }

    /// <summary>
    /// Represents the Centimeter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class CentimeterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CentimeterUnitOfMeasure"/>.
        /// </summary>
        public CentimeterUnitOfMeasure() : base("Length", "Meter", "Centi") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Centi");
    }

    /// <summary>
    /// Represents the Decameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecameterUnitOfMeasure"/>.
        /// </summary>
        public DecameterUnitOfMeasure() : base("Length", "Meter", "Deca") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Deca");
    }

    /// <summary>
    /// Represents the Decimeter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecimeterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecimeterUnitOfMeasure"/>.
        /// </summary>
        public DecimeterUnitOfMeasure() : base("Length", "Meter", "Deci") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Deci");
    }

    /// <summary>
    /// Represents the Exameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ExameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExameterUnitOfMeasure"/>.
        /// </summary>
        public ExameterUnitOfMeasure() : base("Length", "Meter", "Exa") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Exa");
    }

    /// <summary>
    /// Represents the Femtometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class FemtometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FemtometerUnitOfMeasure"/>.
        /// </summary>
        public FemtometerUnitOfMeasure() : base("Length", "Meter", "Femto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Femto");
    }

    /// <summary>
    /// Represents the Gigameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class GigameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GigameterUnitOfMeasure"/>.
        /// </summary>
        public GigameterUnitOfMeasure() : base("Length", "Meter", "Giga") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Giga");
    }

    /// <summary>
    /// Represents the Hectometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class HectometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HectometerUnitOfMeasure"/>.
        /// </summary>
        public HectometerUnitOfMeasure() : base("Length", "Meter", "Hecto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Hecto");
    }

    /// <summary>
    /// Represents the Kilometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class KilometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KilometerUnitOfMeasure"/>.
        /// </summary>
        public KilometerUnitOfMeasure() : base("Length", "Meter", "Kilo") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Kilo");
    }

    /// <summary>
    /// Represents the Megameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MegameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MegameterUnitOfMeasure"/>.
        /// </summary>
        public MegameterUnitOfMeasure() : base("Length", "Meter", "Mega") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Mega");
    }

    /// <summary>
    /// Represents the Micrometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MicrometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicrometerUnitOfMeasure"/>.
        /// </summary>
        public MicrometerUnitOfMeasure() : base("Length", "Meter", "Micro") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Micro");
    }

    /// <summary>
    /// Represents the Millimeter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MillimeterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MillimeterUnitOfMeasure"/>.
        /// </summary>
        public MillimeterUnitOfMeasure() : base("Length", "Meter", "Milli") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Milli");
    }

    /// <summary>
    /// Represents the Nanometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class NanometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NanometerUnitOfMeasure"/>.
        /// </summary>
        public NanometerUnitOfMeasure() : base("Length", "Meter", "Nano") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Nano");
    }

    /// <summary>
    /// Represents the Petameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PetameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PetameterUnitOfMeasure"/>.
        /// </summary>
        public PetameterUnitOfMeasure() : base("Length", "Meter", "Peta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Peta");
    }

    /// <summary>
    /// Represents the Picometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PicometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PicometerUnitOfMeasure"/>.
        /// </summary>
        public PicometerUnitOfMeasure() : base("Length", "Meter", "Pico") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Pico");
    }

    /// <summary>
    /// Represents the Terameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TerameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TerameterUnitOfMeasure"/>.
        /// </summary>
        public TerameterUnitOfMeasure() : base("Length", "Meter", "Tera") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Tera");
    }

    /// <summary>
    /// Represents the Yoctometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YoctometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YoctometerUnitOfMeasure"/>.
        /// </summary>
        public YoctometerUnitOfMeasure() : base("Length", "Meter", "Yocto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Yocto");
    }

    /// <summary>
    /// Represents the Yottameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YottameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YottameterUnitOfMeasure"/>.
        /// </summary>
        public YottameterUnitOfMeasure() : base("Length", "Meter", "Yotta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Yotta");
    }

    /// <summary>
    /// Represents the Zeptometer UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZeptometerUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeptometerUnitOfMeasure"/>.
        /// </summary>
        public ZeptometerUnitOfMeasure() : base("Length", "Meter", "Zepto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Zepto");
    }

    /// <summary>
    /// Represents the Zettameter UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZettameterUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZettameterUnitOfMeasure"/>.
        /// </summary>
        public ZettameterUnitOfMeasure() : base("Length", "Meter", "Zetta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Meter", "Zetta");
    }

    /// <summary>
    /// Represents the Foot UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class FootUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FootUnitOfMeasure"/>.
        /// </summary>
        public FootUnitOfMeasure() : base("Length", "Foot") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Foot");
    }

    /// <summary>
    /// Represents the Inch UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class InchUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InchUnitOfMeasure"/>.
        /// </summary>
        public InchUnitOfMeasure() : base("Length", "Inch") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Length", "Inch");
    }

    #endregion
}
