/*
 * Exposes the volt units as static forwarding properties over Uom. It also keeps a valid-unit set
 * for this quantity in the shared Uom.ValidUnitsByType dictionary under
 * typeof(ElectricalVoltageUom). A read creates that set on demand, and a write replaces it.
 * FindUnitWithAbbreviation hands the same Type to Uom.
 */
using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements {
	public static class ElectricalVoltageUom {
		public static ISet<IUom> ValidUnits {
			// Building through a HashSet collapses any unit that StaticUnits yields more than once
			// into a single entry, by the units' Equals and GetHashCode.
			get {
			    ISet<IUom> h;
			    if(Uom.ValidUnitsByType.TryGetValue(typeof(ElectricalVoltageUom), out h)) {
			        if(h != null) {
						return h;
			        } else {
						// Taken when the dictionary holds the key with a null value. The set is
						// then recreated and stored just as when the key is absent.
						h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ElectricalVoltageUom)));
						Uom.ValidUnitsByType[typeof(ElectricalVoltageUom)] = h;
						return h;
			        }
				} else {
					h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ElectricalVoltageUom)));
					Uom.ValidUnitsByType[typeof(ElectricalVoltageUom)] = h;
					return h;
				}
			}
			set {
				// Writes straight into the shared dictionary. A null value here makes the next
				// read rebuild the default set, while a non-null set is returned as given.
				Uom.ValidUnitsByType[typeof (ElectricalVoltageUom)] = value;
			}
		}

		/// <summary>
		/// Volt comes first, followed by the twenty SI-prefixed volts sorted by prefix name.
		/// </summary>
		public static IUom Volt {
			get {
				return Uom.Volt;
			}
		}

		public static IUom Attovolt {
			get {
				return Uom.Attovolt;
			}
		}

		public static IUom Centivolt {
			get {
				return Uom.Centivolt;
			}
		}

		public static IUom Decavolt {
			get {
				return Uom.Decavolt;
			}
		}

		public static IUom Decivolt {
			get {
				return Uom.Decivolt;
			}
		}

		public static IUom Exavolt {
			get {
				return Uom.Exavolt;
			}
		}

		public static IUom Femtovolt {
			get {
				return Uom.Femtovolt;
			}
		}

		public static IUom Gigavolt {
			get {
				return Uom.Gigavolt;
			}
		}

		public static IUom Hectovolt {
			get {
				return Uom.Hectovolt;
			}
		}

		public static IUom Kilovolt {
			get {
				return Uom.Kilovolt;
			}
		}

		public static IUom Megavolt {
			get {
				return Uom.Megavolt;
			}
		}

		public static IUom Microvolt {
			get {
				return Uom.Microvolt;
			}
		}

		public static IUom Millivolt {
			get {
				return Uom.Millivolt;
			}
		}

		public static IUom Nanovolt {
			get {
				return Uom.Nanovolt;
			}
		}

		public static IUom Petavolt {
			get {
				return Uom.Petavolt;
			}
		}

		public static IUom Picovolt {
			get {
				return Uom.Picovolt;
			}
		}

		public static IUom Teravolt {
			get {
				return Uom.Teravolt;
			}
		}

		public static IUom Yoctovolt {
			get {
				return Uom.Yoctovolt;
			}
		}

		public static IUom Yottavolt {
			get {
				return Uom.Yottavolt;
			}
		}

		public static IUom Zeptovolt {
			get {
				return Uom.Zeptovolt;
			}
		}

		public static IUom Zettavolt {
			get {
				return Uom.Zettavolt;
			}
		}

		/// <summary>
		/// Delegates to Uom with this class's Type, keeping the lookup tied to this quantity just
		/// as the ValidUnits key is.
		/// </summary>
		public static IUom FindUnitWithAbbreviation(string unit) {
			return Uom.FindUnitWithAbbreviation(unit, typeof(ElectricalVoltageUom));
		}
	}
}
