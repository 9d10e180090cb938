/*
 * Produces localized abbreviations for simple units, optionally scaled by a metric prefix, from
 * three resource-name parts kept per instance: a unit type, a unit name and an SI prefix.
 * Abbreviation looks up the unit's own abbreviation and puts the prefix's abbreviation in front of
 * it, falling back to the raw names when no resource exists. AlternateAbbreviations splits a
 * comma-separated resource list and appends the raw prefix-plus-name. Subclasses set the parts
 * through a constructor or InitializeResourceNames before any property is read. Equality and
 * hashing depend only on the concrete type, and GetKnownType supplies the subclasses for data
 * contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
	/// <summary>
	/// Defines a standard base for units of measure based on common/regular prefixes.
	/// </summary>
	[KnownType("GetKnownType")]
	[DataContract]
	public abstract class UnitOfMeasureBase : IUom, IEquatable<IUom>
	{
		/// <summary>
		/// Key parts combined as Uom_{type}_{name}_... for unit lookups; resourceSIPrefix also
		/// forms SI_Prefix_{prefix} and may stay null for an unprefixed unit.
		/// </summary>
		private string resourceUnitType;
		private string resourceUnitName;
		private string resourceSIPrefix;

		/// <summary>
		/// Leaves every part null, so Abbreviation throws until a subclass calls
		/// InitializeResourceNames.
		/// </summary>
		protected UnitOfMeasureBase()
		{
		}

		/// <summary>
		/// Sets type and name only; the prefix stays null, so the unit is treated as unprefixed.
		/// </summary>
		protected UnitOfMeasureBase(string unitType, string unitName)
		{
			this.resourceUnitType = unitType;
			this.resourceUnitName = unitName;
		}

		/// <summary>
		/// Sets all three parts; the prefix is used as a resource-key fragment and, in the
		/// fallbacks, as literal text.
		/// </summary>
		protected UnitOfMeasureBase(string unitType, string unitName, string siPrefix)
		{
			this.resourceUnitType = unitType;
			this.resourceUnitName = unitName;
			this.resourceSIPrefix = siPrefix;	
		}

		/// <summary>
		/// Returns the preferred common abbreviation for the unit of measure.
		/// </summary>
		/// <returns>The preferred common abbreviation for the unit of measure</returns>
		public virtual string Abbreviation
		{
			get
			{
				// Type and name are both required; without them no resource key can be formed, so
				// the call throws instead of returning a guess, while the prefix stays optional.
				if (string.IsNullOrEmpty(resourceUnitType) || string.IsNullOrEmpty(resourceUnitName))
				{
					throw new InvalidOperationException();
				}

				// For type Pressure, name Pascal and prefix Kilo, the unit key is
				// Uom_Pressure_Pascal_Abbreviation and the prefix key is SI_Prefix_Kilo.
				string unitAbbreviation = "Uom_" + resourceUnitType + "_" + resourceUnitName + "_Abbreviation";
				string abbreviation = Resources.ResourceManager.GetString(unitAbbreviation);
				// The prefix is added only when the unit resource exists; a missing prefix
				// resource comes back null and concatenates as empty, leaving just the unprefixed
				// unit abbreviation.
				if (abbreviation != null && !string.IsNullOrEmpty(resourceSIPrefix))
				{
					string prefix = "SI_Prefix_" + resourceSIPrefix;
					// The prefix text comes first and the two resources join with no separator,
					// forming one token.
					abbreviation = Resources.ResourceManager.GetString(prefix) + abbreviation;
				}

				// With no unit resource the result is the raw prefix and name joined, for example
				// KiloPascal, or just Pascal when the prefix is null.
				return (abbreviation ?? resourceSIPrefix + resourceUnitName);
			}
		}

		/// <summary>
		/// Returns a collection of other abbreviations for the unit of measure.
		/// </summary>
		public virtual IEnumerable<string> AlternateAbbreviations
		{
			get
			{
				// Unlike Abbreviation, this property does not check the names. The resource string
				// is fetched when the property is read, while splitting and trimming happen later,
				// on enumeration.
				string unitAbbreviations = "Uom_" + resourceUnitType + "_" + resourceUnitName + "_AlternateAbbreviations";
				string abbreviations = Resources.ResourceManager.GetString(unitAbbreviations);
				// The raw prefix-plus-name always ends the sequence, so the result is never empty;
				// with prefix Kilo and name Pascal that entry is KiloPascal.
				IEnumerable<string> values = new[] {resourceSIPrefix + resourceUnitName};
				// A resource of "a, b" yields a, b, then KiloPascal; an empty or missing resource
				// yields only KiloPascal.
				return string.IsNullOrEmpty(abbreviations) ? values : (abbreviations.Split(',').Select(s => s.Trim())).Concat(values);
			}
		}

		/// <summary>
		/// Only the runtime type decides equality, so two instances of one subclass are equal
		/// whatever their resource parts, and instances of different subclasses never are.
		/// </summary>
		public bool Equals(IUom other)
		{
			if (other == null)
			{
				return false;
			}
			if (GetType() != other.GetType())
			{
				return false;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			// Objects that are not IUom become null through the as cast and therefore compare
			// unequal.
			return Equals(obj as IUom);
		}

		public override int GetHashCode()
		{
			// Matches Equals: equal units share a type and so share this hash.
			return GetType().GetHashCode();
		}

		/// <summary>
		/// Initializes the resource names based on options included on this instance.
		/// </summary>
		protected void InitializeResourceNames(string unitType, string unitName)
		{
			// Replaces type and name but leaves any prefix set earlier in place.
			this.resourceUnitType = unitType;
			this.resourceUnitName = unitName;
		}

		/// <summary>
		/// Initializes the resource names based on the specified information.
		/// </summary>
		/// <param name="unitType">Type of the unit.</param>
		/// <param name="unitName">Name of the unit.</param>
		/// <param name="siPrefix">The SI prefix.</param>
		protected void InitializeResourceNames(string unitType, string unitName, string siPrefix)
		{
			// Replaces all three parts; passing a null prefix removes the prefix from both
			// abbreviation properties.
			this.resourceUnitType = unitType;
			this.resourceUnitName = unitName;
			this.resourceSIPrefix = siPrefix;
		}

		/// <summary>
		/// Returns a collection of know types defined by this class.
		/// </summary>
		/// <returns>A collection of known types</returns>
		// ReSharper disable UnusedMember.Local
		private static System.Type[] GetKnownType()
		{
			// The data contract serializer calls this method by the name in KnownType to learn
			// which concrete units may appear where this base type is declared; a unit missing
			// from this array cannot be deserialized there.
			System.Type[] types =
				{
					typeof (AmpereUnitOfMeasure), typeof (AttoampereUnitOfMeasure), typeof (CentiampereUnitOfMeasure),
					typeof (DecaampereUnitOfMeasure), typeof (DeciampereUnitOfMeasure), typeof (ExaampereUnitOfMeasure),
					typeof (FemtoampereUnitOfMeasure), typeof (GigaampereUnitOfMeasure), typeof (HectoampereUnitOfMeasure),
					typeof (KiloampereUnitOfMeasure), typeof (MegaampereUnitOfMeasure), typeof (MicroampereUnitOfMeasure),
					typeof (MilliampereUnitOfMeasure), typeof (NanoampereUnitOfMeasure), typeof (PetaampereUnitOfMeasure),
					typeof (PicoampereUnitOfMeasure), typeof (TeraampereUnitOfMeasure), typeof (YoctoampereUnitOfMeasure),
					typeof (YottaampereUnitOfMeasure), typeof (ZeptoampereUnitOfMeasure), typeof (ZettaampereUnitOfMeasure),
					typeof (OhmUnitOfMeasure), typeof (AttoohmUnitOfMeasure), typeof (CentiohmUnitOfMeasure),
					typeof (DecaohmUnitOfMeasure), typeof (DeciohmUnitOfMeasure), typeof (ExaohmUnitOfMeasure),
					typeof (FemtoohmUnitOfMeasure), typeof (GigaohmUnitOfMeasure), typeof (HectoohmUnitOfMeasure),
					typeof (KiloohmUnitOfMeasure), typeof (MegaohmUnitOfMeasure), typeof (MicroohmUnitOfMeasure),
					typeof (MilliohmUnitOfMeasure), typeof (NanoohmUnitOfMeasure), typeof (PetaohmUnitOfMeasure),
					typeof (PicoohmUnitOfMeasure), typeof (TeraohmUnitOfMeasure), typeof (YoctoohmUnitOfMeasure),
					typeof (YottaohmUnitOfMeasure), typeof (ZeptoohmUnitOfMeasure), typeof (ZettaohmUnitOfMeasure),
					typeof (VoltUnitOfMeasure), typeof (AttovoltUnitOfMeasure), typeof (CentivoltUnitOfMeasure),
					typeof (DecavoltUnitOfMeasure), typeof (DecivoltUnitOfMeasure), typeof (ExavoltUnitOfMeasure),
					typeof (FemtovoltUnitOfMeasure), typeof (GigavoltUnitOfMeasure), typeof (HectovoltUnitOfMeasure),
					typeof (KilovoltUnitOfMeasure), typeof (MegavoltUnitOfMeasure), typeof (MicrovoltUnitOfMeasure),
					typeof (MillivoltUnitOfMeasure), typeof (NanovoltUnitOfMeasure), typeof (PetavoltUnitOfMeasure),
					typeof (PicovoltUnitOfMeasure), typeof (TeravoltUnitOfMeasure), typeof (YoctovoltUnitOfMeasure),
					typeof (YottavoltUnitOfMeasure), typeof (ZeptovoltUnitOfMeasure), typeof (ZettavoltUnitOfMeasure),
					typeof (NewtonUnitOfMeasure), typeof (AttonewtonUnitOfMeasure), typeof (CentinewtonUnitOfMeasure),
					typeof (DecanewtonUnitOfMeasure), typeof (DecinewtonUnitOfMeasure), typeof (ExanewtonUnitOfMeasure),
					typeof (FemtonewtonUnitOfMeasure), typeof (GiganewtonUnitOfMeasure), typeof (HectonewtonUnitOfMeasure),
					typeof (KilonewtonUnitOfMeasure), typeof (MeganewtonUnitOfMeasure), typeof (MicronewtonUnitOfMeasure),
					typeof (MillinewtonUnitOfMeasure), typeof (NanonewtonUnitOfMeasure), typeof (PetanewtonUnitOfMeasure),
					typeof (PiconewtonUnitOfMeasure), typeof (TeranewtonUnitOfMeasure), typeof (YoctonewtonUnitOfMeasure),
					typeof (YottanewtonUnitOfMeasure), typeof (ZeptonewtonUnitOfMeasure), typeof (ZettanewtonUnitOfMeasure),
					typeof (GramForceUnitOfMeasure), typeof (AttogramForceUnitOfMeasure), typeof (CentigramForceUnitOfMeasure),
					typeof (DecagramForceUnitOfMeasure), typeof (DecigramForceUnitOfMeasure), typeof (ExagramForceUnitOfMeasure),
					typeof (FemtogramForceUnitOfMeasure), typeof (GigagramForceUnitOfMeasure), typeof (HectogramForceUnitOfMeasure),
					typeof (KilogramForceUnitOfMeasure), typeof (MegagramForceUnitOfMeasure), typeof (MicrogramForceUnitOfMeasure),
					typeof (MilligramForceUnitOfMeasure), typeof (NanogramForceUnitOfMeasure), typeof (PetagramForceUnitOfMeasure),
					typeof (PicogramForceUnitOfMeasure), typeof (TeragramForceUnitOfMeasure), typeof (YoctogramForceUnitOfMeasure),
					typeof (YottagramForceUnitOfMeasure), typeof (ZeptogramForceUnitOfMeasure), typeof (ZettagramForceUnitOfMeasure),
					typeof (PoundForceUnitOfMeasure), typeof (OunceForceUnitOfMeasure), typeof (MetricTonForceUnitOfMeasure),
					typeof (MeterUnitOfMeasure), typeof (AttometerUnitOfMeasure), typeof (CentimeterUnitOfMeasure),
					typeof (DecameterUnitOfMeasure), typeof (DecimeterUnitOfMeasure), typeof (ExameterUnitOfMeasure),
					typeof (FemtometerUnitOfMeasure), typeof (GigameterUnitOfMeasure), typeof (HectometerUnitOfMeasure),
					typeof (KilometerUnitOfMeasure), typeof (MegameterUnitOfMeasure), typeof (MicrometerUnitOfMeasure),
					typeof (MillimeterUnitOfMeasure), typeof (NanometerUnitOfMeasure), typeof (PetameterUnitOfMeasure),
					typeof (PicometerUnitOfMeasure), typeof (TerameterUnitOfMeasure), typeof (YoctometerUnitOfMeasure),
					typeof (YottameterUnitOfMeasure), typeof (ZeptometerUnitOfMeasure), typeof (ZettameterUnitOfMeasure),
					typeof (FootUnitOfMeasure), typeof (InchUnitOfMeasure),
					typeof (AtmosphereUnitOfMeasure), typeof (BarUnitOfMeasure), typeof (AttobarUnitOfMeasure),
					typeof (CentibarUnitOfMeasure), typeof (DecabarUnitOfMeasure), typeof (DecibarUnitOfMeasure),
					typeof (ExabarUnitOfMeasure), typeof (FemtobarUnitOfMeasure), typeof (GigabarUnitOfMeasure),
					typeof (HectobarUnitOfMeasure), typeof (KilobarUnitOfMeasure), typeof (MegabarUnitOfMeasure),
					typeof (MicrobarUnitOfMeasure), typeof (MillibarUnitOfMeasure), typeof (NanobarUnitOfMeasure),
					typeof (PetabarUnitOfMeasure), typeof (PicobarUnitOfMeasure), typeof (TerabarUnitOfMeasure),
					typeof (YoctobarUnitOfMeasure), typeof (YottabarUnitOfMeasure), typeof (ZeptobarUnitOfMeasure),
					typeof (ZettabarUnitOfMeasure), typeof (PascalUnitOfMeasure), typeof (AttopascalUnitOfMeasure),
					typeof (CentipascalUnitOfMeasure), typeof (DecapascalUnitOfMeasure), typeof (DecipascalUnitOfMeasure),
					typeof (ExapascalUnitOfMeasure), typeof (FemtopascalUnitOfMeasure), typeof (GigapascalUnitOfMeasure),
					typeof (HectopascalUnitOfMeasure), typeof (KilopascalUnitOfMeasure), typeof (MegapascalUnitOfMeasure),
					typeof (MicropascalUnitOfMeasure), typeof (MillipascalUnitOfMeasure), typeof (NanopascalUnitOfMeasure),
					typeof (PetapascalUnitOfMeasure), typeof (PicopascalUnitOfMeasure), typeof (TerapascalUnitOfMeasure),
					typeof (YoctopascalUnitOfMeasure), typeof (YottapascalUnitOfMeasure), typeof (ZeptopascalUnitOfMeasure),
					typeof (ZettapascalUnitOfMeasure), typeof (PsiUnitOfMeasure), typeof (TorrUnitOfMeasure), typeof (AttotorrUnitOfMeasure),
					typeof (CentitorrUnitOfMeasure), typeof (DecatorrUnitOfMeasure), typeof (DecitorrUnitOfMeasure), typeof (ExatorrUnitOfMeasure),
					typeof (FemtotorrUnitOfMeasure), typeof (GigatorrUnitOfMeasure), typeof (HectotorrUnitOfMeasure),
					typeof (KilotorrUnitOfMeasure), typeof (MegatorrUnitOfMeasure), typeof (MicrotorrUnitOfMeasure),
					typeof (MillitorrUnitOfMeasure), typeof (NanotorrUnitOfMeasure), typeof (PetatorrUnitOfMeasure),
					typeof (PicotorrUnitOfMeasure), typeof (TeratorrUnitOfMeasure), typeof (YoctotorrUnitOfMeasure),
					typeof (YottatorrUnitOfMeasure), typeof (ZeptotorrUnitOfMeasure), typeof (ZettatorrUnitOfMeasure),
					typeof (DegreeCelsiusUnitOfMeasure), typeof (DegreeFahrenheitUnitOfMeasure), typeof (KelvinUnitOfMeasure),
					typeof (AttokelvinUnitOfMeasure), typeof (CentikelvinUnitOfMeasure), typeof (DecakelvinUnitOfMeasure),
					typeof (DecikelvinUnitOfMeasure), typeof (ExakelvinUnitOfMeasure), typeof (FemtokelvinUnitOfMeasure),
					typeof (GigakelvinUnitOfMeasure), typeof (HectokelvinUnitOfMeasure), typeof (KilokelvinUnitOfMeasure),
					typeof (MegakelvinUnitOfMeasure), typeof (MicrokelvinUnitOfMeasure), typeof (MillikelvinUnitOfMeasure),
					typeof (NanokelvinUnitOfMeasure), typeof (PetakelvinUnitOfMeasure), typeof (PicokelvinUnitOfMeasure),
					typeof (TerakelvinUnitOfMeasure), typeof (YoctokelvinUnitOfMeasure), typeof (YottakelvinUnitOfMeasure),
					typeof (ZeptokelvinUnitOfMeasure), typeof (ZettakelvinUnitOfMeasure), typeof (PoundForceInchUnitOfMeasure),
					typeof (OunceForceInchUnitOfMeasure), typeof (NewtonMeterUnitOfMeasure), typeof(RelativeHumidityUnitOfMeasure),
					typeof(RadiansUnitOfMeasure)
				};
			// A new array is built on each call, so changing a returned array does not alter later
			// results.
			return types;
		}
		// ReSharper restore UnusedMember.Local
	}
}
