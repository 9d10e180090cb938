/*
 * Exposes the pressure units as static properties that each forward to the Uom member of the same
 * name. The units fall into groups. Atmosphere and Psi stand alone. Bar, pascal and torr each have
 * a base unit and twenty prefixed forms. Mercury and water columns come in inches, feet,
 * millimeters, centimeters and meters, each at six reference temperatures. The valid-unit set for
 * this quantity is held in the shared Uom.ValidUnitsByType dictionary under typeof(PressureUom).
 * It is built lazily on first read and can be replaced by assignment. FindUnitWithAbbreviation
 * passes the same Type to Uom.
 */
using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements {
	public static class PressureUom {
		public static ISet<IUom> ValidUnits {
			// The getter has three outcomes. A stored non-null set is returned as is, by
			// reference, so edits to it are shared. A null entry and a missing key both lead to a
			// new set being built and cached. For example, the first read creates the set, the
			// second returns that same object, and after ValidUnits = null the third read creates
			// a new one.
			get {
			    ISet<IUom> h;
			    if(Uom.ValidUnitsByType.TryGetValue(typeof(PressureUom), out h)) {
			        if(h != null) {
						return h;
			        } else {
						// The null branch repeats the missing-key branch below. Both must store
						// the rebuilt set, or each later read would rebuild it again and return a
						// different object.
						h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(PressureUom)));
						Uom.ValidUnitsByType[typeof(PressureUom)] = h;
						return h;
			        }
				} else {
					// HashSet drops any unit that StaticUnits yields more than once, by the units'
					// Equals and GetHashCode, so the set holds each unit at most once.
					h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(PressureUom)));
					Uom.ValidUnitsByType[typeof(PressureUom)] = h;
					return h;
				}
			}
			set {
				// Stores the assigned set, or null, directly under this class's key without
				// copying it. A caller can narrow the accepted pressure units this way, and
				// assigning null later restores the default set on the next read.
				Uom.ValidUnitsByType[typeof (PressureUom)] = value;
			}
		}

		/// <summary>
		/// Atmosphere has no prefixed variants and sits ahead of the bar group.
		/// </summary>
		public static IUom Atmosphere {
			get {
				return Uom.Atmosphere;
			}
		}

		/// <summary>
		/// Bar starts its group: the base unit, then twenty prefixed forms in alphabetical order of
		/// prefix, Atto to Zetta.
		/// </summary>
		public static IUom Bar {
			get {
				return Uom.Bar;
			}
		}

		public static IUom Attobar {
			get {
				return Uom.Attobar;
			}
		}

		public static IUom Centibar {
			get {
				return Uom.Centibar;
			}
		}

		public static IUom Decabar {
			get {
				return Uom.Decabar;
			}
		}

		public static IUom Decibar {
			get {
				return Uom.Decibar;
			}
		}

		public static IUom Exabar {
			get {
				return Uom.Exabar;
			}
		}

		public static IUom Femtobar {
			get {
				return Uom.Femtobar;
			}
		}

		public static IUom Gigabar {
			get {
				return Uom.Gigabar;
			}
		}

		public static IUom Hectobar {
			get {
				return Uom.Hectobar;
			}
		}

		public static IUom Kilobar {
			get {
				return Uom.Kilobar;
			}
		}

		public static IUom Megabar {
			get {
				return Uom.Megabar;
			}
		}

		public static IUom Microbar {
			get {
				return Uom.Microbar;
			}
		}

		public static IUom Millibar {
			get {
				return Uom.Millibar;
			}
		}

		public static IUom Nanobar {
			get {
				return Uom.Nanobar;
			}
		}

		public static IUom Petabar {
			get {
				return Uom.Petabar;
			}
		}

		public static IUom Picobar {
			get {
				return Uom.Picobar;
			}
		}

		public static IUom Terabar {
			get {
				return Uom.Terabar;
			}
		}

		public static IUom Yoctobar {
			get {
				return Uom.Yoctobar;
			}
		}

		public static IUom Yottabar {
			get {
				return Uom.Yottabar;
			}
		}

		public static IUom Zeptobar {
			get {
				return Uom.Zeptobar;
			}
		}

		public static IUom Zettabar {
			get {
				return Uom.Zettabar;
			}
		}

		/// <summary>
		/// The pascal group mirrors the bar group: base first, then the same twenty prefixes in the
		/// same order.
		/// </summary>
		public static IUom Pascal {
			get {
				return Uom.Pascal;
			}
		}

		public static IUom Attopascal {
			get {
				return Uom.Attopascal;
			}
		}

		public static IUom Centipascal {
			get {
				return Uom.Centipascal;
			}
		}

		public static IUom Decapascal {
			get {
				return Uom.Decapascal;
			}
		}

		public static IUom Decipascal {
			get {
				return Uom.Decipascal;
			}
		}

		public static IUom Exapascal {
			get {
				return Uom.Exapascal;
			}
		}

		public static IUom Femtopascal {
			get {
				return Uom.Femtopascal;
			}
		}

		public static IUom Gigapascal {
			get {
				return Uom.Gigapascal;
			}
		}

		public static IUom Hectopascal {
			get {
				return Uom.Hectopascal;
			}
		}

		public static IUom Kilopascal {
			get {
				return Uom.Kilopascal;
			}
		}

		public static IUom Megapascal {
			get {
				return Uom.Megapascal;
			}
		}

		public static IUom Micropascal {
			get {
				return Uom.Micropascal;
			}
		}

		public static IUom Millipascal {
			get {
				return Uom.Millipascal;
			}
		}

		public static IUom Nanopascal {
			get {
				return Uom.Nanopascal;
			}
		}

		public static IUom Petapascal {
			get {
				return Uom.Petapascal;
			}
		}

		public static IUom Picopascal {
			get {
				return Uom.Picopascal;
			}
		}

		public static IUom Terapascal {
			get {
				return Uom.Terapascal;
			}
		}

		public static IUom Yoctopascal {
			get {
				return Uom.Yoctopascal;
			}
		}

		public static IUom Yottapascal {
			get {
				return Uom.Yottapascal;
			}
		}

		public static IUom Zeptopascal {
			get {
				return Uom.Zeptopascal;
			}
		}

		public static IUom Zettapascal {
			get {
				return Uom.Zettapascal;
			}
		}

		/// <summary>
		/// Psi is the only unit between the pascal and torr groups, and it has no prefixed forms.
		/// </summary>
		public static IUom Psi {
			get {
				return Uom.Psi;
			}
		}

		/// <summary>
		/// The torr group has the same layout as bar and pascal: base unit, then twenty prefixes
		/// sorted alphabetically.
		/// </summary>
		public static IUom Torr {
			get {
				return Uom.Torr;
			}
		}

		public static IUom Attotorr {
			get {
				return Uom.Attotorr;
			}
		}

		public static IUom Centitorr {
			get {
				return Uom.Centitorr;
			}
		}

		public static IUom Decatorr {
			get {
				return Uom.Decatorr;
			}
		}

		public static IUom Decitorr {
			get {
				return Uom.Decitorr;
			}
		}

		public static IUom Exatorr {
			get {
				return Uom.Exatorr;
			}
		}

		public static IUom Femtotorr {
			get {
				return Uom.Femtotorr;
			}
		}

		public static IUom Gigatorr {
			get {
				return Uom.Gigatorr;
			}
		}

		public static IUom Hectotorr {
			get {
				return Uom.Hectotorr;
			}
		}

		public static IUom Kilotorr {
			get {
				return Uom.Kilotorr;
			}
		}

		public static IUom Megatorr {
			get {
				return Uom.Megatorr;
			}
		}

		public static IUom Microtorr {
			get {
				return Uom.Microtorr;
			}
		}

		public static IUom Millitorr {
			get {
				return Uom.Millitorr;
			}
		}

		public static IUom Nanotorr {
			get {
				return Uom.Nanotorr;
			}
		}

		public static IUom Petatorr {
			get {
				return Uom.Petatorr;
			}
		}

		public static IUom Picotorr {
			get {
				return Uom.Picotorr;
			}
		}

		public static IUom Teratorr {
			get {
				return Uom.Teratorr;
			}
		}

		public static IUom Yoctotorr {
			get {
				return Uom.Yoctotorr;
			}
		}

		public static IUom Yottatorr {
			get {
				return Uom.Yottatorr;
			}
		}

		public static IUom Zeptotorr {
			get {
				return Uom.Zeptotorr;
			}
		}

		public static IUom Zettatorr {
			get {
				return Uom.Zettatorr;
			}
		}

		/// <summary>
		/// The mercury-column units start here. Each length (inches, feet, millimeters,
		/// centimeters, meters) has six variants, listed in the same temperature order every time:
		/// 60F, 20F, 0F, 20C, 4C, 0C.
		/// </summary>
		public static IUom InchesOfMercuryAt60F {
			get {
				return Uom.InchesOfMercuryAt60F;
			}
		}

		public static IUom InchesOfMercuryAt20F {
			get {
				return Uom.InchesOfMercuryAt20F;
			}
		}

		public static IUom InchesOfMercuryAt0F {
			get {
				return Uom.InchesOfMercuryAt0F;
			}
		}

		public static IUom InchesOfMercuryAt20C {
			get {
				return Uom.InchesOfMercuryAt20C;
			}
		}

		public static IUom InchesOfMercuryAt4C {
			get {
				return Uom.InchesOfMercuryAt4C;
			}
		}

		public static IUom InchesOfMercuryAt0C {
			get {
				return Uom.InchesOfMercuryAt0C;
			}
		}

		/// <summary>
		/// Feet of mercury, with the six temperatures in the order used by the inch group above.
		/// </summary>
		public static IUom FeetOfMercuryAt60F {
			get {
				return Uom.FeetOfMercuryAt60F;
			}
		}

		public static IUom FeetOfMercuryAt20F {
			get {
				return Uom.FeetOfMercuryAt20F;
			}
		}

		public static IUom FeetOfMercuryAt0F {
			get {
				return Uom.FeetOfMercuryAt0F;
			}
		}

		public static IUom FeetOfMercuryAt20C {
			get {
				return Uom.FeetOfMercuryAt20C;
			}
		}

		public static IUom FeetOfMercuryAt4C {
			get {
				return Uom.FeetOfMercuryAt4C;
			}
		}

		public static IUom FeetOfMercuryAt0C {
			get {
				return Uom.FeetOfMercuryAt0C;
			}
		}

		/// <summary>
		/// Millimeters of mercury, six temperature variants in the shared order.
		/// </summary>
		public static IUom MillimetersOfMercuryAt60F {
			get {
				return Uom.MillimetersOfMercuryAt60F;
			}
		}

		public static IUom MillimetersOfMercuryAt20F {
			get {
				return Uom.MillimetersOfMercuryAt20F;
			}
		}

		public static IUom MillimetersOfMercuryAt0F {
			get {
				return Uom.MillimetersOfMercuryAt0F;
			}
		}

		public static IUom MillimetersOfMercuryAt20C {
			get {
				return Uom.MillimetersOfMercuryAt20C;
			}
		}

		public static IUom MillimetersOfMercuryAt4C {
			get {
				return Uom.MillimetersOfMercuryAt4C;
			}
		}

		public static IUom MillimetersOfMercuryAt0C {
			get {
				return Uom.MillimetersOfMercuryAt0C;
			}
		}

		/// <summary>
		/// Centimeters of mercury, again in the order 60F, 20F, 0F, 20C, 4C, 0C.
		/// </summary>
		public static IUom CentimetersOfMercuryAt60F {
			get {
				return Uom.CentimetersOfMercuryAt60F;
			}
		}

		public static IUom CentimetersOfMercuryAt20F {
			get {
				return Uom.CentimetersOfMercuryAt20F;
			}
		}

		public static IUom CentimetersOfMercuryAt0F {
			get {
				return Uom.CentimetersOfMercuryAt0F;
			}
		}

		public static IUom CentimetersOfMercuryAt20C {
			get {
				return Uom.CentimetersOfMercuryAt20C;
			}
		}

		public static IUom CentimetersOfMercuryAt4C {
			get {
				return Uom.CentimetersOfMercuryAt4C;
			}
		}

		public static IUom CentimetersOfMercuryAt0C {
			get {
				return Uom.CentimetersOfMercuryAt0C;
			}
		}

		/// <summary>
		/// Meters of mercury close the mercury-column units with the same six variants.
		/// </summary>
		public static IUom MetersOfMercuryAt60F {
			get {
				return Uom.MetersOfMercuryAt60F;
			}
		}

		public static IUom MetersOfMercuryAt20F {
			get {
				return Uom.MetersOfMercuryAt20F;
			}
		}

		public static IUom MetersOfMercuryAt0F {
			get {
				return Uom.MetersOfMercuryAt0F;
			}
		}

		public static IUom MetersOfMercuryAt20C {
			get {
				return Uom.MetersOfMercuryAt20C;
			}
		}

		public static IUom MetersOfMercuryAt4C {
			get {
				return Uom.MetersOfMercuryAt4C;
			}
		}

		public static IUom MetersOfMercuryAt0C {
			get {
				return Uom.MetersOfMercuryAt0C;
			}
		}

		/// <summary>
		/// The water-column units repeat the mercury layout exactly: the same five lengths in the
		/// same order, each with the same six temperatures. That makes thirty units here, as there
		/// are thirty mercury units.
		/// </summary>
		public static IUom InchesOfWaterAt60F {
			get {
				return Uom.InchesOfWaterAt60F;
			}
		}

		public static IUom InchesOfWaterAt20F {
			get {
				return Uom.InchesOfWaterAt20F;
			}
		}

		public static IUom InchesOfWaterAt0F {
			get {
				return Uom.InchesOfWaterAt0F;
			}
		}

		public static IUom InchesOfWaterAt20C {
			get {
				return Uom.InchesOfWaterAt20C;
			}
		}

		public static IUom InchesOfWaterAt4C {
			get {
				return Uom.InchesOfWaterAt4C;
			}
		}

		public static IUom InchesOfWaterAt0C {
			get {
				return Uom.InchesOfWaterAt0C;
			}
		}

		/// <summary>
		/// Feet of water, following the temperature order of the inch group.
		/// </summary>
		public static IUom FeetOfWaterAt60F {
			get {
				return Uom.FeetOfWaterAt60F;
			}
		}

		public static IUom FeetOfWaterAt20F {
			get {
				return Uom.FeetOfWaterAt20F;
			}
		}

		public static IUom FeetOfWaterAt0F {
			get {
				return Uom.FeetOfWaterAt0F;
			}
		}

		public static IUom FeetOfWaterAt20C {
			get {
				return Uom.FeetOfWaterAt20C;
			}
		}

		public static IUom FeetOfWaterAt4C {
			get {
				return Uom.FeetOfWaterAt4C;
			}
		}

		public static IUom FeetOfWaterAt0C {
			get {
				return Uom.FeetOfWaterAt0C;
			}
		}

		/// <summary>
		/// Millimeters of water, six variants in the shared order.
		/// </summary>
		public static IUom MillimetersOfWaterAt60F {
			get {
				return Uom.MillimetersOfWaterAt60F;
			}
		}

		public static IUom MillimetersOfWaterAt20F {
			get {
				return Uom.MillimetersOfWaterAt20F;
			}
		}

		public static IUom MillimetersOfWaterAt0F {
			get {
				return Uom.MillimetersOfWaterAt0F;
			}
		}

		public static IUom MillimetersOfWaterAt20C {
			get {
				return Uom.MillimetersOfWaterAt20C;
			}
		}

		public static IUom MillimetersOfWaterAt4C {
			get {
				return Uom.MillimetersOfWaterAt4C;
			}
		}

		public static IUom MillimetersOfWaterAt0C {
			get {
				return Uom.MillimetersOfWaterAt0C;
			}
		}

		/// <summary>
		/// Centimeters of water, in the order 60F, 20F, 0F, 20C, 4C, 0C.
		/// </summary>
		public static IUom CentimetersOfWaterAt60F {
			get {
				return Uom.CentimetersOfWaterAt60F;
			}
		}

		public static IUom CentimetersOfWaterAt20F {
			get {
				return Uom.CentimetersOfWaterAt20F;
			}
		}

		public static IUom CentimetersOfWaterAt0F {
			get {
				return Uom.CentimetersOfWaterAt0F;
			}
		}

		public static IUom CentimetersOfWaterAt20C {
			get {
				return Uom.CentimetersOfWaterAt20C;
			}
		}

		public static IUom CentimetersOfWaterAt4C {
			get {
				return Uom.CentimetersOfWaterAt4C;
			}
		}

		public static IUom CentimetersOfWaterAt0C {
			get {
				return Uom.CentimetersOfWaterAt0C;
			}
		}

		/// <summary>
		/// Meters of water, the last column group and the last units in this class.
		/// </summary>
		public static IUom MetersOfWaterAt60F {
			get {
				return Uom.MetersOfWaterAt60F;
			}
		}

		public static IUom MetersOfWaterAt20F {
			get {
				return Uom.MetersOfWaterAt20F;
			}
		}

		public static IUom MetersOfWaterAt0F {
			get {
				return Uom.MetersOfWaterAt0F;
			}
		}

		public static IUom MetersOfWaterAt20C {
			get {
				return Uom.MetersOfWaterAt20C;
			}
		}

		public static IUom MetersOfWaterAt4C {
			get {
				return Uom.MetersOfWaterAt4C;
			}
		}

		public static IUom MetersOfWaterAt0C {
			get {
				return Uom.MetersOfWaterAt0C;
			}
		}

		/// <summary>
		/// Passes typeof(PressureUom) with the abbreviation, the same Type that keys ValidUnits.
		/// The lookup is therefore tied to pressure rather than to every unit Uom knows.
		/// </summary>
		public static IUom FindUnitWithAbbreviation(string unit) {
			return Uom.FindUnitWithAbbreviation(unit, typeof(PressureUom));
		}
	}
}
