/*
 * Maps the inline device's text unit abbreviations to unit records. Each record pairs an
 * abbreviation with an integer code, a unit from the measurements library and, for pressure units
 * only, a pressure reference. The table is built once, when the class is first used, by listing
 * InlineUsbhUnit records and keying them by their Abbreviation. It is then read through
 * StringToUnit: a caller looks up an abbreviation and reads the code and standard unit from the
 * record it gets back.
 */
namespace Peldenor.Devices.Products.InlineUsbh
{
    using Peldenor.Devices;
    using Peldenor.Measurements;
    using System.Collections.Generic;
    using System.Linq;

    public static class InlineUsbhUom
    {
        #region Fields

        /// <summary>
        /// ToDictionary uses the default string comparer, so lookups are exact and case-sensitive:
        /// "psi g" or "PSI  G" finds nothing. A repeated abbreviation would make ToDictionary throw
        /// while the type initializes, leaving the whole class unusable, so each new entry needs a
        /// unique abbreviation. Codes need not be unique: "in-H2O" and "in-H2O G" both carry 11,
        /// and "hPa" and "hPa A" both carry 13, so a search by code can match two entries. Force
        /// and torque entries use the three-argument constructor and so have no pressure reference.
        /// </summary>
        private static Dictionary<string, InlineUsbhUnit> stringToUnit = new List<InlineUsbhUnit> 
        {
            new InlineUsbhUnit("PSI G", 7, Peldenor.Measurements.Uom.Psi, PressureReference.Gauge),
            new InlineUsbhUnit("PSI A", 8, Peldenor.Measurements.Uom.Psi, PressureReference.Absolute),
            new InlineUsbhUnit("PSI D", 9, Peldenor.Measurements.Uom.Psi, PressureReference.Differential),
            new InlineUsbhUnit("PSI V", 10, Peldenor.Measurements.Uom.Psi, PressureReference.SealedDifferential),
            new InlineUsbhUnit("in-H2O", 11, Peldenor.Measurements.Uom.InchesOfWaterAt4C, PressureReference.Gauge),
            new InlineUsbhUnit("in-H2O G", 11, Peldenor.Measurements.Uom.InchesOfWaterAt4C, PressureReference.Gauge),
            new InlineUsbhUnit("in-Hg A", 12, Peldenor.Measurements.Uom.InchesOfMercuryAt60F, PressureReference.Absolute),
            new InlineUsbhUnit("hPa", 13, Peldenor.Measurements.Uom.Hectopascal, PressureReference.Absolute),
            new InlineUsbhUnit("hPa A", 13, Peldenor.Measurements.Uom.Hectopascal, PressureReference.Absolute),
            new InlineUsbhUnit("in-H2O D", 14, Peldenor.Measurements.Uom.InchesOfWaterAt4C, PressureReference.Differential),
            new InlineUsbhUnit("bar G", 15, Peldenor.Measurements.Uom.Bar, PressureReference.Gauge),
            new InlineUsbhUnit("bar A", 16, Peldenor.Measurements.Uom.Bar, PressureReference.Absolute),
            new InlineUsbhUnit("bar D", 17, Peldenor.Measurements.Uom.Bar, PressureReference.Differential),
            new InlineUsbhUnit("bar V", 18, Peldenor.Measurements.Uom.Bar, PressureReference.SealedDifferential),
            new InlineUsbhUnit("mb G", 19, Peldenor.Measurements.Uom.Millibar, PressureReference.Gauge),
            new InlineUsbhUnit("mb A", 20, Peldenor.Measurements.Uom.Millibar, PressureReference.Absolute),
            new InlineUsbhUnit("mb D", 21, Peldenor.Measurements.Uom.Millibar, PressureReference.Differential),
            new InlineUsbhUnit("mb V", 22, Peldenor.Measurements.Uom.Millibar, PressureReference.SealedDifferential),
            new InlineUsbhUnit("in-H2O A", 23, Peldenor.Measurements.Uom.InchesOfWaterAt4C, PressureReference.Absolute),
            new InlineUsbhUnit("in-H2O V", 24, Peldenor.Measurements.Uom.InchesOfWaterAt4C, PressureReference.SealedDifferential),
            new InlineUsbhUnit("torr G", 25, Peldenor.Measurements.Uom.Torr, PressureReference.Gauge),
            new InlineUsbhUnit("torr A", 26, Peldenor.Measurements.Uom.Torr, PressureReference.Absolute),
            new InlineUsbhUnit("torr D", 27, Peldenor.Measurements.Uom.Torr, PressureReference.Differential),
            new InlineUsbhUnit("torr V", 28, Peldenor.Measurements.Uom.Torr, PressureReference.SealedDifferential),
            new InlineUsbhUnit("ft-H2O G", 29, Peldenor.Measurements.Uom.FeetOfWaterAt4C, PressureReference.Gauge),
            new InlineUsbhUnit("ft-H2O A", 30, Peldenor.Measurements.Uom.FeetOfWaterAt4C, PressureReference.Absolute),
            new InlineUsbhUnit("ft-H2O D", 31, Peldenor.Measurements.Uom.FeetOfWaterAt4C, PressureReference.Differential),
            new InlineUsbhUnit("ft-H2O V", 32, Peldenor.Measurements.Uom.FeetOfWaterAt4C, PressureReference.SealedDifferential),
            new InlineUsbhUnit("kPa G", 33, Peldenor.Measurements.Uom.Kilopascal, PressureReference.Gauge),
            new InlineUsbhUnit("kPa A", 34, Peldenor.Measurements.Uom.Kilopascal, PressureReference.Absolute),
            new InlineUsbhUnit("kPa D", 35, Peldenor.Measurements.Uom.Kilopascal, PressureReference.Differential),
            new InlineUsbhUnit("kPa V", 36, Peldenor.Measurements.Uom.Kilopascal, PressureReference.SealedDifferential),
            new InlineUsbhUnit("hPa G", 37, Peldenor.Measurements.Uom.Hectopascal, PressureReference.Gauge),
            new InlineUsbhUnit("hPa D", 38, Peldenor.Measurements.Uom.Hectopascal, PressureReference.Differential),
            new InlineUsbhUnit("hPa V", 39, Peldenor.Measurements.Uom.Hectopascal, PressureReference.SealedDifferential),
            new InlineUsbhUnit("in-Hg G", 40, Peldenor.Measurements.Uom.InchesOfMercuryAt60F, PressureReference.Gauge),
            new InlineUsbhUnit("in-Hg D", 41, Peldenor.Measurements.Uom.InchesOfMercuryAt60F, PressureReference.Differential),
            new InlineUsbhUnit("in-Hg V", 42, Peldenor.Measurements.Uom.InchesOfMercuryAt60F, PressureReference.SealedDifferential),
            new InlineUsbhUnit("mmHg G", 43, Peldenor.Measurements.Uom.MillimetersOfMercuryAt60F, PressureReference.Gauge),
            new InlineUsbhUnit("mmHg A", 44, Peldenor.Measurements.Uom.MillimetersOfMercuryAt60F, PressureReference.Absolute),
            new InlineUsbhUnit("mmHg D", 45, Peldenor.Measurements.Uom.MillimetersOfMercuryAt60F, PressureReference.Differential),
            new InlineUsbhUnit("mmHg V", 46, Peldenor.Measurements.Uom.MillimetersOfMercuryAt60F, PressureReference.SealedDifferential),
            new InlineUsbhUnit("lb", 63, Uom.PoundForce),
            new InlineUsbhUnit("oz", 64, Uom.OunceForce),
            new InlineUsbhUnit("N", 65, Uom.Newton),
            new InlineUsbhUnit("kN", 66, Uom.Kilonewton),
            new InlineUsbhUnit("g", 67, Uom.GramForce),
            new InlineUsbhUnit("kg", 68, Uom.KilogramForce),
            new InlineUsbhUnit("MT", 69, Uom.MetricTonForce),
            new InlineUsbhUnit("in-lb", 82, Uom.PoundForceInch),
            new InlineUsbhUnit("in-oz", 83, Uom.OunceForceInch),
            new InlineUsbhUnit("N-m", 84, Uom.NewtonMeter)
        }.ToDictionary(kv => kv.Abbreviation);
        #endregion

