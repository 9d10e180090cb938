/*
 * Attaches a resource key to an enum field or property; Measurement.GetAbbreviation reads this key
 * from an EngineeringUnit field to look up a localized display abbreviation.
 */
using System;

namespace Peldenor.Cake.Measures {
    [AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class LocalizedAbbreviationNameAttribute : Attribute {
        private readonly string localizedStringName;

        public LocalizedAbbreviationNameAttribute(string localizedStringName) {
            this.localizedStringName = localizedStringName;
        }

        public string LocalizedStringName { get { return localizedStringName; } }
        /// <summary>
        /// Looks the key up on every read using the current UI culture, because no culture is
        /// passed and Resources.Culture is ignored; a key missing from the resources gives null.
        /// </summary>
        public string GetLocalizedAbbreviation { get { return global::Peldenor.Cake.Properties.Resources.ResourceManager.GetString(localizedStringName); } }
    }
}
