using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
    #region Pressure UnitsOfMeasure

    /// <summary>
    /// Represents the Atmosphere UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class AtmosphereUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AtmosphereUnitOfMeasure"/>.
        /// </summary>
        public AtmosphereUnitOfMeasure() : base("Pressure", "Atmosphere") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Atmosphere");
    }

    /// <summary>
    /// Represents the Psi UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PsiUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PsiUnitOfMeasure"/>.
        /// </summary>
        public PsiUnitOfMeasure() : base("Pressure", "Psi") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Psi");
    }

    /// <summary>
    /// Represents the Bar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class BarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BarUnitOfMeasure"/>.
        /// </summary>
        public BarUnitOfMeasure() : base("Pressure", "Bar") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar");
    }

    /// <summary>
    /// Represents the Attobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class AttobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttobarUnitOfMeasure"/>.
        /// </summary>
        public AttobarUnitOfMeasure() : base("Pressure", "Bar", "Atto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Atto");
    }

    /// <summary>
    /// Represents the Centibar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class CentibarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CentibarUnitOfMeasure"/>.
        /// </summary>
        public CentibarUnitOfMeasure() : base("Pressure", "Bar", "Centi") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Centi");
    }

    /// <summary>
    /// Represents the Decabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecabarUnitOfMeasure"/>.
        /// </summary>
        public DecabarUnitOfMeasure() : base("Pressure", "Bar", "Deca") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Deca");
    }

    /// <summary>
    /// Represents the Decibar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecibarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecibarUnitOfMeasure"/>.
        /// </summary>
        public DecibarUnitOfMeasure() : base("Pressure", "Bar", "Deci") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Deci");
    }

    /// <summary>
    /// Represents the Exabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ExabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExabarUnitOfMeasure"/>.
        /// </summary>
        public ExabarUnitOfMeasure() : base("Pressure", "Bar", "Exa") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Exa");
    }

    /// <summary>
    /// Represents the Femtobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class FemtobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FemtobarUnitOfMeasure"/>.
        /// </summary>
        public FemtobarUnitOfMeasure() : base("Pressure", "Bar", "Femto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Femto");
    }

    /// <summary>
    /// Represents the Gigabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class GigabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GigabarUnitOfMeasure"/>.
        /// </summary>
        public GigabarUnitOfMeasure() : base("Pressure", "Bar", "Giga") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Giga");
    }

    /// <summary>
    /// Represents the Hectobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class HectobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HectobarUnitOfMeasure"/>.
        /// </summary>
        public HectobarUnitOfMeasure() : base("Pressure", "Bar", "Hecto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Hecto");
    }

    /// <summary>
    /// Represents the Kilobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class KilobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KilobarUnitOfMeasure"/>.
        /// </summary>
        public KilobarUnitOfMeasure() : base("Pressure", "Bar", "Kilo") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Kilo");
    }

    /// <summary>
    /// Represents the Megabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MegabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MegabarUnitOfMeasure"/>.
        /// </summary>
        public MegabarUnitOfMeasure() : base("Pressure", "Bar", "Mega") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Mega");
    }

    /// <summary>
    /// Represents the Microbar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MicrobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicrobarUnitOfMeasure"/>.
        /// </summary>
        public MicrobarUnitOfMeasure() : base("Pressure", "Bar", "Micro") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Micro");
    }

    /// <summary>
    /// Represents the Millibar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MillibarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MillibarUnitOfMeasure"/>.
        /// </summary>
        public MillibarUnitOfMeasure() : base("Pressure", "Bar", "Milli") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Milli");
    }

    /// <summary>
    /// Represents the Nanobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class NanobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NanobarUnitOfMeasure"/>.
        /// </summary>
        public NanobarUnitOfMeasure() : base("Pressure", "Bar", "Nano") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Nano");
    }

    /// <summary>
    /// Represents the Petabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PetabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PetabarUnitOfMeasure"/>.
        /// </summary>
        public PetabarUnitOfMeasure() : base("Pressure", "Bar", "Peta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Peta");
    }

    /// <summary>
    /// Represents the Picobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PicobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PicobarUnitOfMeasure"/>.
        /// </summary>
        public PicobarUnitOfMeasure() : base("Pressure", "Bar", "Pico") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Pico");
    }

    /// <summary>
    /// Represents the Terabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TerabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TerabarUnitOfMeasure"/>.
        /// </summary>
        public TerabarUnitOfMeasure() : base("Pressure", "Bar", "Tera") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Tera");
    }

    /// <summary>
    /// Represents the Yoctobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YoctobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YoctobarUnitOfMeasure"/>.
        /// </summary>
        public YoctobarUnitOfMeasure() : base("Pressure", "Bar", "Yocto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Yocto");
    }

    /// <summary>
    /// Represents the Yottabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YottabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YottabarUnitOfMeasure"/>.
        /// </summary>
        public YottabarUnitOfMeasure() : base("Pressure", "Bar", "Yotta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Yotta");
    }

    /// <summary>
    /// Represents the Zeptobar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZeptobarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeptobarUnitOfMeasure"/>.
        /// </summary>
        public ZeptobarUnitOfMeasure() : base("Pressure", "Bar", "Zepto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Zepto");
    }

    /// <summary>
    /// Represents the Zettabar UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZettabarUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZettabarUnitOfMeasure"/>.
        /// </summary>
        public ZettabarUnitOfMeasure() : base("Pressure", "Bar", "Zetta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Bar", "Zetta");
    }

    /// <summary>
    /// Represents the Pascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PascalUnitOfMeasure"/>.
        /// </summary>
        public PascalUnitOfMeasure() : base("Pressure", "Pascal") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal");
    }

    /// <summary>
    /// Represents the Attopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class AttopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttopascalUnitOfMeasure"/>.
        /// </summary>
        public AttopascalUnitOfMeasure() : base("Pressure", "Pascal", "Atto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Atto");
    }

    /// <summary>
    /// Represents the Centipascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class CentipascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CentipascalUnitOfMeasure"/>.
        /// </summary>
        public CentipascalUnitOfMeasure() : base("Pressure", "Pascal", "Centi") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Centi");
    }

    /// <summary>
    /// Represents the Decapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecapascalUnitOfMeasure"/>.
        /// </summary>
        public DecapascalUnitOfMeasure() : base("Pressure", "Pascal", "Deca") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Deca");
    }

    /// <summary>
    /// Represents the Decipascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecipascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecipascalUnitOfMeasure"/>.
        /// </summary>
        public DecipascalUnitOfMeasure() : base("Pressure", "Pascal", "Deci") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Deci");
    }

    /// <summary>
    /// Represents the Exapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ExapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExapascalUnitOfMeasure"/>.
        /// </summary>
        public ExapascalUnitOfMeasure() : base("Pressure", "Pascal", "Exa") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Exa");
    }

    /// <summary>
    /// Represents the Femtopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class FemtopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FemtopascalUnitOfMeasure"/>.
        /// </summary>
        public FemtopascalUnitOfMeasure() : base("Pressure", "Pascal", "Femto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Femto");
    }

    /// <summary>
    /// Represents the Gigapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class GigapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GigapascalUnitOfMeasure"/>.
        /// </summary>
        public GigapascalUnitOfMeasure() : base("Pressure", "Pascal", "Giga") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Giga");
    }

    /// <summary>
    /// Represents the Hectopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class HectopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HectopascalUnitOfMeasure"/>.
        /// </summary>
        public HectopascalUnitOfMeasure() : base("Pressure", "Pascal", "Hecto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Hecto");
    }

    /// <summary>
    /// Represents the Kilopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class KilopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KilopascalUnitOfMeasure"/>.
        /// </summary>
        public KilopascalUnitOfMeasure() : base("Pressure", "Pascal", "Kilo") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Kilo");
    }

    /// <summary>
    /// Represents the Megapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MegapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MegapascalUnitOfMeasure"/>.
        /// </summary>
        public MegapascalUnitOfMeasure() : base("Pressure", "Pascal", "Mega") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Mega");
    }

    /// <summary>
    /// Represents the Micropascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MicropascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicropascalUnitOfMeasure"/>.
        /// </summary>
        public MicropascalUnitOfMeasure() : base("Pressure", "Pascal", "Micro") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Micro");
    }

    /// <summary>
    /// Represents the Millipascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MillipascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MillipascalUnitOfMeasure"/>.
        /// </summary>
        public MillipascalUnitOfMeasure() : base("Pressure", "Pascal", "Milli") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Milli");
    }

    /// <summary>
    /// Represents the Nanopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class NanopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NanopascalUnitOfMeasure"/>.
        /// </summary>
        public NanopascalUnitOfMeasure() : base("Pressure", "Pascal", "Nano") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Nano");
    }

    /// <summary>
    /// Represents the Petapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PetapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PetapascalUnitOfMeasure"/>.
        /// </summary>
        public PetapascalUnitOfMeasure() : base("Pressure", "Pascal", "Peta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Peta");
    }

    /// <summary>
    /// Represents the Picopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PicopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PicopascalUnitOfMeasure"/>.
        /// </summary>
        public PicopascalUnitOfMeasure() : base("Pressure", "Pascal", "Pico") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Pico");
    }

    /// <summary>
    /// Represents the Terapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TerapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TerapascalUnitOfMeasure"/>.
        /// </summary>
        public TerapascalUnitOfMeasure() : base("Pressure", "Pascal", "Tera") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Tera");
    }

    /// <summary>
    /// Represents the Yoctopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YoctopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YoctopascalUnitOfMeasure"/>.
        /// </summary>
        public YoctopascalUnitOfMeasure() : base("Pressure", "Pascal", "Yocto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Yocto");
    }

    /// <summary>
    /// Represents the Yottapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YottapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YottapascalUnitOfMeasure"/>.
        /// </summary>
        public YottapascalUnitOfMeasure() : base("Pressure", "Pascal", "Yotta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Yotta");
    }

    /// <summary>
    /// Represents the Zeptopascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZeptopascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeptopascalUnitOfMeasure"/>.
        /// </summary>
        public ZeptopascalUnitOfMeasure() : base("Pressure", "Pascal", "Zepto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Zepto");
    }

    /// <summary>
    /// Represents the Zettapascal UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZettapascalUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZettapascalUnitOfMeasure"/>.
        /// </summary>
        public ZettapascalUnitOfMeasure() : base("Pressure", "Pascal", "Zetta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Pascal", "Zetta");
    }

    /// <summary>
    /// Represents the Torr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TorrUnitOfMeasure"/>.
        /// </summary>
        public TorrUnitOfMeasure() : base("Pressure", "Torr") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr");
    }

    /// <summary>
    /// Represents the Attotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class AttotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttotorrUnitOfMeasure"/>.
        /// </summary>
        public AttotorrUnitOfMeasure() : base("Pressure", "Torr", "Atto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Atto");
    }

    /// <summary>
    /// Represents the Centitorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class CentitorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CentitorrUnitOfMeasure"/>.
        /// </summary>
        public CentitorrUnitOfMeasure() : base("Pressure", "Torr", "Centi") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Centi");
    }

    /// <summary>
    /// Represents the Decatorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecatorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecatorrUnitOfMeasure"/>.
        /// </summary>
        public DecatorrUnitOfMeasure() : base("Pressure", "Torr", "Deca") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Deca");
    }

    /// <summary>
    /// Represents the Decitorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class DecitorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DecitorrUnitOfMeasure"/>.
        /// </summary>
        public DecitorrUnitOfMeasure() : base("Pressure", "Torr", "Deci") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Deci");
    }

    /// <summary>
    /// Represents the Exatorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ExatorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExatorrUnitOfMeasure"/>.
        /// </summary>
        public ExatorrUnitOfMeasure() : base("Pressure", "Torr", "Exa") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Exa");
    }

    /// <summary>
    /// Represents the Femtotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class FemtotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FemtotorrUnitOfMeasure"/>.
        /// </summary>
        public FemtotorrUnitOfMeasure() : base("Pressure", "Torr", "Femto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Femto");
    }

    /// <summary>
    /// Represents the Gigatorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class GigatorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GigatorrUnitOfMeasure"/>.
        /// </summary>
        public GigatorrUnitOfMeasure() : base("Pressure", "Torr", "Giga") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Giga");
    }

    /// <summary>
    /// Represents the Hectotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class HectotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HectotorrUnitOfMeasure"/>.
        /// </summary>
        public HectotorrUnitOfMeasure() : base("Pressure", "Torr", "Hecto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Hecto");
    }

    /// <summary>
    /// Represents the Kilotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class KilotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KilotorrUnitOfMeasure"/>.
        /// </summary>
        public KilotorrUnitOfMeasure() : base("Pressure", "Torr", "Kilo") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Kilo");
    }

    /// <summary>
    /// Represents the Megatorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MegatorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MegatorrUnitOfMeasure"/>.
        /// </summary>
        public MegatorrUnitOfMeasure() : base("Pressure", "Torr", "Mega") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Mega");
    }

    /// <summary>
    /// Represents the Microtorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MicrotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicrotorrUnitOfMeasure"/>.
        /// </summary>
        public MicrotorrUnitOfMeasure() : base("Pressure", "Torr", "Micro") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Micro");
    }

    /// <summary>
    /// Represents the Millitorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class MillitorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MillitorrUnitOfMeasure"/>.
        /// </summary>
        public MillitorrUnitOfMeasure() : base("Pressure", "Torr", "Milli") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Milli");
    }

    /// <summary>
    /// Represents the Nanotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class NanotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NanotorrUnitOfMeasure"/>.
        /// </summary>
        public NanotorrUnitOfMeasure() : base("Pressure", "Torr", "Nano") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Nano");
    }

    /// <summary>
    /// Represents the Petatorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PetatorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PetatorrUnitOfMeasure"/>.
        /// </summary>
        public PetatorrUnitOfMeasure() : base("Pressure", "Torr", "Peta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Peta");
    }

    /// <summary>
    /// Represents the Picotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class PicotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PicotorrUnitOfMeasure"/>.
        /// </summary>
        public PicotorrUnitOfMeasure() : base("Pressure", "Torr", "Pico") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Pico");
    }

    /// <summary>
    /// Represents the Teratorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class TeratorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TeratorrUnitOfMeasure"/>.
        /// </summary>
        public TeratorrUnitOfMeasure() : base("Pressure", "Torr", "Tera") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Tera");
    }

    /// <summary>
    /// Represents the Yoctotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YoctotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YoctotorrUnitOfMeasure"/>.
        /// </summary>
        public YoctotorrUnitOfMeasure() : base("Pressure", "Torr", "Yocto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Yocto");
    }

    /// <summary>
    /// Represents the Yottatorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class YottatorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="YottatorrUnitOfMeasure"/>.
        /// </summary>
        public YottatorrUnitOfMeasure() : base("Pressure", "Torr", "Yotta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Yotta");
    }

    /// <summary>
    /// Represents the Zeptotorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZeptotorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZeptotorrUnitOfMeasure"/>.
        /// </summary>
        public ZeptotorrUnitOfMeasure() : base("Pressure", "Torr", "Zepto") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Zepto");
    }

    /// <summary>
    /// Represents the Zettatorr UnitOfMeasure.
    /// </summary>
    [DataContract]
    public class ZettatorrUnitOfMeasure : UnitOfMeasureBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZettatorrUnitOfMeasure"/>.
        /// </summary>
        public ZettatorrUnitOfMeasure() : base("Pressure", "Torr", "Zetta") { }
        
        [OnDeserializing]
        private void DeserializationInitializer(StreamingContext ctx)
            => InitializeResourceNames("Pressure", "Torr", "Zetta");
    }

    #endregion
}
