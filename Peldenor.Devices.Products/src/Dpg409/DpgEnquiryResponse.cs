/*
 * Holds the four lines a device sends back to an enquiry: model, firmware version, output mode
 * text and pressure range text. The string-mode constructor also turns the mode into a
 * DpgOutputMode and splits the range into low and high numbers, a unit abbreviation and a
 * one-character modifier. The typed-mode constructor skips that parsing. Equality and hashing use
 * only the type, version, mode and raw range string, never the parsed fields.
 */
using System;

namespace Peldenor.Devices.Products.Dpg409
{
    public class DpgEnquiryResponse
    {
        private readonly string firmwareType;
        private readonly string firmwareVersion;
        private readonly DpgOutputMode outputMode;
        private readonly string pressureRange;
        private readonly double pressureLowRange;
        private readonly double pressureHighRange;
        private readonly string pressureUnitsAbbreviation;
        private readonly string pressureModifier;

        
        public DpgEnquiryResponse(string model, string firmwareVersion, string mode, string pressureRange)
        {
            this.firmwareType = model; 
            this.firmwareVersion = firmwareVersion;
            this.pressureRange = pressureRange;

            // The mode is upper-cased before matching, so "0-5v" becomes FiveVolts. Any text other
            // than the three listed forms throws FormatException.
            switch (mode.ToUpperInvariant())
            {
                case "4-20MA": this.outputMode = DpgOutputMode.Current; break;
                case "0-5V": this.outputMode = DpgOutputMode.FiveVolts; break;
                case "0-10V": this.outputMode = DpgOutputMode.TenVolts; break;
                default:
                    throw new FormatException("Unknown output mode, " + mode + ".");
            }

            // The range is split on spaces into at most four parts, and empty entries are dropped.
            // For example, "0 - 100 PSIG" gives ["0", "-", "100", "PSIG"]. The second token is
            // never read.
            var pRange = pressureRange.Split(new[] {' '}, 4, StringSplitOptions.RemoveEmptyEntries);

            this.pressureLowRange = double.Parse(pRange[0], System.Globalization.CultureInfo.InvariantCulture);
            this.pressureHighRange = double.Parse(pRange[2], System.Globalization.CultureInfo.InvariantCulture);
            // The last character of the fourth token becomes the modifier, and the rest becomes
            // the abbreviation. For example, "PSIG" gives "PSI" and "G". A range with fewer than
            // four tokens throws an index error.
            this.pressureUnitsAbbreviation = pRange[3].Substring(0, pRange[3].Length - 1);
            this.pressureModifier = pRange[3].Substring(pRange[3].Length - 1);
        }

        
        /// <summary>
        /// No range parsing happens here, so the low and high values stay 0 and the abbreviation
        /// and modifier stay null.
        /// </summary>
        public DpgEnquiryResponse(string model, string firmwareVersion, DpgOutputMode mode, string pressureRange)
        {
            this.firmwareType = model; 
            this.firmwareVersion = firmwareVersion;
            this.outputMode = mode;
            this.pressureRange = pressureRange;
        }

        
        public string FirmwareType { get { return firmwareType; } }

        
        public string FirmwareVersion { get { return firmwareVersion; } }

        
        public DpgOutputMode OutputMode { get { return outputMode; } }

        
        public string PressureRange { get { return pressureRange; } }

        
        public double PressureLowRange { get { return pressureLowRange; } }

        
        public double PressureHighRange { get { return pressureHighRange; } }

        
        public string PressureUnitsAbbreviation { get { return pressureUnitsAbbreviation; } }

        
        public string PressureModifier { get { return pressureModifier; } }

        public virtual bool Equals(DpgEnquiryResponse obj)
        {
            return this.firmwareType == obj.firmwareType
                && this.firmwareVersion == obj.firmwareVersion
                && this.outputMode == obj.outputMode
                && this.pressureRange == obj.pressureRange;
        }

        public override bool Equals(object obj)
        {
            var response = obj as DpgEnquiryResponse;
            // A DpgEnquiryResponse goes to the typed comparison. Any other object falls back to
            // object.Equals.
            if (response != null) return Equals(response);

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each property hash is folded in with multiplier 13, starting from 27. The
                // unchecked block lets overflow wrap instead of throwing.
                return (((27 * 13 + FirmwareType.GetHashCode()) * 13
                    + FirmwareVersion.GetHashCode()) * 13
                    + OutputMode.GetHashCode()) * 13
                    + PressureRange.GetHashCode();
            }
        }
    }
}
