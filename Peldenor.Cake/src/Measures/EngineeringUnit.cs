/*
 * Units and pressure references for measurements; most members carry a LocalizedAbbreviationName
 * key for their abbreviation. Apart from None = 0, every member takes an implicit value one above
 * the member before it. Inserting or reordering members therefore shifts the integer of every
 * member after that point.
 */
namespace Peldenor.Cake.Measures {
    /// <summary>
    /// The units of the application's measurements. None is no unit at all (UnitConversionGraph
    /// takes it as "no route").
    /// </summary>
    public enum EngineeringUnit {
        /// <summary>
        /// Zero makes None the default of any EngineeringUnit field that was never set.
        /// SensorChannel reads None as "no channel unit chosen yet" and takes the unit of the
        /// sensor's reading instead.
        /// </summary>
        None = 0,
        /// <summary>
        /// NotSet is 1 and is a member apart from None, so code that tests only for None does not
        /// treat NotSet as unset.
        /// </summary>
        NotSet,
        [LocalizedAbbreviationName("UomAbbreviation_Unitless")]
        Unitless,
        [LocalizedAbbreviationName("UomAbbreviation_DegreeCelsius")]
        DegreeCelsius,
        [LocalizedAbbreviationName("UomAbbreviation_DegreeFahrenheit")]
        DegreeFahrenheit,
        [LocalizedAbbreviationName("UomAbbreviation_Kelvin")]
        Kelvin,
        [LocalizedAbbreviationName("UomAbbreviation_Psi")]
        Psi,
        [LocalizedAbbreviationName("UomAbbreviation_Bar")]
        Bar,
        [LocalizedAbbreviationName("UomAbbreviation_Pascal")]
        Pascal,
        [LocalizedAbbreviationName("UomAbbreviation_Hectopascal")]
        Hectopascal,
        [LocalizedAbbreviationName("UomAbbreviation_Kilopascal")]
        Kilopascal,
        [LocalizedAbbreviationName("UomAbbreviation_Millibar")]
        Millibar,
        [LocalizedAbbreviationName("UomAbbreviation_InchesOfMercury")]
        InchesOfMercury,
        [LocalizedAbbreviationName("UomAbbreviation_MillimetersOfMercury")]
        MilimetersOfMercury,
        [LocalizedAbbreviationName("UomAbbreviation_Torr")]
        Torr,
        [LocalizedAbbreviationName("UomAbbreviation_InchesOfWaterAt4C")]
        InchesOfWaterAt4C,
        [LocalizedAbbreviationName("UomAbbreviation_FeetOfWaterAt4C")]
        FeetOfWaterAt4C,
        [LocalizedAbbreviationName("UomAbbreviation_Pound")]
        Pound,
        [LocalizedAbbreviationName("UomAbbreviation_Kilogram")]
        Kilogram,
        [LocalizedAbbreviationName("UomAbbreviation_Gram")]
        Gram,
        [LocalizedAbbreviationName("UomAbbreviation_Newton")]
        Newton,
        [LocalizedAbbreviationName("UomAbbreviation_Kilonewton")]
        Kilonewton,
        [LocalizedAbbreviationName("UomAbbreviation_Ounce")]
        Ounce,
        [LocalizedAbbreviationName("UomAbbreviation_MetricTonne")]
        MetricTonne,
        [LocalizedAbbreviationName("UomAbbreviation_PoundInch")]
        PoundInch,
        [LocalizedAbbreviationName("UomAbbreviation_NewtonMeter")]
        NewtonMeter,
        [LocalizedAbbreviationName("UomAbbreviation_OunceInch")]
        OunceInch,
        [LocalizedAbbreviationName("UomAbbreviation_RelativeHumidity")]
        RelativeHumidity,
        /// <summary>
        /// Volts, Ohms and the member after them carry no abbreviation attribute, so a lookup of
        /// that attribute finds none for them.
        /// </summary>
        Volts,
        Ohms,
        Inch2o103_82mm2oAv
    }

    /// <summary>
    /// The reference of a pressure measurement.
    /// </summary>
    public enum PressureReferenceType {
        /// <summary>
        /// With no explicit values, Absolute is 0 and so is the default of an unset
        /// PressureReferenceType.
        /// </summary>
        [LocalizedAbbreviationName("PressureReferenceTypeAbbreviation_Absolute")]
        Absolute,
        [LocalizedAbbreviationName("PressureReferenceTypeAbbreviation_Differential")]
        Differential,
        [LocalizedAbbreviationName("PressureReferenceTypeAbbreviation_Gauge")]
        Gauge,
        [LocalizedAbbreviationName("PressureReferenceTypeAbbreviation_Vacuum")]
        Vacuum,
        [LocalizedAbbreviationName("PressureReferenceTypeAbbreviation_SealedGauge")]
        SealedGauge
    }
}
