/*
 * Gives the force units as static properties forwarding to Uom. They come in three groups: newton
 * with its twenty prefixed forms, gram-force with the same twenty prefixes, and three unprefixed
 * units. The valid-unit set for this quantity is kept in the shared Uom.ValidUnitsByType
 * dictionary under typeof(ForceUom). The first read builds it, later reads return that stored
 * object, and assignment swaps it. FindUnitWithAbbreviation passes the same Type to Uom, so the
 * set and the search share one key.
 */
using System.Collections.Generic;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements {
	public static class ForceUom {
		public static ISet<IUom> ValidUnits {
			// Returns the cached set itself, so a caller that removes, say, PoundForce from it
			// changes the set seen by every later reader of ForceUom.ValidUnits.
			get {
			    ISet<IUom> h;
			    if(Uom.ValidUnitsByType.TryGetValue(typeof(ForceUom), out h)) {
			        if(h != null) {
						return h;
			        } else {
						// An entry that exists but is null is treated like a missing one. A fresh
						// HashSet is built from UomUtility.StaticUnits(typeof(ForceUom)) and
						// stored over the null.
						h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ForceUom)));
						Uom.ValidUnitsByType[typeof(ForceUom)] = h;
						return h;
			        }
				} else {
					// No entry yet, as on the very first read. The set is built and cached here,
					// so the next read takes the non-null branch above.
					h = new HashSet<IUom>(UomUtility.StaticUnits(typeof(ForceUom)));
					Uom.ValidUnitsByType[typeof(ForceUom)] = h;
					return h;
				}
			}
			set {
				// Accepts any set, or null, and stores that reference without copying. Passing
				// null resets the entry so the next read rebuilds the default set.
				Uom.ValidUnitsByType[typeof (ForceUom)] = value;
			}
		}

		/// <summary>
		/// Newton and its prefixed variants, base first, then prefixes in alphabetical order from
		/// Atto to Zetta.
		/// </summary>
		public static IUom Newton {
			get {
				return Uom.Newton;
			}
		}

		public static IUom Attonewton {
			get {
				return Uom.Attonewton;
			}
		}

		public static IUom Centinewton {
			get {
				return Uom.Centinewton;
			}
		}

		public static IUom Decanewton {
			get {
				return Uom.Decanewton;
			}
		}

		public static IUom Decinewton {
			get {
				return Uom.Decinewton;
			}
		}

		public static IUom Exanewton {
			get {
				return Uom.Exanewton;
			}
		}

		public static IUom Femtonewton {
			get {
				return Uom.Femtonewton;
			}
		}

		public static IUom Giganewton {
			get {
				return Uom.Giganewton;
			}
		}

		public static IUom Hectonewton {
			get {
				return Uom.Hectonewton;
			}
		}

		public static IUom Kilonewton {
			get {
				return Uom.Kilonewton;
			}
		}

		public static IUom Meganewton {
			get {
				return Uom.Meganewton;
			}
		}

		public static IUom Micronewton {
			get {
				return Uom.Micronewton;
			}
		}

		public static IUom Millinewton {
			get {
				return Uom.Millinewton;
			}
		}

		public static IUom Nanonewton {
			get {
				return Uom.Nanonewton;
			}
		}

		public static IUom Petanewton {
			get {
				return Uom.Petanewton;
			}
		}

		public static IUom Piconewton {
			get {
				return Uom.Piconewton;
			}
		}

		public static IUom Teranewton {
			get {
				return Uom.Teranewton;
			}
		}

		public static IUom Yoctonewton {
			get {
				return Uom.Yoctonewton;
			}
		}

		public static IUom Yottanewton {
			get {
				return Uom.Yottanewton;
			}
		}

		public static IUom Zeptonewton {
			get {
				return Uom.Zeptonewton;
			}
		}

		public static IUom Zettanewton {
			get {
				return Uom.Zettanewton;
			}
		}

		/// <summary>
		/// The gram-force group follows the same pattern, with GramForce first and the twenty
		/// prefixed forms in the same alphabetical order as the newton group.
		/// </summary>
		public static IUom GramForce {
			get {
				return Uom.GramForce;
			}
		}

		public static IUom AttogramForce {
			get {
				return Uom.AttogramForce;
			}
		}

		public static IUom CentigramForce {
			get {
				return Uom.CentigramForce;
			}
		}

		public static IUom DecagramForce {
			get {
				return Uom.DecagramForce;
			}
		}

		public static IUom DecigramForce {
			get {
				return Uom.DecigramForce;
			}
		}

		public static IUom ExagramForce {
			get {
				return Uom.ExagramForce;
			}
		}

		public static IUom FemtogramForce {
			get {
				return Uom.FemtogramForce;
			}
		}

		public static IUom GigagramForce {
			get {
				return Uom.GigagramForce;
			}
		}

		public static IUom HectogramForce {
			get {
				return Uom.HectogramForce;
			}
		}

		public static IUom KilogramForce {
			get {
				return Uom.KilogramForce;
			}
		}

		public static IUom MegagramForce {
			get {
				return Uom.MegagramForce;
			}
		}

		public static IUom MicrogramForce {
			get {
				return Uom.MicrogramForce;
			}
		}

		public static IUom MilligramForce {
			get {
				return Uom.MilligramForce;
			}
		}

		public static IUom NanogramForce {
			get {
				return Uom.NanogramForce;
			}
		}

		public static IUom PetagramForce {
			get {
				return Uom.PetagramForce;
			}
		}

		public static IUom PicogramForce {
			get {
				return Uom.PicogramForce;
			}
		}

		public static IUom TeragramForce {
			get {
				return Uom.TeragramForce;
			}
		}

		public static IUom YoctogramForce {
			get {
				return Uom.YoctogramForce;
			}
		}

		public static IUom YottagramForce {
			get {
				return Uom.YottagramForce;
			}
		}

		public static IUom ZeptogramForce {
			get {
				return Uom.ZeptogramForce;
			}
		}

		public static IUom ZettagramForce {
			get {
				return Uom.ZettagramForce;
			}
		}

		/// <summary>
		/// These three close the list and have no prefixed variants.
		/// </summary>
		public static IUom PoundForce {
			get {
				return Uom.PoundForce;
			}
		}

		public static IUom OunceForce {
			get {
				return Uom.OunceForce;
			}
		}

		public static IUom MetricTonForce {
			get {
				return Uom.MetricTonForce;
			}
		}

		/// <summary>
		/// The abbreviation and typeof(ForceUom) go to Uom together. This is the same Type that
		/// ValidUnits uses as its key.
		/// </summary>
		public static IUom FindUnitWithAbbreviation(string unit) {
			return Uom.FindUnitWithAbbreviation(unit, typeof(ForceUom));
		}
	}
}
