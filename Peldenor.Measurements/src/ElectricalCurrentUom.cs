/*
 * Publishes the ampere units as static properties that forward to the Uom members of the same
 * name. It also gives this quantity a set of valid units and an abbreviation search. Both are
 * keyed by typeof(ElectricalCurrentUom), and the set itself lives in the shared
 * Uom.ValidUnitsByType dictionary rather than in this class. It is built lazily on first read, and
 * an assignment is seen by every later reader.
 */
using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements {
	public static class ElectricalCurrentUom {
		public static ISet<IUom> ValidUnits {
			// The getter returns the stored set by reference, not a copy, so adding to or removing
			// from it changes what later reads of ValidUnits return.
			get {
			    ISet<IUom> h;
			    // A missing key and a key that maps to null take the same path. The set is rebuilt
			    // from UomUtility.StaticUnits for this class and written back, so after ValidUnits
			    // = null the next read repopulates it.
			    if(Uom.ValidUnitsByType.TryGetValue(typeof(ElectricalCurrentUom), out h)) {
			        if(h != null) {
						return h;
			        } else {
						h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ElectricalCurrentUom)));
						Uom.ValidUnitsByType[typeof(ElectricalCurrentUom)] = h;
						return h;
			        }
				} else {
					h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ElectricalCurrentUom)));
					Uom.ValidUnitsByType[typeof(ElectricalCurrentUom)] = h;
					return h;
				}
			}
			set {
				Uom.ValidUnitsByType[typeof (ElectricalCurrentUom)] = value;
			}
		}

		/// <summary>
		/// The base unit comes first, then the twenty prefixed forms in alphabetical order of
		/// prefix, Atto to Zetta.
		/// </summary>
		public static IUom Ampere {
			get {
				return Uom.Ampere;
			}
		}

		public static IUom Attoampere {
			get {
				return Uom.Attoampere;
			}
		}

		public static IUom Centiampere {
			get {
				return Uom.Centiampere;
			}
		}

		public static IUom Decaampere {
			get {
				return Uom.Decaampere;
			}
		}

		public static IUom Deciampere {
			get {
				return Uom.Deciampere;
			}
		}

		public static IUom Exaampere {
			get {
				return Uom.Exaampere;
			}
		}

		public static IUom Femtoampere {
			get {
				return Uom.Femtoampere;
			}
		}

		public static IUom Gigaampere {
			get {
				return Uom.Gigaampere;
			}
		}

		public static IUom Hectoampere {
			get {
				return Uom.Hectoampere;
			}
		}

		public static IUom Kiloampere {
			get {
				return Uom.Kiloampere;
			}
		}

		public static IUom Megaampere {
			get {
				return Uom.Megaampere;
			}
		}

		public static IUom Microampere {
			get {
				return Uom.Microampere;
			}
		}

		public static IUom Milliampere {
			get {
				return Uom.Milliampere;
			}
		}

		public static IUom Nanoampere {
			get {
				return Uom.Nanoampere;
			}
		}

		public static IUom Petaampere {
			get {
				return Uom.Petaampere;
			}
		}

		public static IUom Picoampere {
			get {
				return Uom.Picoampere;
			}
		}

		public static IUom Teraampere {
			get {
				return Uom.Teraampere;
			}
		}

		public static IUom Yoctoampere {
			get {
				return Uom.Yoctoampere;
			}
		}

		public static IUom Yottaampere {
			get {
				return Uom.Yottaampere;
			}
		}

		public static IUom Zeptoampere {
			get {
				return Uom.Zeptoampere;
			}
		}

		public static IUom Zettaampere {
			get {
				return Uom.Zettaampere;
			}
		}

		/// <summary>
		/// Hands this class's Type to Uom along with the abbreviation, the same Type that
		/// ValidUnits uses as its dictionary key.
		/// </summary>
		public static IUom FindUnitWithAbbreviation(string unit) {
			return Uom.FindUnitWithAbbreviation(unit, typeof(ElectricalCurrentUom));
		}
	}
}
