/*
 * Maps the unit strings a PX409 USB transducer reports to a standard unit of measure and a
 * pressure reference. A single static dictionary, built once when the class is first used, is
 * keyed by abbreviation with case-insensitive invariant comparison, so "psig" and "PSIG" find the
 * same entry. PX409UsbDevice passes its Units reply straight into this table to get Uom and
 * PressureReference. Every string the device can report must therefore appear here exactly as
 * sent, apart from case. Each entry is a read-only PX409UsbUnit carrying the abbreviation, a
 * numeric code, the unit and the reference.
 */
namespace Peldenor.Devices.Products.PX409Usb
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Peldenor.Measurements;

  /// <summary>
  /// Static, with the table as its only state, so every device instance shares one lookup.
  /// </summary>
  public static class PX409UsbUom
  {
    /// <summary>
    /// Built as a list and then converted, so list order has no effect on lookups. ToDictionary
    /// throws if two abbreviations are equal ignoring case, which would fail the static initializer
    /// and make later uses of the class throw TypeInitializationException. Codes are not unique:
    /// "in-H2O" and "in-H2O G" both carry 11 as inches of water at 4 C gauge, and "hPa" and "hPa A"
    /// both carry 13 as absolute hectopascal. Each key containing a space depends on ReadUnits
    /// keeping that space.
    /// </summary>
    private static Dictionary<string, PX409UsbUnit> stringToUnit = new List<PX409UsbUnit>
                                                                   {
                                                                     new PX409UsbUnit(
                                                                       "PSIG",
                                                                       7,
                                                                       Uom.Psi,
                                                                       PressureReference.Gauge),
                                                                     new PX409UsbUnit(
                                                                       "PSIA",
                                                                       8,
                                                                       Uom.Psi,
                                                                       PressureReference.Absolute),
                                                                     new PX409UsbUnit(
                                                                       "PSID",
                                                                       9,
                                                                       Uom.Psi,
                                                                       PressureReference.Differential),
                                                                     new PX409UsbUnit(
                                                                       "PSIV",
                                                                       10,
                                                                       Uom.Psi,
                                                                       PressureReference.Vacuum),
                                                                     new PX409UsbUnit(
                                                                       "in-H2O",
                                                                       11,
                                                                       Uom.InchesOfWaterAt4C,
                                                                       PressureReference.Gauge),
                                                                     new PX409UsbUnit(
                                                                       "in-H2O G",
                                                                       11,
                                                                       Uom.InchesOfWaterAt4C,
                                                                       PressureReference.Gauge),
                                                                     new PX409UsbUnit(
                                                                       "in-Hg A",
                                                                       12,
                                                                       Uom.InchesOfMercuryAt60F,
                                                                       PressureReference.Absolute),
                                                                     new PX409UsbUnit(
                                                                       "hPa",
                                                                       13,
                                                                       Uom.Hectopascal,
                                                                       PressureReference.Absolute),
                                                                     new PX409UsbUnit(
                                                                       "hPa A",
                                                                       13,
                                                                       Uom.Hectopascal,
                                                                       PressureReference.Absolute),
                                                                     new PX409UsbUnit(
                                                                       "in-H2O D",
                                                                       14,
                                                                       Uom.InchesOfWaterAt4C,
                                                                       PressureReference.Differential),
                                                                     new PX409UsbUnit(
                                                                       "bar G",
                                                                       15,
                                                                       Uom.Bar,
                                                                       PressureReference.Gauge),
                                                                     new PX409UsbUnit(
                                                                       "bar A",
                                                                       16,
                                                                       Uom.Bar,
                                                                       PressureReference.Absolute),
                                                                     new PX409UsbUnit(
                                                                       "bar D",
                                                                       17,
                                                                       Uom.Bar,
                                                                       PressureReference.Differential),
                                                                     new PX409UsbUnit(
                                                                       "bar V",
                                                                       18,
                                                                       Uom.Bar,
                                                                       PressureReference.Vacuum),
                                                                     new PX409UsbUnit(
                                                                       "mb G",
                                                                       19,
                                                                       Uom.Millibar,
                                                                       PressureReference.Gauge),
                                                                     new PX409UsbUnit(
                                                                       "mb A",
                                                                       20,
                                                                       Uom.Millibar,
                                                                       PressureReference.Absolute),
                                                                     new PX409UsbUnit(
                                                                       "mb D",
                                                                       21,
                                                                       Uom.Millibar,
                                                                       PressureReference.Differential),
                                                                     new PX409UsbUnit(
                                                                       "mb V",
                                                                       22,
                                                                       Uom.Millibar,
                                                                       PressureReference.Vacuum)
                                                                   }
                                                                   .ToDictionary(
                                                                     kv => kv.Abbreviation,
                                                                     StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Returns the shared dictionary itself, not a copy, so any change made through it affects
    /// every later lookup; the indexer throws KeyNotFoundException for an unknown unit, while
    /// TryGetValue lets a caller handle one.
    /// </summary>
    public static IDictionary<string, PX409UsbUnit> StringToUnit
    {
      get { return stringToUnit; }
    }

    /// <summary>
    /// One table entry: every field is readonly and set once in the constructor, and each property
    /// returns its field unchanged.
    /// </summary>
    public class PX409UsbUnit
    {
      /// <summary>
      /// Also serves as the dictionary key, so it must match the device's unit text apart from
      /// case.
      /// </summary>
      private readonly string abbreviation;

      /// <summary>
      /// Carried with the entry but read by no lookup here, and shared by more than one entry in
      /// the table.
      /// </summary>
      private readonly int code;

      /// <summary>
      /// The IUom that PX409UsbDevice hands to each Pressure it builds; several entries reference
      /// the same unit, e.g. all four psi entries use Uom.Psi.
      /// </summary>
      private readonly IUom standardUnit;

      /// <summary>
      /// Gauge, Absolute, Differential or Vacuum in this table; it is what separates entries
      /// sharing a unit, such as "bar G" and "bar A".
      /// </summary>
      private readonly PressureReference pressureReference;

      /// <summary>
      /// No validation: values are stored as given, and a null abbreviation would make ToDictionary
      /// throw while the table is being built.
      /// </summary>
      public PX409UsbUnit(
        string abbreviation,
        int code,
        IUom standardUnit,
        PressureReference pressureReference)
      {
        this.abbreviation = abbreviation;
        this.code = code;
        this.standardUnit = standardUnit;
        this.pressureReference = pressureReference;
      }

      /// <summary>
      /// Used as the key selector when the table is built.
      /// </summary>
      public string Abbreviation
      {
        get { return this.abbreviation; }
      }

      public int Code
      {
        get { return this.code; }
      }

      /// <summary>
      /// Returned by PX409UsbDevice.Uom for the matching Units string.
      /// </summary>
      public IUom StandardUnit
      {
        get { return this.standardUnit; }
      }

      /// <summary>
      /// Returned by PX409UsbDevice.PressureReference for the matching Units string.
      /// </summary>
      public PressureReference PressureReference
      {
        get { return this.pressureReference; }
      }
    }
  }
}
