using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
// ReSharper disable InconsistentNaming
	/// <summary>
	/// Electrical Resistance using the Base Unit of Ohm
	/// </summary>
	[DataContract]
	public class OhmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OhmUnitOfMeasure"/> class.
		/// </summary>
		public OhmUnitOfMeasure() : base("ElectricalResistance", "Ohm") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Atto
	/// </summary>
	[DataContract]
	public class AttoohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AttoohmUnitOfMeasure"/> class.
		/// </summary>
		public AttoohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Atto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Atto");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Centi
	/// </summary>
	[DataContract]
	public class CentiohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CentiohmUnitOfMeasure"/> class.
		/// </summary>
		public CentiohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Centi") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Centi");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Deca
	/// </summary>
	[DataContract]
	public class DecaohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DecaohmUnitOfMeasure"/> class.
		/// </summary>
		public DecaohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Deca") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Deca");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Deci
	/// </summary>
	[DataContract]
	public class DeciohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeciohmUnitOfMeasure"/> class.
		/// </summary>
		public DeciohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Deci") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Deci");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Exa
	/// </summary>
	[DataContract]
	public class ExaohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExaohmUnitOfMeasure"/> class.
		/// </summary>
		public ExaohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Exa") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Exa");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Femto
	/// </summary>
	[DataContract]
	public class FemtoohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FemtoohmUnitOfMeasure"/> class.
		/// </summary>
		public FemtoohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Femto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Femto");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Giga
	/// </summary>
	[DataContract]
	public class GigaohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GigaohmUnitOfMeasure"/> class.
		/// </summary>
		public GigaohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Giga") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Giga");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Hecto
	/// </summary>
	[DataContract]
	public class HectoohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HectoohmUnitOfMeasure"/> class.
		/// </summary>
		public HectoohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Hecto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Hecto");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Kilo
	/// </summary>
	[DataContract]
	public class KiloohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="KiloohmUnitOfMeasure"/> class.
		/// </summary>
		public KiloohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Kilo") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Kilo");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Mega
	/// </summary>
	[DataContract]
	public class MegaohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MegaohmUnitOfMeasure"/> class.
		/// </summary>
		public MegaohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Mega") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Mega");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Micro
	/// </summary>
	[DataContract]
	public class MicroohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MicroohmUnitOfMeasure"/> class.
		/// </summary>
		public MicroohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Micro") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Micro");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Milli
	/// </summary>
	[DataContract]
	public class MilliohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MilliohmUnitOfMeasure"/> class.
		/// </summary>
		public MilliohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Milli") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Milli");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Nano
	/// </summary>
	[DataContract]
	public class NanoohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NanoohmUnitOfMeasure"/> class.
		/// </summary>
		public NanoohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Nano") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Nano");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Peta
	/// </summary>
	[DataContract]
	public class PetaohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PetaohmUnitOfMeasure"/> class.
		/// </summary>
		public PetaohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Peta") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Peta");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Pico
	/// </summary>
	[DataContract]
	public class PicoohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PicoohmUnitOfMeasure"/> class.
		/// </summary>
		public PicoohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Pico") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Pico");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Tera
	/// </summary>
	[DataContract]
	public class TeraohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TeraohmUnitOfMeasure"/> class.
		/// </summary>
		public TeraohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Tera") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Tera");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Yocto
	/// </summary>
	[DataContract]
	public class YoctoohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="YoctoohmUnitOfMeasure"/> class.
		/// </summary>
		public YoctoohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Yocto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Yocto");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Yotta
	/// </summary>
	[DataContract]
	public class YottaohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="YottaohmUnitOfMeasure"/> class.
		/// </summary>
		public YottaohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Yotta") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Yotta");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Zepto
	/// </summary>
	[DataContract]
	public class ZeptoohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ZeptoohmUnitOfMeasure"/> class.
		/// </summary>
		public ZeptoohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Zepto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Zepto");
		}
	}

	/// <summary>
	/// Electrical Resistance using the Base and SI Prefix of Zetta
	/// </summary>
	[DataContract]
	public class ZettaohmUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ZettaohmUnitOfMeasure"/> class.
		/// </summary>
		public ZettaohmUnitOfMeasure() : base("ElectricalResistance", "Ohm", "Zetta") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalResistance", "Ohm", "Zetta");
		}
	}
// ReSharper restore InconsistentNaming
}
