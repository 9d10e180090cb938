/*
 * Builds the abbreviations of a pressure-column unit from three parts held per instance: a
 * column-type key for localized resources, a length unit and a reference temperature. Abbreviation
 * fills one resource format string with the preferred form of each part. AlternateAbbreviations
 * fills the same format with every combination of the parts' forms. Equality and hashing look only
 * at the concrete type, and GetKnownType lists the subclasses the data contract serializer may
 * meet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldenor.Measurements.UnitsOfMeasure
{
	/// <summary>
	/// Defines a base class for units of measure that involve a pressure body.
	/// </summary>
	[DataContract]
	[KnownType("GetKnownType")]
	public abstract class PressureColumnUnitOfMeasureBase : IUom, IEquatable<IUom>
	{
		private const string ResourceUnitType = "PressureColumn";
		/// <summary>
		/// Column-type key placed into resource names as Uom_PressureColumn_{key}_Abbreviation and
		/// Uom_PressureColumn_{key}_AlternateAbbreviations; it must match existing resource entries
		/// or those lookups return null.
		/// </summary>
		private string resourceColumnType;
		private IUom lengthUnit;
		private Temperature temperature;

		/// <summary>
		/// Stores the parts without checks; lengthUnit and temperature must be non-null before
		/// either abbreviation property is read, because both properties dereference them.
		/// </summary>
		protected PressureColumnUnitOfMeasureBase(string columnType, IUom lengthUnit, Temperature temperature)
		{
			this.lengthUnit = lengthUnit;
			this.resourceColumnType = columnType;
			this.temperature = temperature;
		}

		/// <summary>
		/// Returns the preferred common abbreviation for the unit of measure.
		/// </summary>
		/// <returns>The preferred common abbreviation for the unit of measure</returns>
		public virtual string Abbreviation
		{
			get
			{
				// The format receives, in order, the length abbreviation, the column abbreviation,
				// the temperature magnitude and the temperature unit abbreviation as arguments 0
				// to 3.
				string format = Resources.ResourceManager.GetString("Uom_PressureColumn_Abbreviation_FormatString");
				string columnTypeAbbreviation = Resources.ResourceManager.GetString("Uom_PressureColumn_" + resourceColumnType + "_Abbreviation");

				return string.Format(format, lengthUnit.Abbreviation, columnTypeAbbreviation, temperature.Magnitude,
				                     temperature.Uom.Abbreviation);
			}
		}

		/// <summary>
		/// Returns a collection of other abbreviations for the unit of measure.
		/// </summary>
		public virtual IEnumerable<string> AlternateAbbreviations
		{
			get
			{
				// This getter is an iterator, so these resources are read only when enumeration
				// starts, and they are read again on every new enumeration.
				string columnAbbreviationFormatString =
					Resources.ResourceManager.GetString("Uom_PressureColumn_Abbreviation_FormatString");

				string columnTypeAbbreviation =
					Resources.ResourceManager.GetString("Uom_PressureColumn_" + resourceColumnType + "_Abbreviation");

				string alternateColumnTypeAbbreviations =
					Resources.ResourceManager.GetString("Uom_PressureColumn_" + resourceColumnType + "_AlternateAbbreviations");

				string allColumnTypeAbbreviations = string.Join(",", columnTypeAbbreviation,
				                                                      alternateColumnTypeAbbreviations);

				if (!string.IsNullOrEmpty(allColumnTypeAbbreviations))
				{
					// Each list puts the unit's alternates first and its preferred abbreviation
					// last, so the preferred form closes each group.
					IEnumerable<string> lengthAbbreviations = lengthUnit.AlternateAbbreviations.Concat(new[] {lengthUnit.Abbreviation});

					IEnumerable<string> temperatureAbbreviations = temperature.Uom.AlternateAbbreviations
					                                                          .Concat(new[] {temperature.Uom.Abbreviation});
					// Splitting on commas and trimming allows the resource list to have spaces
					// after its commas.
					IEnumerable<string> columnAbbreviations =
						allColumnTypeAbbreviations.Split(',').Select(s => s.Trim());

					// Length is the outer loop, column the middle and temperature the inner, so 2
					// length, 3 column and 2 temperature forms yield 2 × 3 × 2 = 12 strings,
					// grouped by length form.
					foreach (string l in lengthAbbreviations)
					{
						foreach (string c in columnAbbreviations)
						{
							foreach (string t in temperatureAbbreviations)
							{
								yield return string.Format(columnAbbreviationFormatString, l, c, temperature.Magnitude,
								                           t);
							}
						}
					}
				}

				// The concrete type name is always yielded last, even when no combinations were
				// produced.
				yield return GetType().Name;
			}
		}

		/// <summary>
		/// Two units are equal exactly when their runtime types match; lengthUnit, temperature and
		/// the column key are never compared.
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
			return Equals(obj as IUom);
		}

		public override int GetHashCode()
		{
			// Hashing the type gives equal units, which share a type, equal hash codes.
			return GetType().GetHashCode();
		}

		/// <summary>
		/// Initializes the resource names based on options included on this instance.
		/// </summary>
		protected void InitializeResourceNames(string columnType, IUom lengthUnit, Temperature temperature)
		{
			// Overwrites all three parts, as the constructor does, for subclasses that set them
			// after construction.
			this.lengthUnit = lengthUnit;
			this.resourceColumnType = columnType;
			this.temperature = temperature;
		}

		/// <summary>
		/// Returns a collection of know types defined by this class.
		/// </summary>
		/// <returns>A collection of known types</returns>
		// ReSharper disable UnusedMember.Local
		private static System.Type[] GetKnownType()
		{
			// The serializer finds this method by the name given in KnownType; a subclass missing
			// from this array cannot be read back where this base type is declared.
			System.Type[] types =
				{
					typeof (InchesOfMercuryAt60FUnitOfMeasure), typeof (InchesOfMercuryAt20FUnitOfMeasure),
					typeof (InchesOfMercuryAt0FUnitOfMeasure), typeof (InchesOfMercuryAt20CUnitOfMeasure),
					typeof (InchesOfMercuryAt4CUnitOfMeasure), typeof (InchesOfMercuryAt0CUnitOfMeasure),
					typeof (FeetOfMercuryAt60FUnitOfMeasure), typeof (FeetOfMercuryAt20FUnitOfMeasure),
					typeof (FeetOfMercuryAt0FUnitOfMeasure), typeof (FeetOfMercuryAt20CUnitOfMeasure),
					typeof (FeetOfMercuryAt4CUnitOfMeasure), typeof (FeetOfMercuryAt0CUnitOfMeasure),
					typeof (MillimetersOfMercuryAt60FUnitOfMeasure), typeof (MillimetersOfMercuryAt20FUnitOfMeasure),
					typeof (MillimetersOfMercuryAt0FUnitOfMeasure), typeof (MillimetersOfMercuryAt20CUnitOfMeasure),
					typeof (MillimetersOfMercuryAt4CUnitOfMeasure), typeof (MillimetersOfMercuryAt0CUnitOfMeasure),
					typeof (CentimetersOfMercuryAt60FUnitOfMeasure), typeof (CentimetersOfMercuryAt20FUnitOfMeasure),
					typeof (CentimetersOfMercuryAt0FUnitOfMeasure), typeof (CentimetersOfMercuryAt20CUnitOfMeasure),
					typeof (CentimetersOfMercuryAt4CUnitOfMeasure), typeof (CentimetersOfMercuryAt0CUnitOfMeasure),
					typeof (MetersOfMercuryAt60FUnitOfMeasure), typeof (MetersOfMercuryAt20FUnitOfMeasure),
					typeof (MetersOfMercuryAt0FUnitOfMeasure), typeof (MetersOfMercuryAt20CUnitOfMeasure),
					typeof (MetersOfMercuryAt4CUnitOfMeasure), typeof (MetersOfMercuryAt0CUnitOfMeasure),
					typeof (InchesOfWaterAt60FUnitOfMeasure), typeof (InchesOfWaterAt20FUnitOfMeasure),
					typeof (InchesOfWaterAt0FUnitOfMeasure), typeof (InchesOfWaterAt20CUnitOfMeasure),
					typeof (InchesOfWaterAt4CUnitOfMeasure), typeof (InchesOfWaterAt0CUnitOfMeasure),
					typeof (FeetOfWaterAt60FUnitOfMeasure), typeof (FeetOfWaterAt20FUnitOfMeasure),
					typeof (FeetOfWaterAt0FUnitOfMeasure), typeof (FeetOfWaterAt20CUnitOfMeasure),
					typeof (FeetOfWaterAt4CUnitOfMeasure), typeof (FeetOfWaterAt0CUnitOfMeasure),
					typeof (MillimetersOfWaterAt60FUnitOfMeasure), typeof (MillimetersOfWaterAt20FUnitOfMeasure),
					typeof (MillimetersOfWaterAt0FUnitOfMeasure), typeof (MillimetersOfWaterAt20CUnitOfMeasure),
					typeof (MillimetersOfWaterAt4CUnitOfMeasure), typeof (MillimetersOfWaterAt0CUnitOfMeasure),
					typeof (CentimetersOfWaterAt60FUnitOfMeasure), typeof (CentimetersOfWaterAt20FUnitOfMeasure),
					typeof (CentimetersOfWaterAt0FUnitOfMeasure), typeof (CentimetersOfWaterAt20CUnitOfMeasure),
					typeof (CentimetersOfWaterAt4CUnitOfMeasure), typeof (CentimetersOfWaterAt0CUnitOfMeasure),
					typeof (MetersOfWaterAt60FUnitOfMeasure), typeof (MetersOfWaterAt20FUnitOfMeasure),
					typeof (MetersOfWaterAt0FUnitOfMeasure), typeof (MetersOfWaterAt20CUnitOfMeasure),
					typeof (MetersOfWaterAt4CUnitOfMeasure), typeof (MetersOfWaterAt0CUnitOfMeasure)
				};
			return types;
		}
		// ReSharper restore UnusedMember.Local
	}
}
