/*
 * Lists the ohm units as static properties, each forwarding to the Uom member of the same name.
 * This quantity also gets its own valid-unit set and abbreviation search, both keyed by
 * typeof(ElectricalResistanceUom). The set is cached in the shared Uom.ValidUnitsByType
 * dictionary, filled on first read and replaceable by assignment.
 */
using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements {
	public static class ElectricalResistanceUom {
		public static ISet<IUom> ValidUnits {
			// On a first read with no entry, TryGetValue fails, so a HashSet is built from
			// UomUtility.StaticUnits(typeof(ElectricalResistanceUom)) and stored. The second read
			// then finds the non-null entry and returns that same object.
			get {
			    ISet<IUom> h;
			    if(Uom.ValidUnitsByType.TryGetValue(typeof(ElectricalResistanceUom), out h)) {
			        if(h != null) {
						return h;
			        } else {
						// Reached when the entry exists but holds null, for example after
						// ValidUnits = null. The set is rebuilt exactly as for a missing key.
						h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ElectricalResistanceUom)));
						Uom.ValidUnitsByType[typeof(ElectricalResistanceUom)] = h;
						return h;
			        }
				} else {
					h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ElectricalResistanceUom)));
					Uom.ValidUnitsByType[typeof(ElectricalResistanceUom)] = h;
					return h;
				}
			}
			set {
				// Stores the given set, null included, without copying it, so the caller's object
				// becomes the one later reads return.
				Uom.ValidUnitsByType[typeof (ElectricalResistanceUom)] = value;
			}
		}

		/// <summary>
		/// Ohm is listed first, then its prefixed forms ordered alphabetically by prefix from Atto
		/// to Zetta.
		/// </summary>
		public static IUom Ohm {
			get {
				return Uom.Ohm;
			}
		}

		public static IUom Attoohm {
			get {
				return Uom.Attoohm;
			}
		}

		public static IUom Centiohm {
			get {
				return Uom.Centiohm;
			}
		}

		public static IUom Decaohm {
			get {
				return Uom.Decaohm;
			}
		}

		public static IUom Deciohm {
			get {
				return Uom.Deciohm;
			}
		}

		public static IUom Exaohm {
			get {
				return Uom.Exaohm;
			}
		}

		public static IUom Femtoohm {
			get {
				return Uom.Femtoohm;
			}
		}

		public static IUom Gigaohm {
			get {
				return Uom.Gigaohm;
			}
		}

		public static IUom Hectoohm {
			get {
				return Uom.Hectoohm;
			}
		}

		public static IUom Kiloohm {
			get {
				return Uom.Kiloohm;
			}
		}

		public static IUom Megaohm {
			get {
				return Uom.Megaohm;
			}
		}

		public static IUom Microohm {
			get {
				return Uom.Microohm;
			}
		}

		public static IUom Milliohm {
			get {
				return Uom.Milliohm;
			}
		}

		public static IUom Nanoohm {
			get {
				return Uom.Nanoohm;
			}
		}

		public static IUom Petaohm {
			get {
				return Uom.Petaohm;
			}
		}

		public static IUom Picoohm {
			get {
				return Uom.Picoohm;
			}
		}

		public static IUom Teraohm {
			get {
				return Uom.Teraohm;
			}
		}

		public static IUom Yoctoohm {
			get {
				return Uom.Yoctoohm;
			}
		}

		public static IUom Yottaohm {
			get {
				return Uom.Yottaohm;
			}
		}

		public static IUom Zeptoohm {
			get {
				return Uom.Zeptoohm;
			}
		}

		public static IUom Zettaohm {
			get {
				return Uom.Zettaohm;
			}
		}

		/// <summary>
		/// The search passes typeof(ElectricalResistanceUom), the key ValidUnits also uses, so it
		/// is bound to this quantity rather than to all units.
		/// </summary>
		public static IUom FindUnitWithAbbreviation(string unit) {
			return Uom.FindUnitWithAbbreviation(unit, typeof(ElectricalResistanceUom));
		}
	}
}
