/*
 * Defines a fixed family of pressure units, one class for each combination of liquid, column
 * length unit and reference temperature, each a thin subclass of PressureColumnUnitOfMeasureBase.
 * Every class passes the same three values twice: once from its public parameterless constructor
 * to the base constructor, and once from a private OnDeserializing callback to
 * InitializeResourceNames. The second path is needed because DataContractSerializer creates
 * instances without running any constructor, so the callback is the only code of these classes
 * that runs for a deserialized object. None of the classes declares a data member or keeps state
 * of its own.
 */
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
	#region Mercury at various temperatures

	/// <summary>
	/// Mercury column in inches at 60 °F, which is about 15.6 °C, so it matches none of the Celsius
	/// variants below. Because no class here has a [DataMember], only members defined in the base
	/// class can reach the serialized form.
	/// </summary>
	[DataContract]
	public class InchesOfMercuryAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		/// <summary>
		/// The liquid is given only as the string literal "Mercury", so the OnDeserializing call
		/// must spell it exactly the same way, including case.
		/// </summary>
		public InchesOfMercuryAt60FUnitOfMeasure() : base("Mercury", Uom.Inch, new Temperature(60, Uom.DegreeFahrenheit)) { }

		/// <summary>
		/// DataContractSerializer skips constructors, so without this callback a deserialized
		/// instance would never be given its liquid, length unit and temperature. OnDeserializing
		/// runs before data members are read, so if the initializer also sets a serialized member,
		/// the stored value is assigned afterwards and replaces it.
		/// </summary>
		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			// These arguments must stay identical to the constructor's. If the two lists differ, a
			// deserialized instance would be set up differently from a newly constructed one.
			InitializeResourceNames("Mercury", Uom.Inch, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °F converts to about −6.7 °C, so this unit is far from the 20 °C class further down, even
	/// though the two class names differ only in the final scale letter.
	/// </summary>
	[DataContract]
	public class InchesOfMercuryAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		/// <summary>
		/// A new Temperature is built in each call, so the constructor and the callback each pass
		/// the base their own instance.
		/// </summary>
		public InchesOfMercuryAt20FUnitOfMeasure() : base("Mercury", Uom.Inch, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Inch, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F is about −17.8 °C, the coldest reference temperature used in this file.
	/// </summary>
	[DataContract]
	public class InchesOfMercuryAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfMercuryAt0FUnitOfMeasure() : base("Mercury", Uom.Inch, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Inch, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// This class has the same liquid and length unit as the three before it. From here the inch
	/// group switches the Temperature scale to Celsius.
	/// </summary>
	[DataContract]
	public class InchesOfMercuryAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfMercuryAt20CUnitOfMeasure() : base("Mercury", Uom.Inch, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Inch, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// Every length unit in the mercury region uses the same six references in this order: 60, 20
	/// and 0 °F, then 20, 4 and 0 °C.
	/// </summary>
	[DataContract]
	public class InchesOfMercuryAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfMercuryAt4CUnitOfMeasure() : base("Mercury", Uom.Inch, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Inch, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 0 °C equals 32 °F, so this unit's reference is 32 Fahrenheit degrees (about 17.8 kelvin)
	/// warmer than the 0 °F class.
	/// </summary>
	[DataContract]
	public class InchesOfMercuryAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfMercuryAt0CUnitOfMeasure() : base("Mercury", Uom.Inch, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Inch, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// The foot group matches the inch group, except that Uom.Foot is passed as the column length
	/// unit in both calls. One foot equals 12 inches.
	/// </summary>
	[DataContract]
	public class FeetOfMercuryAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfMercuryAt60FUnitOfMeasure() : base("Mercury", Uom.Foot, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			// As in the other callbacks, only the unit argument distinguishes this call from the
			// inch class at 60 °F.
			InitializeResourceNames("Mercury", Uom.Foot, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// The temperature value and scale come only from the Temperature argument, not from the class
	/// name. Renaming a class therefore does not change its reference.
	/// </summary>
	[DataContract]
	public class FeetOfMercuryAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfMercuryAt20FUnitOfMeasure() : base("Mercury", Uom.Foot, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Foot, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// The 0 must go with Uom.DegreeFahrenheit, because Temperature(0, Uom.DegreeCelsius) belongs
	/// to a separate class two entries below.
	/// </summary>
	[DataContract]
	public class FeetOfMercuryAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfMercuryAt0FUnitOfMeasure() : base("Mercury", Uom.Foot, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Foot, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °C is 68 °F, which lies between the 60 °F and 20 °F references of the Fahrenheit classes
	/// in this group.
	/// </summary>
	[DataContract]
	public class FeetOfMercuryAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfMercuryAt20CUnitOfMeasure() : base("Mercury", Uom.Foot, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Foot, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 4 °C equals 39.2 °F.
	/// </summary>
	[DataContract]
	public class FeetOfMercuryAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfMercuryAt4CUnitOfMeasure() : base("Mercury", Uom.Foot, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Foot, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// Last class of the foot group. The mercury region then continues with millimetres in the same
	/// six-temperature order.
	/// </summary>
	[DataContract]
	public class FeetOfMercuryAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfMercuryAt0CUnitOfMeasure() : base("Mercury", Uom.Foot, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Foot, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// One metre column has the same height as a 1000 mm column, so for the same liquid and
	/// temperature a height in this unit is 1000 times the height in the matching metre class.
	/// </summary>
	[DataContract]
	public class MillimetersOfMercuryAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		/// <summary>
		/// The argument order is liquid, length unit, temperature, the same order the callback
		/// passes to InitializeResourceNames.
		/// </summary>
		public MillimetersOfMercuryAt60FUnitOfMeasure() : base("Mercury", Uom.Millimeter, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Millimeter, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// Each temperature is written as a literal in both places. The callback rebuilds it from that
	/// literal instead of reading it from a stored member.
	/// </summary>
	[DataContract]
	public class MillimetersOfMercuryAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfMercuryAt20FUnitOfMeasure() : base("Mercury", Uom.Millimeter, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Millimeter, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F millimetre mercury column. Its callback below must also use Uom.Millimeter, not
	/// Uom.Meter, or the restored unit would be a thousand times larger.
	/// </summary>
	[DataContract]
	public class MillimetersOfMercuryAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfMercuryAt0FUnitOfMeasure() : base("Mercury", Uom.Millimeter, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Millimeter, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °C (68 °F) millimetre mercury column. Its only difference from the 20 °F class is the
	/// scale passed to Temperature.
	/// </summary>
	[DataContract]
	public class MillimetersOfMercuryAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfMercuryAt20CUnitOfMeasure() : base("Mercury", Uom.Millimeter, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Millimeter, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 4 °C millimetre mercury column, built in the same way as its neighbours.
	/// </summary>
	[DataContract]
	public class MillimetersOfMercuryAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfMercuryAt4CUnitOfMeasure() : base("Mercury", Uom.Millimeter, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Millimeter, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 0 °C millimetre mercury column. It completes the millimetre set of six references.
	/// </summary>
	[DataContract]
	public class MillimetersOfMercuryAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfMercuryAt0CUnitOfMeasure() : base("Mercury", Uom.Millimeter, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Millimeter, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 1 cm equals 10 mm, so for the same liquid and temperature a height in centimetres is one
	/// tenth of the height in millimetres.
	/// </summary>
	[DataContract]
	public class CentimetersOfMercuryAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfMercuryAt60FUnitOfMeasure() : base("Mercury", Uom.Centimeter, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			// Uom.Centimeter appears both here and in the constructor. Changing it in one place
			// only would give constructed and deserialized instances different length units.
			InitializeResourceNames("Mercury", Uom.Centimeter, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °F centimetre mercury column.
	/// </summary>
	[DataContract]
	public class CentimetersOfMercuryAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfMercuryAt20FUnitOfMeasure() : base("Mercury", Uom.Centimeter, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Centimeter, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F centimetre mercury column.
	/// </summary>
	[DataContract]
	public class CentimetersOfMercuryAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfMercuryAt0FUnitOfMeasure() : base("Mercury", Uom.Centimeter, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Centimeter, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °C centimetre mercury column.
	/// </summary>
	[DataContract]
	public class CentimetersOfMercuryAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfMercuryAt20CUnitOfMeasure() : base("Mercury", Uom.Centimeter, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Centimeter, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 4 °C centimetre mercury column.
	/// </summary>
	[DataContract]
	public class CentimetersOfMercuryAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfMercuryAt4CUnitOfMeasure() : base("Mercury", Uom.Centimeter, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Centimeter, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 0 °C centimetre mercury column. It is the last centimetre entry in the mercury region.
	/// </summary>
	[DataContract]
	public class CentimetersOfMercuryAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfMercuryAt0CUnitOfMeasure() : base("Mercury", Uom.Centimeter, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Centimeter, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// The metre is the largest length unit in this file. 1 m equals 100 cm, or about 3.281 ft.
	/// </summary>
	[DataContract]
	public class MetersOfMercuryAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MetersOfMercuryAt60FUnitOfMeasure() : base("Mercury", Uom.Meter, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Meter, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °F metre mercury column.
	/// </summary>
	[DataContract]
	public class MetersOfMercuryAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MetersOfMercuryAt20FUnitOfMeasure() : base("Mercury", Uom.Meter, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Meter, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F metre mercury column.
	/// </summary>
	[DataContract]
	public class MetersOfMercuryAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MetersOfMercuryAt0FUnitOfMeasure() : base("Mercury", Uom.Meter, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Meter, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °C metre mercury column.
	/// </summary>
	[DataContract]
	public class MetersOfMercuryAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MetersOfMercuryAt20CUnitOfMeasure() : base("Mercury", Uom.Meter, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Meter, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 4 °C metre mercury column.
	/// </summary>
	[DataContract]
	public class MetersOfMercuryAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MetersOfMercuryAt4CUnitOfMeasure() : base("Mercury", Uom.Meter, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Meter, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 0 °C metre mercury column, the last class of the mercury region. In total the region covers
	/// five length units times six references, which is thirty classes.
	/// </summary>
	[DataContract]
	public class MetersOfMercuryAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MetersOfMercuryAt0CUnitOfMeasure() : base("Mercury", Uom.Meter, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Mercury", Uom.Meter, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	#endregion

	#region Water at various temperatures

	/// <summary>
	/// The water region uses the same construction with the literal "Water" as the liquid in both
	/// calls. Changing only one of the two literals would leave constructed and deserialized
	/// instances naming different liquids.
	/// </summary>
	[DataContract]
	public class InchesOfWaterAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfWaterAt60FUnitOfMeasure() : base("Water", Uom.Inch, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			// The callback keeps the 60 °F reference in step with the constructor above.
			InitializeResourceNames("Water", Uom.Inch, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °F inch water column, about −6.7 °C.
	/// </summary>
	[DataContract]
	public class InchesOfWaterAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfWaterAt20FUnitOfMeasure() : base("Water", Uom.Inch, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Inch, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F (about −17.8 °C) is below the freezing point of water. These classes do not check the
	/// reference temperature and pass it on as given.
	/// </summary>
	[DataContract]
	public class InchesOfWaterAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfWaterAt0FUnitOfMeasure() : base("Water", Uom.Inch, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Inch, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °C inch water column.
	/// </summary>
	[DataContract]
	public class InchesOfWaterAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfWaterAt20CUnitOfMeasure() : base("Water", Uom.Inch, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Inch, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// Water is densest near 4 °C. This class passes that reference through unchanged, like all the
	/// others.
	/// </summary>
	[DataContract]
	public class InchesOfWaterAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfWaterAt4CUnitOfMeasure() : base("Water", Uom.Inch, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Inch, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 0 °C inch water column, the freezing point of water at standard pressure. It closes the inch
	/// group of the water region.
	/// </summary>
	[DataContract]
	public class InchesOfWaterAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public InchesOfWaterAt0CUnitOfMeasure() : base("Water", Uom.Inch, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Inch, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// Foot water column at 60 °F. It mirrors the foot group of the mercury region with only the
	/// liquid literal changed.
	/// </summary>
	[DataContract]
	public class FeetOfWaterAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfWaterAt60FUnitOfMeasure() : base("Water", Uom.Foot, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Foot, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °F foot water column.
	/// </summary>
	[DataContract]
	public class FeetOfWaterAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfWaterAt20FUnitOfMeasure() : base("Water", Uom.Foot, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Foot, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F foot water column.
	/// </summary>
	[DataContract]
	public class FeetOfWaterAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfWaterAt0FUnitOfMeasure() : base("Water", Uom.Foot, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Foot, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °C foot water column.
	/// </summary>
	[DataContract]
	public class FeetOfWaterAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfWaterAt20CUnitOfMeasure() : base("Water", Uom.Foot, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Foot, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 4 °C foot water column.
	/// </summary>
	[DataContract]
	public class FeetOfWaterAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfWaterAt4CUnitOfMeasure() : base("Water", Uom.Foot, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Foot, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 0 °C foot water column.
	/// </summary>
	[DataContract]
	public class FeetOfWaterAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public FeetOfWaterAt0CUnitOfMeasure() : base("Water", Uom.Foot, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Foot, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// Millimetre water column at 60 °F. As with mercury, a 1000 mm height equals a 1 m height of
	/// the same liquid at the same temperature.
	/// </summary>
	[DataContract]
	public class MillimetersOfWaterAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfWaterAt60FUnitOfMeasure() : base("Water", Uom.Millimeter, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Millimeter, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °F millimetre water column.
	/// </summary>
	[DataContract]
	public class MillimetersOfWaterAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfWaterAt20FUnitOfMeasure() : base("Water", Uom.Millimeter, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Millimeter, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F millimetre water column.
	/// </summary>
	[DataContract]
	public class MillimetersOfWaterAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfWaterAt0FUnitOfMeasure() : base("Water", Uom.Millimeter, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Millimeter, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °C millimetre water column.
	/// </summary>
	[DataContract]
	public class MillimetersOfWaterAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfWaterAt20CUnitOfMeasure() : base("Water", Uom.Millimeter, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Millimeter, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 4 °C millimetre water column.
	/// </summary>
	[DataContract]
	public class MillimetersOfWaterAt4CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfWaterAt4CUnitOfMeasure() : base("Water", Uom.Millimeter, new Temperature(4, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Millimeter, new Temperature(4, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// 0 °C millimetre water column. It completes the millimetre set for water.
	/// </summary>
	[DataContract]
	public class MillimetersOfWaterAt0CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public MillimetersOfWaterAt0CUnitOfMeasure() : base("Water", Uom.Millimeter, new Temperature(0, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Millimeter, new Temperature(0, Uom.DegreeCelsius));
		}
	}

	/// <summary>
	/// Centimetre water column at 60 °F. In the water region the centimetre group holds only the 60
	/// °F, 20 °F, 0 °F and 20 °C references.
	/// </summary>
	[DataContract]
	public class CentimetersOfWaterAt60FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfWaterAt60FUnitOfMeasure() : base("Water", Uom.Centimeter, new Temperature(60, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Centimeter, new Temperature(60, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 20 °F centimetre water column.
	/// </summary>
	[DataContract]
	public class CentimetersOfWaterAt20FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfWaterAt20FUnitOfMeasure() : base("Water", Uom.Centimeter, new Temperature(20, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Centimeter, new Temperature(20, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// 0 °F centimetre water column.
	/// </summary>
	[DataContract]
	public class CentimetersOfWaterAt0FUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfWaterAt0FUnitOfMeasure() : base("Water", Uom.Centimeter, new Temperature(0, Uom.DegreeFahrenheit)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Centimeter, new Temperature(0, Uom.DegreeFahrenheit));
		}
	}

	/// <summary>
	/// Last class in the file. Like every class here, it does nothing beyond the two matching
	/// initializations of liquid, length unit and temperature.
	/// </summary>
	[DataContract]
	public class CentimetersOfWaterAt20CUnitOfMeasure : PressureColumnUnitOfMeasureBase
	{
		public CentimetersOfWaterAt20CUnitOfMeasure() : base("Water", Uom.Centimeter, new Temperature(20, Uom.DegreeCelsius)) { }

		[OnDeserializing]
		private void DeserializationInitializer(StreamingContext ctx)
		{
			InitializeResourceNames("Water", Uom.Centimeter, new Temperature(20, Uom.DegreeCelsius));
		}
	}

	#endregion
}
