/*
 * Contract for a unit: a primary abbreviation, other accepted abbreviations, and equality between
 * units.
 */
using System;
using System.Collections.Generic;

namespace Peldenor.Measurements {
    public interface IUom : IEquatable<IUom> {
        string Abbreviation { get; }
        IEnumerable<string> AlternateAbbreviations { get; }
    }
}