        #region Properties 

        /// <summary>
        /// Returns the one dictionary built at type initialization, not a copy, so every caller
        /// works with the same instance. Reading a missing abbreviation through the indexer raises
        /// KeyNotFoundException, while TryGetValue returns false instead.
        /// </summary>
        public static IDictionary<string, InlineUsbhUnit> StringToUnit
        {
            get
            {
                return stringToUnit;
            }
        }
        #endregion

        #region Constructors and Destructors 

        #endregion

        #region Public Methods 

        #endregion

        #region Non-Public Methods 

        #endregion

        #region Classes

        /// <summary>
        /// Holds one row of the table. All four values are set in the constructor and only read
        /// afterwards, since every field is readonly.
        /// </summary>
        public class InlineUsbhUnit
        {
            #region Fields

            private readonly string abbreviation;

            private readonly int code;
            
            private readonly IUom standardUnit;

            /// <summary>
            /// Nullable so that units without a pressure meaning, such as force and torque units,
            /// can carry no reference. Every pressure entry in the table sets it.
            /// </summary>
            private readonly PressureReference? pressureReference;
            #endregion

            #region Constructors and Destructors

            /// <summary>
            /// Chains to the four-argument constructor with a null pressure reference, for units
            /// that are not pressures.
            /// </summary>
            public InlineUsbhUnit(string abbreviation, int code, IUom standardUnit)
                : this(abbreviation, code, standardUnit, null)
            {
            }

            /// <summary>
            /// Stores the arguments as given, with no checks. A null abbreviation would fail only
            /// later, when the table keys on it, because Dictionary rejects null keys.
            /// </summary>
            public InlineUsbhUnit(string abbreviation, int code, IUom standardUnit, PressureReference? pressureReference)
            {
                this.abbreviation = abbreviation;
                this.code = code;
                this.standardUnit = standardUnit;
                this.pressureReference = pressureReference;
            }
            #endregion

            #region Properties

            public string Abbreviation
            {
                get
                {
                    return this.abbreviation;
                }
            }

            /// <summary>
            /// Example: StringToUnit["bar A"].Code gives 16, and that record's StandardUnit is
            /// Uom.Bar with PressureReference.Absolute.
            /// </summary>
            public int Code
            {
                get
                {
                    return this.code;
                }
            }

            /// <summary>
            /// Several abbreviations that differ only by pressure reference share the same unit.
            /// For example, Uom.Bar backs "bar G", "bar A", "bar D" and "bar V", so the unit alone
            /// does not identify an entry.
            /// </summary>
            public IUom StandardUnit
            {
                get
                {
                    return this.standardUnit;
                }
            }

            /// <summary>
            /// Null for entries built with the three-argument constructor, so code that branches on
            /// the pressure type has to test HasValue before reading Value.
            /// </summary>
            public PressureReference? PressureReference
            {
                get
                {
                    return this.pressureReference;
                }
            }
            #endregion

            #region Public Methods

            #endregion

            #region Non-Public Methods
            #endregion
        }
        #endregion
    }
}
