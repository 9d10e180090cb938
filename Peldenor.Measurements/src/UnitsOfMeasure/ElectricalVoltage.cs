using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
// ReSharper disable InconsistentNaming
	/// <summary>
	/// Electrical Voltage using the Base Unit of Volt
	/// </summary>
	[DataContract]
	public class VoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VoltUnitOfMeasure"/> class.
		/// </summary>
		public VoltUnitOfMeasure() : base("ElectricalVoltage", "Volt") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Atto
	/// </summary>
	[DataContract]
	public class AttovoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AttovoltUnitOfMeasure"/> class.
		/// </summary>
		public AttovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Atto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Atto");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Centi
	/// </summary>
	[DataContract]
	public class CentivoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CentivoltUnitOfMeasure"/> class.
		/// </summary>
		public CentivoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Centi") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Centi");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Deca
	/// </summary>
	[DataContract]
	public class DecavoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DecavoltUnitOfMeasure"/> class.
		/// </summary>
		public DecavoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Deca") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Deca");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Deci
	/// </summary>
	[DataContract]
	public class DecivoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DecivoltUnitOfMeasure"/> class.
		/// </summary>
		public DecivoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Deci") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Deci");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Exa
	/// </summary>
	[DataContract]
	public class ExavoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExavoltUnitOfMeasure"/> class.
		/// </summary>
		public ExavoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Exa") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Exa");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Femto
	/// </summary>
	[DataContract]
	public class FemtovoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FemtovoltUnitOfMeasure"/> class.
		/// </summary>
		public FemtovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Femto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Femto");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Giga
	/// </summary>
	[DataContract]
	public class GigavoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GigavoltUnitOfMeasure"/> class.
		/// </summary>
		public GigavoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Giga") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Giga");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Hecto
	/// </summary>
	[DataContract]
	public class HectovoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HectovoltUnitOfMeasure"/> class.
		/// </summary>
		public HectovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Hecto") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Hecto");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Kilo
	/// </summary>
	[DataContract]
	public class KilovoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="KilovoltUnitOfMeasure"/> class.
		/// </summary>
		public KilovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Kilo") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Kilo");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Mega
	/// </summary>
	[DataContract]
	public class MegavoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MegavoltUnitOfMeasure"/> class.
		/// </summary>
		public MegavoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Mega") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Mega");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Micro
	/// </summary>
	[DataContract]
	public class MicrovoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MicrovoltUnitOfMeasure"/> class.
		/// </summary>
		public MicrovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Micro") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Micro");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Milli
	/// </summary>
	[DataContract]
	public class MillivoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MillivoltUnitOfMeasure"/> class.
		/// </summary>
		public MillivoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Milli") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Milli");
		}
	}

	/// <summary>
	/// Electrical Voltage using the Base and SI Prefix of Nano
	/// </summary>
	[DataContract]
	public class NanovoltUnitOfMeasure : UnitOfMeasureBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NanovoltUnitOfMeasure"/> class.
		/// </summary>
		public NanovoltUnitOfMeasure() : base("ElectricalVoltage", "Volt", "Nano") { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			this.InitializeResourceNames("ElectricalVoltage", "Volt", "Nano");
		}
	}
// ReSharper restore InconsistentNaming
}
