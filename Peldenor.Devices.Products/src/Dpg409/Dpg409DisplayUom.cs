/*
 * Holds a fixed table of the display units the DPG409 can show, each row pairing a four-character
 * abbreviation with a numeric unit code, a standard pressure unit and a pressure reference. The
 * table is built once when the class is first used and is keyed by abbreviation; Dpg409Device
 * searches its values by Code to turn the device's display unit into a standard unit, and by
 * StandardUnit to go the other way.
 */
using System.Collections.Generic;
using System.Linq;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.Dpg409
{
    public class Dpg409DisplayUom
    {
        /// <summary>
        /// Twenty-four rows, four for each code from 0 to 5, one per pressure reference, with the
        /// last character of each abbreviation naming the reference. ToDictionary throws on a
        /// repeated abbreviation, which would make type initialization fail, so any new row needs a
        /// unique key.
        /// </summary>
        private static Dictionary<string, Dpg409DisplayUnitOfMeasure> stringToUnit =
            new List<Dpg409DisplayUnitOfMeasure>
            {
                new Dpg409DisplayUnitOfMeasure("PSIA", 0, PressureUom.Psi, PressureReference.Absolute),
                new Dpg409DisplayUnitOfMeasure("PSID",0, PressureUom.Psi, PressureReference.Differential),
                new Dpg409DisplayUnitOfMeasure("PSIG",0, PressureUom.Psi, PressureReference.Gauge),
                new Dpg409DisplayUnitOfMeasure("PSIV",0, PressureUom.Psi, PressureReference.Vacuum),
                new Dpg409DisplayUnitOfMeasure("H2OA",1, PressureUom.InchesOfWaterAt20C, PressureReference.Absolute),
                new Dpg409DisplayUnitOfMeasure("H2OD",1, PressureUom.InchesOfWaterAt20C, PressureReference.Differential),
                new Dpg409DisplayUnitOfMeasure("H2OG",1, PressureUom.InchesOfWaterAt20C, PressureReference.Gauge),
                new Dpg409DisplayUnitOfMeasure("H2OV",1, PressureUom.InchesOfWaterAt20C, PressureReference.Vacuum),
                new Dpg409DisplayUnitOfMeasure("\"HgA",2, PressureUom.InchesOfMercuryAt60F, PressureReference.Absolute),
                new Dpg409DisplayUnitOfMeasure("\"HgD",2, PressureUom.InchesOfMercuryAt60F, PressureReference.Differential),
                new Dpg409DisplayUnitOfMeasure("\"HgG",2, PressureUom.InchesOfMercuryAt60F, PressureReference.Gauge),
                new Dpg409DisplayUnitOfMeasure("\"HgV",2, PressureUom.InchesOfMercuryAt60F, PressureReference.Vacuum),
                new Dpg409DisplayUnitOfMeasure("hPaA",3, PressureUom.Hectopascal, PressureReference.Absolute),
                new Dpg409DisplayUnitOfMeasure("hPaD",3, PressureUom.Hectopascal, PressureReference.Differential),
                new Dpg409DisplayUnitOfMeasure("hPaG",3, PressureUom.Hectopascal, PressureReference.Gauge),
                new Dpg409DisplayUnitOfMeasure("hPaV",3, PressureUom.Hectopascal, PressureReference.Vacuum),
                new Dpg409DisplayUnitOfMeasure("barA",4, PressureUom.Bar, PressureReference.Absolute),
                new Dpg409DisplayUnitOfMeasure("barD",4, PressureUom.Bar, PressureReference.Differential),
                new Dpg409DisplayUnitOfMeasure("barG",4, PressureUom.Bar, PressureReference.Gauge),
                new Dpg409DisplayUnitOfMeasure("barV",4, PressureUom.Bar, PressureReference.Vacuum),
                new Dpg409DisplayUnitOfMeasure("mb A",5, PressureUom.Millibar, PressureReference.Absolute),
                new Dpg409DisplayUnitOfMeasure("mb D",5, PressureUom.Millibar, PressureReference.Differential),
                new Dpg409DisplayUnitOfMeasure("mb G",5, PressureUom.Millibar, PressureReference.Gauge),
                new Dpg409DisplayUnitOfMeasure("mb V",5, PressureUom.Millibar, PressureReference.Vacuum),
            }.ToDictionary(kv => kv.Abbreviation);

        /// <summary>
        /// Returns the shared dictionary instance itself, typed as IDictionary.
        /// </summary>
        public static IDictionary<string, Dpg409DisplayUnitOfMeasure> StringToUnit
        {
            get { return stringToUnit; }
        }

        /// <summary>
        /// Immutable row of the table; Code is the number Dpg409Device casts to and from
        /// DpgDisplayUnit, and Abbreviation is the dictionary key.
        /// </summary>
        public class Dpg409DisplayUnitOfMeasure
        {
            private readonly string abbreviation;
            private readonly int code;
            private readonly IUom standardUnit;
            private readonly PressureReference pressureReference;

            public Dpg409DisplayUnitOfMeasure(string abbreviation, int code, IUom standardUnit,
                PressureReference pressureReference)
            {
                this.abbreviation = abbreviation;
                this.code = code;
                this.standardUnit = standardUnit;
                this.pressureReference = pressureReference;
            }

            public string Abbreviation
            {
                get { return this.abbreviation; }
            }

            public int Code
            {
                get { return this.code; }
            }

            public IUom StandardUnit
            {
                get { return this.standardUnit; }
            }

            public PressureReference PressureReference
            {
                get { return this.pressureReference; }
            }
        }
    }
}
