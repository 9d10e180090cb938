/*
 * Exposes the length units as static properties forwarding to Uom: meter with twenty prefixed
 * forms, plus foot and inch. The valid-unit set for this quantity is cached in the shared
 * Uom.ValidUnitsByType dictionary under typeof(LengthUom). It is created on first read and can be
 * replaced by assignment. The abbreviation search reuses that Type.
 */
using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements {
	public static class LengthUom {
		public static ISet<IUom> ValidUnits {
			// Each read returns the stored set, not a copy. If, for example, Foot is removed from
			// it, later reads of LengthUom.ValidUnits no longer contain Foot.
			get {
			    ISet<IUom> h;
			    if(Uom.ValidUnitsByType.TryGetValue(typeof(LengthUom), out h)) {
			        if(h != null) {
						return h;
			        } else {
						// A key present with a null value, such as after ValidUnits = null, is
						// rebuilt from UomUtility.StaticUnits the same way as a missing key.
						h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(LengthUom)));
						Uom.ValidUnitsByType[typeof(LengthUom)] = h;
						return h;
			        }
				} else {
					h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(LengthUom)));
					Uom.ValidUnitsByType[typeof(LengthUom)] = h;
					return h;
				}
			}
			set {
				// Whatever set is assigned, null included, is stored as is.
				Uom.ValidUnitsByType[typeof (LengthUom)] = value;
			}
		}

		/// <summary>
		/// Meter first, then its prefixed forms sorted by prefix from Atto to Zetta.
		/// </summary>
		public static IUom Meter {
			get {
				return Uom.Meter;
			}
		}

		public static IUom Attometer {
			get {
				return Uom.Attometer;
			}
		}

		public static IUom Centimeter {
			get {
				return Uom.Centimeter;
			}
		}

		public static IUom Decameter {
			get {
				return Uom.Decameter;
			}
		}

		public static IUom Decimeter {
			get {
				return Uom.Decimeter;
			}
		}

		public static IUom Exameter {
			get {
				return Uom.Exameter;
			}
		}

		public static IUom Femtometer {
			get {
				return Uom.Femtometer;
			}
		}

		public static IUom Gigameter {
			get {
				return Uom.Gigameter;
			}
		}

		public static IUom Hectometer {
			get {
				return Uom.Hectometer;
			}
		}

		public static IUom Kilometer {
			get {
				return Uom.Kilometer;
			}
		}

		public static IUom Megameter {
			get {
				return Uom.Megameter;
			}
		}

		public static IUom Micrometer {
			get {
				return Uom.Micrometer;
			}
		}

		public static IUom Millimeter {
			get {
				return Uom.Millimeter;
			}
		}

		public static IUom Nanometer {
			get {
				return Uom.Nanometer;
			}
		}

		public static IUom Petameter {
			get {
				return Uom.Petameter;
			}
		}

		public static IUom Picometer {
			get {
				return Uom.Picometer;
			}
		}

		public static IUom Terameter {
			get {
				return Uom.Terameter;
			}
		}

		public static IUom Yoctometer {
			get {
				return Uom.Yoctometer;
			}
		}

		public static IUom Yottameter {
			get {
				return Uom.Yottameter;
			}
		}

		public static IUom Zeptometer {
			get {
				return Uom.Zeptometer;
			}
		}

		public static IUom Zettameter {
			get {
				return Uom.Zettameter;
			}
		}

		/// <summary>
		/// Foot and Inch are the only unprefixed units here besides Meter.
		/// </summary>
		public static IUom Foot {
			get {
				return Uom.Foot;
			}
		}

		public static IUom Inch {
			get {
				return Uom.Inch;
			}
		}

		/// <summary>
		/// Gives Uom this class's Type with the abbreviation, the same Type used as the ValidUnits
		/// key.
		/// </summary>
		public static IUom FindUnitWithAbbreviation(string unit) {
			return Uom.FindUnitWithAbbreviation(unit, typeof(LengthUom));
		}
	}
}
