/*
 * Maps the unit abbreviations that the transducer reports, as read by ReadUnits, to a number, a
 * standard unit and a pressure reference. The table is built once, when the type is first used, by
 * turning a list into a dictionary keyed by abbreviation. Lookups use the default string comparer,
 * so a key matches only with the same case and spacing, for example "PSI G". Several abbreviations
 * map to the same code, so the code alone does not identify the abbreviation.
 */
using System.Collections.Generic;
using System.Linq;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.PX409Usbh
{
    public static class PX409UsbhUom
    {
        /// <summary>
        /// ToDictionary throws ArgumentException if two entries share an abbreviation, and during
        /// type initialization that surfaces as TypeInitializationException on first use. Any entry
        /// added here must therefore have a new key.
        /// </summary>
        private static Dictionary<string, PX409UsbhUnit> stringToUnit = new List<PX409UsbhUnit>
            {
                new PX409UsbhUnit("PSI G", 7, Uom.Psi, PressureReference.Gauge),
                new PX409UsbhUnit("PSI A", 8, Uom.Psi, PressureReference.Absolute),
                new PX409UsbhUnit("PSI D", 9, Uom.Psi, PressureReference.Differential),
                new PX409UsbhUnit("PSI V", 10, Uom.Psi, PressureReference.Vacuum),
                new PX409UsbhUnit("in-H2O", 11, Uom.InchesOfWaterAt4C, PressureReference.Gauge),
                new PX409UsbhUnit("in-H2O G", 11, Uom.InchesOfWaterAt4C, PressureReference.Gauge),
                new PX409UsbhUnit("in-Hg A", 12, Uom.InchesOfMercuryAt60F, PressureReference.Absolute),
                new PX409UsbhUnit("hPa", 13, Uom.Hectopascal, PressureReference.Absolute),
                new PX409UsbhUnit("hPa A", 13, Uom.Hectopascal, PressureReference.Absolute),
                new PX409UsbhUnit("in-H2O D", 14, Uom.InchesOfWaterAt4C, PressureReference.Differential),
                new PX409UsbhUnit("in-H20 D", 14, Uom.InchesOfWaterAt4C, PressureReference.Differential),
                new PX409UsbhUnit("bar G", 15, Uom.Bar, PressureReference.Gauge),
                new PX409UsbhUnit("bar A", 16, Uom.Bar, PressureReference.Absolute),
                new PX409UsbhUnit("bar D", 17, Uom.Bar, PressureReference.Differential),
                new PX409UsbhUnit("bar V", 18, Uom.Bar, PressureReference.Vacuum),
                new PX409UsbhUnit("mb G", 19, Uom.Millibar, PressureReference.Gauge),
                new PX409UsbhUnit("mb A", 20, Uom.Millibar, PressureReference.Absolute),
                new PX409UsbhUnit("mb D", 21, Uom.Millibar, PressureReference.Differential),
                new PX409UsbhUnit("mb V", 22, Uom.Millibar, PressureReference.Vacuum),
                new PX409UsbhUnit("in-H2O A", 23, Uom.InchesOfWaterAt4C, PressureReference.Absolute),
                new PX409UsbhUnit("in-H2O V", 24, Uom.InchesOfWaterAt4C, PressureReference.Vacuum),
                new PX409UsbhUnit("torr G", 25, Uom.Torr, PressureReference.Gauge),
                new PX409UsbhUnit("torr A", 26, Uom.Torr, PressureReference.Absolute),
                new PX409UsbhUnit("torr D", 27, Uom.Torr, PressureReference.Differential),
                new PX409UsbhUnit("torr V", 28, Uom.Torr, PressureReference.Vacuum),
                new PX409UsbhUnit("ft-H2O G", 29, Uom.FeetOfWaterAt4C, PressureReference.Gauge),
                new PX409UsbhUnit("ft-H2O A", 30, Uom.FeetOfWaterAt4C, PressureReference.Absolute),
                new PX409UsbhUnit("ft-H2O D", 31, Uom.FeetOfWaterAt4C, PressureReference.Differential),
                new PX409UsbhUnit("ft-H2O V", 32, Uom.FeetOfWaterAt4C, PressureReference.Vacuum),
                new PX409UsbhUnit("kPa G", 33, Uom.Kilopascal, PressureReference.Gauge),
                new PX409UsbhUnit("kPa A", 34, Uom.Kilopascal, PressureReference.Absolute),
                new PX409UsbhUnit("kPa D", 35, Uom.Kilopascal, PressureReference.Differential),
                new PX409UsbhUnit("kPa V", 36, Uom.Kilopascal, PressureReference.Vacuum),
                new PX409UsbhUnit("hPa G", 37, Uom.Hectopascal, PressureReference.Gauge),
                new PX409UsbhUnit("hPa D", 38, Uom.Hectopascal, PressureReference.Differential),
                new PX409UsbhUnit("hPa V", 39, Uom.Hectopascal, PressureReference.Vacuum),
                new PX409UsbhUnit("in-Hg G", 40, Uom.InchesOfMercuryAt60F, PressureReference.Gauge),
                new PX409UsbhUnit("in-Hg D", 41, Uom.InchesOfMercuryAt60F, PressureReference.Differential),
                new PX409UsbhUnit("in-Hg V", 42, Uom.InchesOfMercuryAt60F, PressureReference.Vacuum),
                new PX409UsbhUnit("mmHg G", 43, Uom.MillimetersOfMercuryAt60F, PressureReference.Gauge),
                new PX409UsbhUnit("mmHg A", 44, Uom.MillimetersOfMercuryAt60F, PressureReference.Absolute),
                new PX409UsbhUnit("mmHg D", 45, Uom.MillimetersOfMercuryAt60F, PressureReference.Differential),
                new PX409UsbhUnit("mmHg V", 46, Uom.MillimetersOfMercuryAt60F, PressureReference.Vacuum),
            }.ToDictionary(kv => kv.Abbreviation);

        /// <summary>
        /// The same dictionary instance is returned on every call, so a change made through the
        /// IDictionary interface is seen by all callers, including
        /// PX409UsbhProtocol.AvailableUnits.
        /// </summary>
        public static IDictionary<string, PX409UsbhUnit> StringToUnit
        {
            get
            {
                return stringToUnit;
            }
        }

        /// <summary>
        /// Holds one table entry: its abbreviation, a code that other abbreviations may share, the
        /// standard unit and the pressure reference. All four values are set by the constructor and
        /// cannot change afterwards.
        /// </summary>
        public class PX409UsbhUnit
        {
            private readonly string abbreviation;
            private readonly int code;
            private readonly IUom standardUnit;
            private readonly PressureReference pressureReference;

            public PX409UsbhUnit(string abbreviation, int code, IUom standardUnit, PressureReference pressureReference)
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
