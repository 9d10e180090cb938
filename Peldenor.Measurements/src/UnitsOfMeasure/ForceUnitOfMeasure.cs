using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
    #region Force UnitsOfMeasure

    /// <summary>
    /// Represents the Newton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class NewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewtonUnitOfMeasure"/>.
        /// </summary>
        public NewtonUnitOfMeasure() : base("Force", "Newton") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton");
    }

    /// <summary>
    /// Represents the Attonewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class AttonewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttonewtonUnitOfMeasure"/>.
        /// </summary>
        public AttonewtonUnitOfMeasure() : base("Force", "Newton", "Atto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Atto");
    }

    /// <summary>
    /// Represents the Centinewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class CentinewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CentinewtonUnitOfMeasure"/>.
        /// </summary>
        public CentinewtonUnitOfMeasure() : base("Force", "Newton", "Centi") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Centi");
    }

    /// <summary>
    /// Represents the Decanewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecanewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecanewtonUnitOfMeasure"/>.
        /// </summary>
        public DecanewtonUnitOfMeasure() : base("Force", "Newton", "Deca") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Deca");
    }

    /// <summary>
    /// Represents the Decinewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecinewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecinewtonUnitOfMeasure"/>.
        /// </summary>
        public DecinewtonUnitOfMeasure() : base("Force", "Newton", "Deci") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Deci");
    }

    /// <summary>
    /// Represents the Exanewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ExanewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExanewtonUnitOfMeasure"/>.
        /// </summary>
        public ExanewtonUnitOfMeasure() : base("Force", "Newton", "Exa") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Exa");
    }

    /// <summary>
    /// Represents the Femtonewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class FemtonewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FemtonewtonUnitOfMeasure"/>.
        /// </summary>
        public FemtonewtonUnitOfMeasure() : base("Force", "Newton", "Femto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Femto");
    }

    /// <summary>
    /// Represents the Giganewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class GiganewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GiganewtonUnitOfMeasure"/>.
        /// </summary>
        public GiganewtonUnitOfMeasure() : base("Force", "Newton", "Giga") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Giga");
    }

    /// <summary>
    /// Represents the Hectonewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class HectonewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HectonewtonUnitOfMeasure"/>.
        /// </summary>
        public HectonewtonUnitOfMeasure() : base("Force", "Newton", "Hecto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Hecto");
    }

    /// <summary>
    /// Represents the Kilonewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class KilonewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KilonewtonUnitOfMeasure"/>.
        /// </summary>
        public KilonewtonUnitOfMeasure() : base("Force", "Newton", "Kilo") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Kilo");
    }

    /// <summary>
    /// Represents the Meganewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MeganewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeganewtonUnitOfMeasure"/>.
        /// </summary>
        public MeganewtonUnitOfMeasure() : base("Force", "Newton", "Mega") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Mega");
    }

    /// <summary>
    /// Represents the Micronewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MicronewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicronewtonUnitOfMeasure"/>.
        /// </summary>
        public MicronewtonUnitOfMeasure() : base("Force", "Newton", "Micro") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Micro");
    }

    /// <summary>
    /// Represents the Millinewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MillinewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MillinewtonUnitOfMeasure"/>.
        /// </summary>
        public MillinewtonUnitOfMeasure() : base("Force", "Newton", "Milli") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Milli");
    }

    /// <summary>
    /// Represents the Nanonewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class NanonewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NanonewtonUnitOfMeasure"/>.
        /// </summary>
        public NanonewtonUnitOfMeasure() : base("Force", "Newton", "Nano") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Nano");
    }

    /// <summary>
    /// Represents the Petanewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PetanewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PetanewtonUnitOfMeasure"/>.
        /// </summary>
        public PetanewtonUnitOfMeasure() : base("Force", "Newton", "Peta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Peta");
    }

    /// <summary>
    /// Represents the Piconewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PiconewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PiconewtonUnitOfMeasure"/>.
        /// </summary>
        public PiconewtonUnitOfMeasure() : base("Force", "Newton", "Pico") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Pico");
    }

    /// <summary>
    /// Represents the Teranewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TeranewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TeranewtonUnitOfMeasure"/>.
        /// </summary>
        public TeranewtonUnitOfMeasure() : base("Force", "Newton", "Tera") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Tera");
    }

    /// <summary>
    /// Represents the Yoctonewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YoctonewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YoctonewtonUnitOfMeasure"/>.
        /// </summary>
        public YoctonewtonUnitOfMeasure() : base("Force", "Newton", "Yocto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Yocto");
    }

    /// <summary>
    /// Represents the Yottanewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YottanewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YottanewtonUnitOfMeasure"/>.
        /// </summary>
        public YottanewtonUnitOfMeasure() : base("Force", "Newton", "Yotta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Yotta");
    }

    /// <summary>
    /// Represents the Zeptonewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZeptonewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeptonewtonUnitOfMeasure"/>.
        /// </summary>
        public ZeptonewtonUnitOfMeasure() : base("Force", "Newton", "Zepto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Zepto");
    }

    /// <summary>
    /// Represents the Zettanewton UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZettanewtonUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZettanewtonUnitOfMeasure"/>.
        /// </summary>
        public ZettanewtonUnitOfMeasure() : base("Force", "Newton", "Zetta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "Newton", "Zetta");
    }

    /// <summary>
    /// Represents the GramForce UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class GramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GramForceUnitOfMeasure"/>.
        /// </summary>
        public GramForceUnitOfMeasure() : base("Force", "GramForce") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce");
    }

    /// <summary>
    /// Represents the Attogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class AttogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttogramForceUnitOfMeasure"/>.
        /// </summary>
        public AttogramForceUnitOfMeasure() : base("Force", "GramForce", "Atto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Atto");
    }

    /// <summary>
    /// Represents the Centigram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class CentigramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CentigramForceUnitOfMeasure"/>.
        /// </summary>
        public CentigramForceUnitOfMeasure() : base("Force", "GramForce", "Centi") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Centi");
    }

    /// <summary>
    /// Represents the Decagram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecagramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecagramForceUnitOfMeasure"/>.
        /// </summary>
        public DecagramForceUnitOfMeasure() : base("Force", "GramForce", "Deca") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Deca");
    }

    /// <summary>
    /// Represents the Decigram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecigramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecigramForceUnitOfMeasure"/>.
        /// </summary>
        public DecigramForceUnitOfMeasure() : base("Force", "GramForce", "Deci") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Deci");
    }

    /// <summary>
    /// Represents the Exagram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ExagramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExagramForceUnitOfMeasure"/>.
        /// </summary>
        public ExagramForceUnitOfMeasure() : base("Force", "GramForce", "Exa") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Exa");
    }

    /// <summary>
    /// Represents the Femtogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class FemtogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FemtogramForceUnitOfMeasure"/>.
        /// </summary>
        public FemtogramForceUnitOfMeasure() : base("Force", "GramForce", "Femto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Femto");
    }

    /// <summary>
    /// Represents the Gigagram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class GigagramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GigagramForceUnitOfMeasure"/>.
        /// </summary>
        public GigagramForceUnitOfMeasure() : base("Force", "GramForce", "Giga") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Giga");
    }

    /// <summary>
    /// Represents the Hectogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class HectogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HectogramForceUnitOfMeasure"/>.
        /// </summary>
        public HectogramForceUnitOfMeasure() : base("Force", "GramForce", "Hecto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Hecto");
    }

    /// <summary>
    /// Represents the Kilogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class KilogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KilogramForceUnitOfMeasure"/>.
        /// </summary>
        public KilogramForceUnitOfMeasure() : base("Force", "GramForce", "Kilo") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Kilo");
    }

    /// <summary>
    /// Represents the Megagram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MegagramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MegagramForceUnitOfMeasure"/>.
        /// </summary>
        public MegagramForceUnitOfMeasure() : base("Force", "GramForce", "Mega") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Mega");
    }

    /// <summary>
    /// Represents the Microgram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MicrogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicrogramForceUnitOfMeasure"/>.
        /// </summary>
        public MicrogramForceUnitOfMeasure() : base("Force", "GramForce", "Micro") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Micro");
    }

    /// <summary>
    /// Represents the Milligram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MilligramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MilligramForceUnitOfMeasure"/>.
        /// </summary>
        public MilligramForceUnitOfMeasure() : base("Force", "GramForce", "Milli") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Milli");
    }

    /// <summary>
    /// Represents the Nanogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class NanogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NanogramForceUnitOfMeasure"/>.
        /// </summary>
        public NanogramForceUnitOfMeasure() : base("Force", "GramForce", "Nano") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Nano");
    }

    /// <summary>
    /// Represents the Petagram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PetagramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PetagramForceUnitOfMeasure"/>.
        /// </summary>
        public PetagramForceUnitOfMeasure() : base("Force", "GramForce", "Peta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Peta");
    }

    /// <summary>
    /// Represents the Picogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PicogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PicogramForceUnitOfMeasure"/>.
        /// </summary>
        public PicogramForceUnitOfMeasure() : base("Force", "GramForce", "Pico") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Pico");
    }

    /// <summary>
    /// Represents the Teragram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TeragramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TeragramForceUnitOfMeasure"/>.
        /// </summary>
        public TeragramForceUnitOfMeasure() : base("Force", "GramForce", "Tera") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Tera");
    }

    /// <summary>
    /// Represents the Yoctogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YoctogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YoctogramForceUnitOfMeasure"/>.
        /// </summary>
        public YoctogramForceUnitOfMeasure() : base("Force", "GramForce", "Yocto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Yocto");
    }

    /// <summary>
    /// Represents the Yottagram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YottagramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YottagramForceUnitOfMeasure"/>.
        /// </summary>
        public YottagramForceUnitOfMeasure() : base("Force", "GramForce", "Yotta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Yotta");
    }

    /// <summary>
    /// Represents the Zeptogram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZeptogramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeptogramForceUnitOfMeasure"/>.
        /// </summary>
        public ZeptogramForceUnitOfMeasure() : base("Force", "GramForce", "Zepto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Zepto");
    }

    /// <summary>
    /// Represents the Zettagram-Force UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZettagramForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZettagramForceUnitOfMeasure"/>.
        /// </summary>
        public ZettagramForceUnitOfMeasure() : base("Force", "GramForce", "Zetta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "GramForce", "Zetta");
    }

    /// <summary>
    /// Represents the PoundForce UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PoundForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoundForceUnitOfMeasure"/>.
        /// </summary>
        public PoundForceUnitOfMeasure() : base("Force", "PoundForce") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "PoundForce");
    }

    /// <summary>
    /// Represents the OunceForce UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class OunceForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OunceForceUnitOfMeasure"/>.
        /// </summary>
        public OunceForceUnitOfMeasure() : base("Force", "OunceForce") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "OunceForce");
    }

    /// <summary>
    /// Represents the MetricTonForce UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MetricTonForceUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetricTonForceUnitOfMeasure"/>.
        /// </summary>
        public MetricTonForceUnitOfMeasure() : base("Force", "MetricTonForce") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Force", "MetricTonForce");
    }

    #endregion
}
