using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
// ReSharper disable InconsistentNaming
	/// <summary>
	/// Electrical Current using the Base Unit of Ampere
	/// </summary>
	[DataContract]
	public class AmpereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AmpereUnitOfMeasure"/> class.
		/// </summary>
		public AmpereUnitOfMeasure() : base("ElectricalCurrent", "Ampere") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Atto
	/// </summary>
	[DataContract]
	public class AttoampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AttoampereUnitOfMeasure"/> class.
		/// </summary>
		public AttoampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Atto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Atto");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Centi
	/// </summary>
	[DataContract]
	public class CentiampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CentiampereUnitOfMeasure"/> class.
		/// </summary>
		public CentiampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Centi") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Centi");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Deca
	/// </summary>
	[DataContract]
	public class DecaampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DecaampereUnitOfMeasure"/> class.
		/// </summary>
		public DecaampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Deca") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Deca");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Deci
	/// </summary>
	[DataContract]
	public class DeciampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeciampereUnitOfMeasure"/> class.
		/// </summary>
		public DeciampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Deci") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Deci");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Exa
	/// </summary>
	[DataContract]
	public class ExaampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExaampereUnitOfMeasure"/> class.
		/// </summary>
		public ExaampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Exa") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Exa");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Femto
	/// </summary>
	[DataContract]
	public class FemtoampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FemtoampereUnitOfMeasure"/> class.
		/// </summary>
		public FemtoampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Femto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Femto");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Giga
	/// </summary>
	[DataContract]
	public class GigaampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GigaampereUnitOfMeasure"/> class.
		/// </summary>
		public GigaampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Giga") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Giga");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Hecto
	/// </summary>
	[DataContract]
	public class HectoampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HectoampereUnitOfMeasure"/> class.
		/// </summary>
		public HectoampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Hecto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Hecto");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Kilo
	/// </summary>
	[DataContract]
	public class KiloampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="KiloampereUnitOfMeasure"/> class.
		/// </summary>
		public KiloampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Kilo") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Kilo");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Mega
	/// </summary>
	[DataContract]
	public class MegaampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MegaampereUnitOfMeasure"/> class.
		/// </summary>
		public MegaampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Mega") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Mega");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Micro
	/// </summary>
	[DataContract]
	public class MicroampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MicroampereUnitOfMeasure"/> class.
		/// </summary>
		public MicroampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Micro") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Micro");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Milli
	/// </summary>
	[DataContract]
	public class MilliampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MilliampereUnitOfMeasure"/> class.
		/// </summary>
		public MilliampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Milli") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Milli");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Nano
	/// </summary>
	[DataContract]
	public class NanoampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NanoampereUnitOfMeasure"/> class.
		/// </summary>
		public NanoampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Nano") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Nano");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Peta
	/// </summary>
	[DataContract]
	public class PetaampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PetaampereUnitOfMeasure"/> class.
		/// </summary>
		public PetaampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Peta") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Peta");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Pico
	/// </summary>
	[DataContract]
	public class PicoampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PicoampereUnitOfMeasure"/> class.
		/// </summary>
		public PicoampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Pico") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Pico");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Tera
	/// </summary>
	[DataContract]
	public class TeraampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TeraampereUnitOfMeasure"/> class.
		/// </summary>
		public TeraampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Tera") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Tera");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Yocto
	/// </summary>
	[DataContract]
	public class YoctoampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="YoctoampereUnitOfMeasure"/> class.
		/// </summary>
		public YoctoampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Yocto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Yocto");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Yotta
	/// </summary>
	[DataContract]
	public class YottaampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="YottaampereUnitOfMeasure"/> class.
		/// </summary>
		public YottaampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Yotta") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Yotta");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Zepto
	/// </summary>
	[DataContract]
	public class ZeptoampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ZeptoampereUnitOfMeasure"/> class.
		/// </summary>
		public ZeptoampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Zepto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Zepto");
		}
	}

	/// <summary>
	/// Electrical Current using the Base and SI Prefix of Zetta
	/// </summary>
	[DataContract]
	public class ZettaampereUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ZettaampereUnitOfMeasure"/> class.
		/// </summary>
		public ZettaampereUnitOfMeasure() : base("ElectricalCurrent", "Ampere", "Zetta") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalCurrent", "Ampere", "Zetta");
		}
	}
// ReSharper restore InconsistentNaming
}
