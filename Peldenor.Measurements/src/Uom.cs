using System;
using System.Collections.Generic;
using System.Linq;
using Peldenor.Measurements.UnitsOfMeasure;

namespace Peldenor.Measurements {
    public static class Uom {
        private static IUom ampere;
        private static IUom attoampere;
        private static IUom centiampere;
        private static IUom decaampere;
        private static IUom deciampere;
        private static IUom exaampere;
        private static IUom femtoampere;
        private static IUom gigaampere;
        private static IUom hectoampere;
        private static IUom kiloampere;
        private static IUom megaampere;
        private static IUom microampere;
        private static IUom milliampere;
        private static IUom nanoampere;
        private static IUom petaampere;
        private static IUom picoampere;
        private static IUom teraampere;
        private static IUom yoctoampere;
        private static IUom yottaampere;
        private static IUom zeptoampere;
        private static IUom zettaampere;
        private static IUom ohm;
        private static IUom attoohm;
        private static IUom centiohm;
        private static IUom decaohm;
        private static IUom deciohm;
        private static IUom exaohm;
        private static IUom femtoohm;
        private static IUom gigaohm;
        private static IUom hectoohm;
        private static IUom kiloohm;
        private static IUom megaohm;
        private static IUom microohm;
        private static IUom milliohm;
        private static IUom nanoohm;
        private static IUom petaohm;
        private static IUom picoohm;
        private static IUom teraohm;
        private static IUom yoctoohm;
        private static IUom yottaohm;
        private static IUom zeptoohm;
        private static IUom zettaohm;
        private static IUom volt;
        private static IUom attovolt;
        private static IUom centivolt;
        private static IUom decavolt;
        private static IUom decivolt;
        private static IUom exavolt;
        private static IUom femtovolt;
        private static IUom gigavolt;
        private static IUom hectovolt;
        private static IUom kilovolt;
        private static IUom megavolt;
        private static IUom microvolt;
        private static IUom millivolt;
        private static IUom nanovolt;
        private static IUom petavolt;
        private static IUom picovolt;
        private static IUom teravolt;
        private static IUom yoctovolt;
        private static IUom yottavolt;
        private static IUom zeptovolt;
        private static IUom zettavolt;
        private static IUom newton;
        private static IUom attonewton;
        private static IUom centinewton;
        private static IUom decanewton;
        private static IUom decinewton;
        private static IUom exanewton;
        private static IUom femtonewton;
        private static IUom giganewton;
        private static IUom hectonewton;
        private static IUom kilonewton;
        private static IUom meganewton;
        private static IUom micronewton;
        private static IUom millinewton;
        private static IUom nanonewton;
        private static IUom petanewton;
        private static IUom piconewton;
        private static IUom teranewton;
        private static IUom yoctonewton;
        private static IUom yottanewton;
        private static IUom zeptonewton;
        private static IUom zettanewton;
        private static IUom gramForce;
        private static IUom attogramForce;
        private static IUom centigramForce;
        private static IUom decagramForce;
        private static IUom decigramForce;
        private static IUom exagramForce;
        private static IUom femtogramForce;
        private static IUom gigagramForce;
        private static IUom hectogramForce;
        private static IUom kilogramForce;
        private static IUom megagramForce;
        private static IUom microgramForce;
        private static IUom milligramForce;
        private static IUom nanogramForce;
        private static IUom petagramForce;
        private static IUom picogramForce;
        private static IUom teragramForce;
        private static IUom yoctogramForce;
        private static IUom yottagramForce;
        private static IUom zeptogramForce;
        private static IUom zettagramForce;
        private static IUom poundForce;
        private static IUom ounceForce;
        private static IUom metricTonForce;
        private static IUom meter;
        private static IUom attometer;
        private static IUom centimeter;
        private static IUom decameter;
        private static IUom decimeter;
        private static IUom exameter;
        private static IUom femtometer;
        private static IUom gigameter;
        private static IUom hectometer;
        private static IUom kilometer;
        private static IUom megameter;
        private static IUom micrometer;
        private static IUom millimeter;
        private static IUom nanometer;
        private static IUom petameter;
        private static IUom picometer;
        private static IUom terameter;
        private static IUom yoctometer;
        private static IUom yottameter;
        private static IUom zeptometer;
        private static IUom zettameter;
        private static IUom foot;
        private static IUom inch;
        private static IUom atmosphere;
        private static IUom bar;
        private static IUom attobar;
        private static IUom centibar;
        private static IUom decabar;
        private static IUom decibar;
        private static IUom exabar;
        private static IUom femtobar;
        private static IUom gigabar;
        private static IUom hectobar;
        private static IUom kilobar;
        private static IUom megabar;
        private static IUom microbar;
        private static IUom millibar;
        private static IUom nanobar;
        private static IUom petabar;
        private static IUom picobar;
        private static IUom terabar;
        private static IUom yoctobar;
        private static IUom yottabar;
        private static IUom zeptobar;
        private static IUom zettabar;
        private static IUom pascal;
        private static IUom attopascal;
        private static IUom centipascal;
        private static IUom decapascal;
        private static IUom decipascal;
        private static IUom exapascal;
        private static IUom femtopascal;
        private static IUom gigapascal;
        private static IUom hectopascal;
        private static IUom kilopascal;
        private static IUom megapascal;
        private static IUom micropascal;
        private static IUom millipascal;
        private static IUom nanopascal;
        private static IUom petapascal;
        private static IUom picopascal;
        private static IUom terapascal;
        private static IUom yoctopascal;
        private static IUom yottapascal;
        private static IUom zeptopascal;
        private static IUom zettapascal;
        private static IUom psi;
        private static IUom torr;
        private static IUom attotorr;
        private static IUom centitorr;
        private static IUom decatorr;
        private static IUom decitorr;
        private static IUom exatorr;
        private static IUom femtotorr;
        private static IUom gigatorr;
        private static IUom hectotorr;
        private static IUom kilotorr;
        private static IUom megatorr;
        private static IUom microtorr;
        private static IUom millitorr;
        private static IUom nanotorr;
        private static IUom petatorr;
        private static IUom picotorr;
        private static IUom teratorr;
        private static IUom yoctotorr;
        private static IUom yottatorr;
        private static IUom zeptotorr;
        private static IUom zettatorr;
        private static IUom inchesOfMercuryAt60F;
        private static IUom inchesOfMercuryAt20F;
        private static IUom inchesOfMercuryAt0F;
        private static IUom inchesOfMercuryAt20C;
        private static IUom inchesOfMercuryAt4C;
        private static IUom inchesOfMercuryAt0C;
        private static IUom feetOfMercuryAt60F;
        private static IUom feetOfMercuryAt20F;
        private static IUom feetOfMercuryAt0F;
        private static IUom feetOfMercuryAt20C;
        private static IUom feetOfMercuryAt4C;
        private static IUom feetOfMercuryAt0C;
        private static IUom millimetersOfMercuryAt60F;
        private static IUom millimetersOfMercuryAt20F;
        private static IUom millimetersOfMercuryAt0F;
        private static IUom millimetersOfMercuryAt20C;
        private static IUom millimetersOfMercuryAt4C;
        private static IUom millimetersOfMercuryAt0C;
        private static IUom centimetersOfMercuryAt60F;
        private static IUom centimetersOfMercuryAt20F;
        private static IUom centimetersOfMercuryAt0F;
        private static IUom centimetersOfMercuryAt20C;
        private static IUom centimetersOfMercuryAt4C;
        private static IUom centimetersOfMercuryAt0C;
        private static IUom metersOfMercuryAt60F;
        private static IUom metersOfMercuryAt20F;
        private static IUom metersOfMercuryAt0F;
        private static IUom metersOfMercuryAt20C;
        private static IUom metersOfMercuryAt4C;
        private static IUom metersOfMercuryAt0C;
        private static IUom inchesOfWaterAt60F;
        private static IUom inchesOfWaterAt20F;
        private static IUom inchesOfWaterAt0F;
        private static IUom inchesOfWaterAt20C;
        private static IUom inchesOfWaterAt4C;
        private static IUom inchesOfWaterAt0C;
        private static IUom feetOfWaterAt60F;
        private static IUom feetOfWaterAt20F;
        private static IUom feetOfWaterAt0F;
        private static IUom feetOfWaterAt20C;
        private static IUom feetOfWaterAt4C;
        private static IUom feetOfWaterAt0C;
        private static IUom millimetersOfWaterAt60F;
        private static IUom millimetersOfWaterAt20F;
        private static IUom millimetersOfWaterAt0F;
        private static IUom millimetersOfWaterAt20C;
        private static IUom millimetersOfWaterAt4C;
        private static IUom millimetersOfWaterAt0C;
        private static IUom centimetersOfWaterAt60F;
        private static IUom centimetersOfWaterAt20F;
        private static IUom centimetersOfWaterAt0F;
        private static IUom centimetersOfWaterAt20C;
        private static IUom centimetersOfWaterAt4C;
        private static IUom centimetersOfWaterAt0C;
        private static IUom metersOfWaterAt60F;
        private static IUom metersOfWaterAt20F;
        private static IUom metersOfWaterAt0F;
        private static IUom metersOfWaterAt20C;
        private static IUom metersOfWaterAt4C;
        private static IUom metersOfWaterAt0C;
        private static IUom degreeCelsius;
        private static IUom degreeFahrenheit;
        private static IUom kelvin;
        private static IUom attokelvin;
        private static IUom centikelvin;
        private static IUom decakelvin;
        private static IUom decikelvin;
        private static IUom exakelvin;
        private static IUom femtokelvin;
        private static IUom gigakelvin;
        private static IUom hectokelvin;
        private static IUom kilokelvin;
        private static IUom megakelvin;
        private static IUom microkelvin;
        private static IUom millikelvin;
        private static IUom nanokelvin;
        private static IUom petakelvin;
        private static IUom picokelvin;
        private static IUom terakelvin;
        private static IUom yoctokelvin;
        private static IUom yottakelvin;
        private static IUom zeptokelvin;
        private static IUom zettakelvin;
        private static IUom poundForceInch;
        private static IUom ounceForceInch;
        private static IUom newtonMeter;
        private static IUom relativeHumidity;
        private static IUom radians;
        
        private static IDictionary<Type, ISet<IUom>> validUnitsByType = new Dictionary<Type, ISet<IUom>>();
        
        public static IUom FindUnitWithAbbreviation(string unit) {
            return FindUnitWithAbbreviation(unit, typeof(Uom));
        }
        
        public static IUom FindUnitWithAbbreviation(string unit, Type type) {
            return UomUtility.FindUnitWithAbbreviation(unit, type);
        }
        
        public static IDictionary<Type, ISet<IUom>> ValidUnitsByType {
            get { return validUnitsByType; }
        }
        
        public static ISet<IUom> ValidUnits {
            get {
                ISet<IUom> units;
                if (!ValidUnitsByType.TryGetValue(typeof(Uom), out units) || null == units) {
                    units = new HashSet<IUom>();
                    ValidUnitsByType[typeof(Uom)] = units;
                }
                return units;
            }
        }
        
        public static IEnumerable<IUom> AllValidUnits {
            get { return ValidUnitsByType.SelectMany(kv => kv.Value); }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Ampere {
            get {
                if (null == ampere) {
                    ampere = new AmpereUnitOfMeasure();
                }
                return ampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Attoampere {
            get {
                if (null == attoampere) {
                    attoampere = new AttoampereUnitOfMeasure();
                }
                return attoampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Centiampere {
            get {
                if (null == centiampere) {
                    centiampere = new CentiampereUnitOfMeasure();
                }
                return centiampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Decaampere {
            get {
                if (null == decaampere) {
                    decaampere = new DecaampereUnitOfMeasure();
                }
                return decaampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Deciampere {
            get {
                if (null == deciampere) {
                    deciampere = new DeciampereUnitOfMeasure();
                }
                return deciampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Exaampere {
            get {
                if (null == exaampere) {
                    exaampere = new ExaampereUnitOfMeasure();
                }
                return exaampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Femtoampere {
            get {
                if (null == femtoampere) {
                    femtoampere = new FemtoampereUnitOfMeasure();
                }
                return femtoampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Gigaampere {
            get {
                if (null == gigaampere) {
                    gigaampere = new GigaampereUnitOfMeasure();
                }
                return gigaampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Hectoampere {
            get {
                if (null == hectoampere) {
                    hectoampere = new HectoampereUnitOfMeasure();
                }
                return hectoampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Kiloampere {
            get {
                if (null == kiloampere) {
                    kiloampere = new KiloampereUnitOfMeasure();
                }
                return kiloampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Megaampere {
            get {
                if (null == megaampere) {
                    megaampere = new MegaampereUnitOfMeasure();
                }
                return megaampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Microampere {
            get {
                if (null == microampere) {
                    microampere = new MicroampereUnitOfMeasure();
                }
                return microampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Milliampere {
            get {
                if (null == milliampere) {
                    milliampere = new MilliampereUnitOfMeasure();
                }
                return milliampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Nanoampere {
            get {
                if (null == nanoampere) {
                    nanoampere = new NanoampereUnitOfMeasure();
                }
                return nanoampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Petaampere {
            get {
                if (null == petaampere) {
                    petaampere = new PetaampereUnitOfMeasure();
                }
                return petaampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Picoampere {
            get {
                if (null == picoampere) {
                    picoampere = new PicoampereUnitOfMeasure();
                }
                return picoampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Teraampere {
            get {
                if (null == teraampere) {
                    teraampere = new TeraampereUnitOfMeasure();
                }
                return teraampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Yoctoampere {
            get {
                if (null == yoctoampere) {
                    yoctoampere = new YoctoampereUnitOfMeasure();
                }
                return yoctoampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Yottaampere {
            get {
                if (null == yottaampere) {
                    yottaampere = new YottaampereUnitOfMeasure();
                }
                return yottaampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Zeptoampere {
            get {
                if (null == zeptoampere) {
                    zeptoampere = new ZeptoampereUnitOfMeasure();
                }
                return zeptoampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric current, such as A, μA, and mA
        /// </summary>
        public static IUom Zettaampere {
            get {
                if (null == zettaampere) {
                    zettaampere = new ZettaampereUnitOfMeasure();
                }
                return zettaampere;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Ohm {
            get {
                if (null == ohm) {
                    ohm = new OhmUnitOfMeasure();
                }
                return ohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Attoohm {
            get {
                if (null == attoohm) {
                    attoohm = new AttoohmUnitOfMeasure();
                }
                return attoohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Centiohm {
            get {
                if (null == centiohm) {
                    centiohm = new CentiohmUnitOfMeasure();
                }
                return centiohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Decaohm {
            get {
                if (null == decaohm) {
                    decaohm = new DecaohmUnitOfMeasure();
                }
                return decaohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Deciohm {
            get {
                if (null == deciohm) {
                    deciohm = new DeciohmUnitOfMeasure();
                }
                return deciohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Exaohm {
            get {
                if (null == exaohm) {
                    exaohm = new ExaohmUnitOfMeasure();
                }
                return exaohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Femtoohm {
            get {
                if (null == femtoohm) {
                    femtoohm = new FemtoohmUnitOfMeasure();
                }
                return femtoohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Gigaohm {
            get {
                if (null == gigaohm) {
                    gigaohm = new GigaohmUnitOfMeasure();
                }
                return gigaohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Hectoohm {
            get {
                if (null == hectoohm) {
                    hectoohm = new HectoohmUnitOfMeasure();
                }
                return hectoohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Kiloohm {
            get {
                if (null == kiloohm) {
                    kiloohm = new KiloohmUnitOfMeasure();
                }
                return kiloohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Megaohm {
            get {
                if (null == megaohm) {
                    megaohm = new MegaohmUnitOfMeasure();
                }
                return megaohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Microohm {
            get {
                if (null == microohm) {
                    microohm = new MicroohmUnitOfMeasure();
                }
                return microohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Milliohm {
            get {
                if (null == milliohm) {
                    milliohm = new MilliohmUnitOfMeasure();
                }
                return milliohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Nanoohm {
            get {
                if (null == nanoohm) {
                    nanoohm = new NanoohmUnitOfMeasure();
                }
                return nanoohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Petaohm {
            get {
                if (null == petaohm) {
                    petaohm = new PetaohmUnitOfMeasure();
                }
                return petaohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Picoohm {
            get {
                if (null == picoohm) {
                    picoohm = new PicoohmUnitOfMeasure();
                }
                return picoohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Teraohm {
            get {
                if (null == teraohm) {
                    teraohm = new TeraohmUnitOfMeasure();
                }
                return teraohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Yoctoohm {
            get {
                if (null == yoctoohm) {
                    yoctoohm = new YoctoohmUnitOfMeasure();
                }
                return yoctoohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Yottaohm {
            get {
                if (null == yottaohm) {
                    yottaohm = new YottaohmUnitOfMeasure();
                }
                return yottaohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Zeptoohm {
            get {
                if (null == zeptoohm) {
                    zeptoohm = new ZeptoohmUnitOfMeasure();
                }
                return zeptoohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric resistance, such as Ω, mΩ, and kΩ
        /// </summary>
        public static IUom Zettaohm {
            get {
                if (null == zettaohm) {
                    zettaohm = new ZettaohmUnitOfMeasure();
                }
                return zettaohm;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Volt {
            get {
                if (null == volt) {
                    volt = new VoltUnitOfMeasure();
                }
                return volt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Attovolt {
            get {
                if (null == attovolt) {
                    attovolt = new AttovoltUnitOfMeasure();
                }
                return attovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Centivolt {
            get {
                if (null == centivolt) {
                    centivolt = new CentivoltUnitOfMeasure();
                }
                return centivolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Decavolt {
            get {
                if (null == decavolt) {
                    decavolt = new DecavoltUnitOfMeasure();
                }
                return decavolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Decivolt {
            get {
                if (null == decivolt) {
                    decivolt = new DecivoltUnitOfMeasure();
                }
                return decivolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Exavolt {
            get {
                if (null == exavolt) {
                    exavolt = new ExavoltUnitOfMeasure();
                }
                return exavolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Femtovolt {
            get {
                if (null == femtovolt) {
                    femtovolt = new FemtovoltUnitOfMeasure();
                }
                return femtovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Gigavolt {
            get {
                if (null == gigavolt) {
                    gigavolt = new GigavoltUnitOfMeasure();
                }
                return gigavolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Hectovolt {
            get {
                if (null == hectovolt) {
                    hectovolt = new HectovoltUnitOfMeasure();
                }
                return hectovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Kilovolt {
            get {
                if (null == kilovolt) {
                    kilovolt = new KilovoltUnitOfMeasure();
                }
                return kilovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Megavolt {
            get {
                if (null == megavolt) {
                    megavolt = new MegavoltUnitOfMeasure();
                }
                return megavolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Microvolt {
            get {
                if (null == microvolt) {
                    microvolt = new MicrovoltUnitOfMeasure();
                }
                return microvolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Millivolt {
            get {
                if (null == millivolt) {
                    millivolt = new MillivoltUnitOfMeasure();
                }
                return millivolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Nanovolt {
            get {
                if (null == nanovolt) {
                    nanovolt = new NanovoltUnitOfMeasure();
                }
                return nanovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Petavolt {
            get {
                if (null == petavolt) {
                    petavolt = new PetavoltUnitOfMeasure();
                }
                return petavolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Picovolt {
            get {
                if (null == picovolt) {
                    picovolt = new PicovoltUnitOfMeasure();
                }
                return picovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Teravolt {
            get {
                if (null == teravolt) {
                    teravolt = new TeravoltUnitOfMeasure();
                }
                return teravolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Yoctovolt {
            get {
                if (null == yoctovolt) {
                    yoctovolt = new YoctovoltUnitOfMeasure();
                }
                return yoctovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Yottavolt {
            get {
                if (null == yottavolt) {
                    yottavolt = new YottavoltUnitOfMeasure();
                }
                return yottavolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Zeptovolt {
            get {
                if (null == zeptovolt) {
                    zeptovolt = new ZeptovoltUnitOfMeasure();
                }
                return zeptovolt;
            }
        }

        /// <summary>
        /// Units that are measures of electric potential, such as V, mV, and kV
        /// </summary>
        public static IUom Zettavolt {
            get {
                if (null == zettavolt) {
                    zettavolt = new ZettavoltUnitOfMeasure();
                }
                return zettavolt;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Newton {
            get {
                if (null == newton) {
                    newton = new NewtonUnitOfMeasure();
                }
                return newton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Attonewton {
            get {
                if (null == attonewton) {
                    attonewton = new AttonewtonUnitOfMeasure();
                }
                return attonewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Centinewton {
            get {
                if (null == centinewton) {
                    centinewton = new CentinewtonUnitOfMeasure();
                }
                return centinewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Decanewton {
            get {
                if (null == decanewton) {
                    decanewton = new DecanewtonUnitOfMeasure();
                }
                return decanewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Decinewton {
            get {
                if (null == decinewton) {
                    decinewton = new DecinewtonUnitOfMeasure();
                }
                return decinewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Exanewton {
            get {
                if (null == exanewton) {
                    exanewton = new ExanewtonUnitOfMeasure();
                }
                return exanewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Femtonewton {
            get {
                if (null == femtonewton) {
                    femtonewton = new FemtonewtonUnitOfMeasure();
                }
                return femtonewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Giganewton {
            get {
                if (null == giganewton) {
                    giganewton = new GiganewtonUnitOfMeasure();
                }
                return giganewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Hectonewton {
            get {
                if (null == hectonewton) {
                    hectonewton = new HectonewtonUnitOfMeasure();
                }
                return hectonewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Kilonewton {
            get {
                if (null == kilonewton) {
                    kilonewton = new KilonewtonUnitOfMeasure();
                }
                return kilonewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Meganewton {
            get {
                if (null == meganewton) {
                    meganewton = new MeganewtonUnitOfMeasure();
                }
                return meganewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Micronewton {
            get {
                if (null == micronewton) {
                    micronewton = new MicronewtonUnitOfMeasure();
                }
                return micronewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Millinewton {
            get {
                if (null == millinewton) {
                    millinewton = new MillinewtonUnitOfMeasure();
                }
                return millinewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Nanonewton {
            get {
                if (null == nanonewton) {
                    nanonewton = new NanonewtonUnitOfMeasure();
                }
                return nanonewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Petanewton {
            get {
                if (null == petanewton) {
                    petanewton = new PetanewtonUnitOfMeasure();
                }
                return petanewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Piconewton {
            get {
                if (null == piconewton) {
                    piconewton = new PiconewtonUnitOfMeasure();
                }
                return piconewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Teranewton {
            get {
                if (null == teranewton) {
                    teranewton = new TeranewtonUnitOfMeasure();
                }
                return teranewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Yoctonewton {
            get {
                if (null == yoctonewton) {
                    yoctonewton = new YoctonewtonUnitOfMeasure();
                }
                return yoctonewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Yottanewton {
            get {
                if (null == yottanewton) {
                    yottanewton = new YottanewtonUnitOfMeasure();
                }
                return yottanewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Zeptonewton {
            get {
                if (null == zeptonewton) {
                    zeptonewton = new ZeptonewtonUnitOfMeasure();
                }
                return zeptonewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as N, mN, and kN
        /// </summary>
        public static IUom Zettanewton {
            get {
                if (null == zettanewton) {
                    zettanewton = new ZettanewtonUnitOfMeasure();
                }
                return zettanewton;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom GramForce {
            get {
                if (null == gramForce) {
                    gramForce = new GramForceUnitOfMeasure();
                }
                return gramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom AttogramForce {
            get {
                if (null == attogramForce) {
                    attogramForce = new AttogramForceUnitOfMeasure();
                }
                return attogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom CentigramForce {
            get {
                if (null == centigramForce) {
                    centigramForce = new CentigramForceUnitOfMeasure();
                }
                return centigramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom DecagramForce {
            get {
                if (null == decagramForce) {
                    decagramForce = new DecagramForceUnitOfMeasure();
                }
                return decagramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom DecigramForce {
            get {
                if (null == decigramForce) {
                    decigramForce = new DecigramForceUnitOfMeasure();
                }
                return decigramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom ExagramForce {
            get {
                if (null == exagramForce) {
                    exagramForce = new ExagramForceUnitOfMeasure();
                }
                return exagramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom FemtogramForce {
            get {
                if (null == femtogramForce) {
                    femtogramForce = new FemtogramForceUnitOfMeasure();
                }
                return femtogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom GigagramForce {
            get {
                if (null == gigagramForce) {
                    gigagramForce = new GigagramForceUnitOfMeasure();
                }
                return gigagramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom HectogramForce {
            get {
                if (null == hectogramForce) {
                    hectogramForce = new HectogramForceUnitOfMeasure();
                }
                return hectogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom KilogramForce {
            get {
                if (null == kilogramForce) {
                    kilogramForce = new KilogramForceUnitOfMeasure();
                }
                return kilogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom MegagramForce {
            get {
                if (null == megagramForce) {
                    megagramForce = new MegagramForceUnitOfMeasure();
                }
                return megagramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom MicrogramForce {
            get {
                if (null == microgramForce) {
                    microgramForce = new MicrogramForceUnitOfMeasure();
                }
                return microgramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom MilligramForce {
            get {
                if (null == milligramForce) {
                    milligramForce = new MilligramForceUnitOfMeasure();
                }
                return milligramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom NanogramForce {
            get {
                if (null == nanogramForce) {
                    nanogramForce = new NanogramForceUnitOfMeasure();
                }
                return nanogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom PetagramForce {
            get {
                if (null == petagramForce) {
                    petagramForce = new PetagramForceUnitOfMeasure();
                }
                return petagramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom PicogramForce {
            get {
                if (null == picogramForce) {
                    picogramForce = new PicogramForceUnitOfMeasure();
                }
                return picogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom TeragramForce {
            get {
                if (null == teragramForce) {
                    teragramForce = new TeragramForceUnitOfMeasure();
                }
                return teragramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom YoctogramForce {
            get {
                if (null == yoctogramForce) {
                    yoctogramForce = new YoctogramForceUnitOfMeasure();
                }
                return yoctogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom YottagramForce {
            get {
                if (null == yottagramForce) {
                    yottagramForce = new YottagramForceUnitOfMeasure();
                }
                return yottagramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom ZeptogramForce {
            get {
                if (null == zeptogramForce) {
                    zeptogramForce = new ZeptogramForceUnitOfMeasure();
                }
                return zeptogramForce;
            }
        }

        /// <summary>
        /// Units that are measures of force, such as gf, mgf, and kgf
        /// </summary>
        public static IUom ZettagramForce {
            get {
                if (null == zettagramForce) {
                    zettagramForce = new ZettagramForceUnitOfMeasure();
                }
                return zettagramForce;
            }
        }

        /// <summary>
        /// Units that are measures of weight, such as lb and oz
        /// </summary>
        public static IUom PoundForce {
            get {
                if (null == poundForce) {
                    poundForce = new PoundForceUnitOfMeasure();
                }
                return poundForce;
            }
        }

        /// <summary>
        /// Units that are measures of weight, such as lb and oz
        /// </summary>
        public static IUom OunceForce {
            get {
                if (null == ounceForce) {
                    ounceForce = new OunceForceUnitOfMeasure();
                }
                return ounceForce;
            }
        }

        /// <summary>
        /// Units that are measures of weight, such as lb and oz
        /// </summary>
        public static IUom MetricTonForce {
            get {
                if (null == metricTonForce) {
                    metricTonForce = new MetricTonForceUnitOfMeasure();
                }
                return metricTonForce;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Meter {
            get {
                if (null == meter) {
                    meter = new MeterUnitOfMeasure();
                }
                return meter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Attometer {
            get {
                if (null == attometer) {
                    attometer = new AttometerUnitOfMeasure();
                }
                return attometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Centimeter {
            get {
                if (null == centimeter) {
                    centimeter = new CentimeterUnitOfMeasure();
                }
                return centimeter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Decameter {
            get {
                if (null == decameter) {
                    decameter = new DecameterUnitOfMeasure();
                }
                return decameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Decimeter {
            get {
                if (null == decimeter) {
                    decimeter = new DecimeterUnitOfMeasure();
                }
                return decimeter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Exameter {
            get {
                if (null == exameter) {
                    exameter = new ExameterUnitOfMeasure();
                }
                return exameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Femtometer {
            get {
                if (null == femtometer) {
                    femtometer = new FemtometerUnitOfMeasure();
                }
                return femtometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Gigameter {
            get {
                if (null == gigameter) {
                    gigameter = new GigameterUnitOfMeasure();
                }
                return gigameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Hectometer {
            get {
                if (null == hectometer) {
                    hectometer = new HectometerUnitOfMeasure();
                }
                return hectometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Kilometer {
            get {
                if (null == kilometer) {
                    kilometer = new KilometerUnitOfMeasure();
                }
                return kilometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Megameter {
            get {
                if (null == megameter) {
                    megameter = new MegameterUnitOfMeasure();
                }
                return megameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Micrometer {
            get {
                if (null == micrometer) {
                    micrometer = new MicrometerUnitOfMeasure();
                }
                return micrometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Millimeter {
            get {
                if (null == millimeter) {
                    millimeter = new MillimeterUnitOfMeasure();
                }
                return millimeter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Nanometer {
            get {
                if (null == nanometer) {
                    nanometer = new NanometerUnitOfMeasure();
                }
                return nanometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Petameter {
            get {
                if (null == petameter) {
                    petameter = new PetameterUnitOfMeasure();
                }
                return petameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Picometer {
            get {
                if (null == picometer) {
                    picometer = new PicometerUnitOfMeasure();
                }
                return picometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Terameter {
            get {
                if (null == terameter) {
                    terameter = new TerameterUnitOfMeasure();
                }
                return terameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Yoctometer {
            get {
                if (null == yoctometer) {
                    yoctometer = new YoctometerUnitOfMeasure();
                }
                return yoctometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Yottameter {
            get {
                if (null == yottameter) {
                    yottameter = new YottameterUnitOfMeasure();
                }
                return yottameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Zeptometer {
            get {
                if (null == zeptometer) {
                    zeptometer = new ZeptometerUnitOfMeasure();
                }
                return zeptometer;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Zettameter {
            get {
                if (null == zettameter) {
                    zettameter = new ZettameterUnitOfMeasure();
                }
                return zettameter;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Foot {
            get {
                if (null == foot) {
                    foot = new FootUnitOfMeasure();
                }
                return foot;
            }
        }

        /// <summary>
        /// Units that are measures of length, such as m, ft, and in
        /// </summary>
        public static IUom Inch {
            get {
                if (null == inch) {
                    inch = new InchUnitOfMeasure();
                }
                return inch;
            }
        }

        /// <summary>
        /// Units that are measures of atmospheres, like atm
        /// </summary>
        public static IUom Atmosphere {
            get {
                if (null == atmosphere) {
                    atmosphere = new AtmosphereUnitOfMeasure();
                }
                return atmosphere;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Bar {
            get {
                if (null == bar) {
                    bar = new BarUnitOfMeasure();
                }
                return bar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Attobar {
            get {
                if (null == attobar) {
                    attobar = new AttobarUnitOfMeasure();
                }
                return attobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Centibar {
            get {
                if (null == centibar) {
                    centibar = new CentibarUnitOfMeasure();
                }
                return centibar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Decabar {
            get {
                if (null == decabar) {
                    decabar = new DecabarUnitOfMeasure();
                }
                return decabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Decibar {
            get {
                if (null == decibar) {
                    decibar = new DecibarUnitOfMeasure();
                }
                return decibar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Exabar {
            get {
                if (null == exabar) {
                    exabar = new ExabarUnitOfMeasure();
                }
                return exabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Femtobar {
            get {
                if (null == femtobar) {
                    femtobar = new FemtobarUnitOfMeasure();
                }
                return femtobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Gigabar {
            get {
                if (null == gigabar) {
                    gigabar = new GigabarUnitOfMeasure();
                }
                return gigabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Hectobar {
            get {
                if (null == hectobar) {
                    hectobar = new HectobarUnitOfMeasure();
                }
                return hectobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Kilobar {
            get {
                if (null == kilobar) {
                    kilobar = new KilobarUnitOfMeasure();
                }
                return kilobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Megabar {
            get {
                if (null == megabar) {
                    megabar = new MegabarUnitOfMeasure();
                }
                return megabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Microbar {
            get {
                if (null == microbar) {
                    microbar = new MicrobarUnitOfMeasure();
                }
                return microbar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Millibar {
            get {
                if (null == millibar) {
                    millibar = new MillibarUnitOfMeasure();
                }
                return millibar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Nanobar {
            get {
                if (null == nanobar) {
                    nanobar = new NanobarUnitOfMeasure();
                }
                return nanobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Petabar {
            get {
                if (null == petabar) {
                    petabar = new PetabarUnitOfMeasure();
                }
                return petabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Picobar {
            get {
                if (null == picobar) {
                    picobar = new PicobarUnitOfMeasure();
                }
                return picobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Terabar {
            get {
                if (null == terabar) {
                    terabar = new TerabarUnitOfMeasure();
                }
                return terabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Yoctobar {
            get {
                if (null == yoctobar) {
                    yoctobar = new YoctobarUnitOfMeasure();
                }
                return yoctobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Yottabar {
            get {
                if (null == yottabar) {
                    yottabar = new YottabarUnitOfMeasure();
                }
                return yottabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Zeptobar {
            get {
                if (null == zeptobar) {
                    zeptobar = new ZeptobarUnitOfMeasure();
                }
                return zeptobar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure representing one hundred thousand newtons per square meter, like bar
        /// and mbar
        /// </summary>
        public static IUom Zettabar {
            get {
                if (null == zettabar) {
                    zettabar = new ZettabarUnitOfMeasure();
                }
                return zettabar;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Pascal {
            get {
                if (null == pascal) {
                    pascal = new PascalUnitOfMeasure();
                }
                return pascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Attopascal {
            get {
                if (null == attopascal) {
                    attopascal = new AttopascalUnitOfMeasure();
                }
                return attopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Centipascal {
            get {
                if (null == centipascal) {
                    centipascal = new CentipascalUnitOfMeasure();
                }
                return centipascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Decapascal {
            get {
                if (null == decapascal) {
                    decapascal = new DecapascalUnitOfMeasure();
                }
                return decapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Decipascal {
            get {
                if (null == decipascal) {
                    decipascal = new DecipascalUnitOfMeasure();
                }
                return decipascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Exapascal {
            get {
                if (null == exapascal) {
                    exapascal = new ExapascalUnitOfMeasure();
                }
                return exapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Femtopascal {
            get {
                if (null == femtopascal) {
                    femtopascal = new FemtopascalUnitOfMeasure();
                }
                return femtopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Gigapascal {
            get {
                if (null == gigapascal) {
                    gigapascal = new GigapascalUnitOfMeasure();
                }
                return gigapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Hectopascal {
            get {
                if (null == hectopascal) {
                    hectopascal = new HectopascalUnitOfMeasure();
                }
                return hectopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Kilopascal {
            get {
                if (null == kilopascal) {
                    kilopascal = new KilopascalUnitOfMeasure();
                }
                return kilopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Megapascal {
            get {
                if (null == megapascal) {
                    megapascal = new MegapascalUnitOfMeasure();
                }
                return megapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Micropascal {
            get {
                if (null == micropascal) {
                    micropascal = new MicropascalUnitOfMeasure();
                }
                return micropascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Millipascal {
            get {
                if (null == millipascal) {
                    millipascal = new MillipascalUnitOfMeasure();
                }
                return millipascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Nanopascal {
            get {
                if (null == nanopascal) {
                    nanopascal = new NanopascalUnitOfMeasure();
                }
                return nanopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Petapascal {
            get {
                if (null == petapascal) {
                    petapascal = new PetapascalUnitOfMeasure();
                }
                return petapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Picopascal {
            get {
                if (null == picopascal) {
                    picopascal = new PicopascalUnitOfMeasure();
                }
                return picopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Terapascal {
            get {
                if (null == terapascal) {
                    terapascal = new TerapascalUnitOfMeasure();
                }
                return terapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Yoctopascal {
            get {
                if (null == yoctopascal) {
                    yoctopascal = new YoctopascalUnitOfMeasure();
                }
                return yoctopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Yottapascal {
            get {
                if (null == yottapascal) {
                    yottapascal = new YottapascalUnitOfMeasure();
                }
                return yottapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Zeptopascal {
            get {
                if (null == zeptopascal) {
                    zeptopascal = new ZeptopascalUnitOfMeasure();
                }
                return zeptopascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Pa, mPa, and kPa
        /// </summary>
        public static IUom Zettapascal {
            get {
                if (null == zettapascal) {
                    zettapascal = new ZettapascalUnitOfMeasure();
                }
                return zettapascal;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like psi
        /// </summary>
        public static IUom Psi {
            get {
                if (null == psi) {
                    psi = new PsiUnitOfMeasure();
                }
                return psi;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Torr {
            get {
                if (null == torr) {
                    torr = new TorrUnitOfMeasure();
                }
                return torr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Attotorr {
            get {
                if (null == attotorr) {
                    attotorr = new AttotorrUnitOfMeasure();
                }
                return attotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Centitorr {
            get {
                if (null == centitorr) {
                    centitorr = new CentitorrUnitOfMeasure();
                }
                return centitorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Decatorr {
            get {
                if (null == decatorr) {
                    decatorr = new DecatorrUnitOfMeasure();
                }
                return decatorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Decitorr {
            get {
                if (null == decitorr) {
                    decitorr = new DecitorrUnitOfMeasure();
                }
                return decitorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Exatorr {
            get {
                if (null == exatorr) {
                    exatorr = new ExatorrUnitOfMeasure();
                }
                return exatorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Femtotorr {
            get {
                if (null == femtotorr) {
                    femtotorr = new FemtotorrUnitOfMeasure();
                }
                return femtotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Gigatorr {
            get {
                if (null == gigatorr) {
                    gigatorr = new GigatorrUnitOfMeasure();
                }
                return gigatorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Hectotorr {
            get {
                if (null == hectotorr) {
                    hectotorr = new HectotorrUnitOfMeasure();
                }
                return hectotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Kilotorr {
            get {
                if (null == kilotorr) {
                    kilotorr = new KilotorrUnitOfMeasure();
                }
                return kilotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Megatorr {
            get {
                if (null == megatorr) {
                    megatorr = new MegatorrUnitOfMeasure();
                }
                return megatorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Microtorr {
            get {
                if (null == microtorr) {
                    microtorr = new MicrotorrUnitOfMeasure();
                }
                return microtorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Millitorr {
            get {
                if (null == millitorr) {
                    millitorr = new MillitorrUnitOfMeasure();
                }
                return millitorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Nanotorr {
            get {
                if (null == nanotorr) {
                    nanotorr = new NanotorrUnitOfMeasure();
                }
                return nanotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Petatorr {
            get {
                if (null == petatorr) {
                    petatorr = new PetatorrUnitOfMeasure();
                }
                return petatorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Picotorr {
            get {
                if (null == picotorr) {
                    picotorr = new PicotorrUnitOfMeasure();
                }
                return picotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Teratorr {
            get {
                if (null == teratorr) {
                    teratorr = new TeratorrUnitOfMeasure();
                }
                return teratorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Yoctotorr {
            get {
                if (null == yoctotorr) {
                    yoctotorr = new YoctotorrUnitOfMeasure();
                }
                return yoctotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Yottatorr {
            get {
                if (null == yottatorr) {
                    yottatorr = new YottatorrUnitOfMeasure();
                }
                return yottatorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Zeptotorr {
            get {
                if (null == zeptotorr) {
                    zeptotorr = new ZeptotorrUnitOfMeasure();
                }
                return zeptotorr;
            }
        }

        /// <summary>
        /// Units that are measures of pressure, like Torr, mTorr, and kTorr
        /// </summary>
        public static IUom Zettatorr {
            get {
                if (null == zettatorr) {
                    zettatorr = new ZettatorrUnitOfMeasure();
                }
                return zettatorr;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one inch high temperature 60F
        /// </summary>
        public static IUom InchesOfMercuryAt60F {
            get {
                if (null == inchesOfMercuryAt60F) {
                    inchesOfMercuryAt60F = new InchesOfMercuryAt60FUnitOfMeasure();
                }
                return inchesOfMercuryAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one inch high temperature 20F
        /// </summary>
        public static IUom InchesOfMercuryAt20F {
            get {
                if (null == inchesOfMercuryAt20F) {
                    inchesOfMercuryAt20F = new InchesOfMercuryAt20FUnitOfMeasure();
                }
                return inchesOfMercuryAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one inch high temperature 0F
        /// </summary>
        public static IUom InchesOfMercuryAt0F {
            get {
                if (null == inchesOfMercuryAt0F) {
                    inchesOfMercuryAt0F = new InchesOfMercuryAt0FUnitOfMeasure();
                }
                return inchesOfMercuryAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one inch high temperature 20C
        /// </summary>
        public static IUom InchesOfMercuryAt20C {
            get {
                if (null == inchesOfMercuryAt20C) {
                    inchesOfMercuryAt20C = new InchesOfMercuryAt20CUnitOfMeasure();
                }
                return inchesOfMercuryAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one inch high temperature 4C
        /// </summary>
        public static IUom InchesOfMercuryAt4C {
            get {
                if (null == inchesOfMercuryAt4C) {
                    inchesOfMercuryAt4C = new InchesOfMercuryAt4CUnitOfMeasure();
                }
                return inchesOfMercuryAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one inch high temperature 0C
        /// </summary>
        public static IUom InchesOfMercuryAt0C {
            get {
                if (null == inchesOfMercuryAt0C) {
                    inchesOfMercuryAt0C = new InchesOfMercuryAt0CUnitOfMeasure();
                }
                return inchesOfMercuryAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one foot high temperature 60F
        /// </summary>
        public static IUom FeetOfMercuryAt60F {
            get {
                if (null == feetOfMercuryAt60F) {
                    feetOfMercuryAt60F = new FeetOfMercuryAt60FUnitOfMeasure();
                }
                return feetOfMercuryAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one foot high temperature 20F
        /// </summary>
        public static IUom FeetOfMercuryAt20F {
            get {
                if (null == feetOfMercuryAt20F) {
                    feetOfMercuryAt20F = new FeetOfMercuryAt20FUnitOfMeasure();
                }
                return feetOfMercuryAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one foot high temperature 0F
        /// </summary>
        public static IUom FeetOfMercuryAt0F {
            get {
                if (null == feetOfMercuryAt0F) {
                    feetOfMercuryAt0F = new FeetOfMercuryAt0FUnitOfMeasure();
                }
                return feetOfMercuryAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one foot high temperature 20C
        /// </summary>
        public static IUom FeetOfMercuryAt20C {
            get {
                if (null == feetOfMercuryAt20C) {
                    feetOfMercuryAt20C = new FeetOfMercuryAt20CUnitOfMeasure();
                }
                return feetOfMercuryAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one foot high temperature 4C
        /// </summary>
        public static IUom FeetOfMercuryAt4C {
            get {
                if (null == feetOfMercuryAt4C) {
                    feetOfMercuryAt4C = new FeetOfMercuryAt4CUnitOfMeasure();
                }
                return feetOfMercuryAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one foot high temperature 0C
        /// </summary>
        public static IUom FeetOfMercuryAt0C {
            get {
                if (null == feetOfMercuryAt0C) {
                    feetOfMercuryAt0C = new FeetOfMercuryAt0CUnitOfMeasure();
                }
                return feetOfMercuryAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one millimeter high temperature 60F
        /// </summary>
        public static IUom MillimetersOfMercuryAt60F {
            get {
                if (null == millimetersOfMercuryAt60F) {
                    millimetersOfMercuryAt60F = new MillimetersOfMercuryAt60FUnitOfMeasure();
                }
                return millimetersOfMercuryAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one millimeter high temperature 20F
        /// </summary>
        public static IUom MillimetersOfMercuryAt20F {
            get {
                if (null == millimetersOfMercuryAt20F) {
                    millimetersOfMercuryAt20F = new MillimetersOfMercuryAt20FUnitOfMeasure();
                }
                return millimetersOfMercuryAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one millimeter high temperature 0F
        /// </summary>
        public static IUom MillimetersOfMercuryAt0F {
            get {
                if (null == millimetersOfMercuryAt0F) {
                    millimetersOfMercuryAt0F = new MillimetersOfMercuryAt0FUnitOfMeasure();
                }
                return millimetersOfMercuryAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one millimeter high temperature 20C
        /// </summary>
        public static IUom MillimetersOfMercuryAt20C {
            get {
                if (null == millimetersOfMercuryAt20C) {
                    millimetersOfMercuryAt20C = new MillimetersOfMercuryAt20CUnitOfMeasure();
                }
                return millimetersOfMercuryAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one millimeter high temperature 4C
        /// </summary>
        public static IUom MillimetersOfMercuryAt4C {
            get {
                if (null == millimetersOfMercuryAt4C) {
                    millimetersOfMercuryAt4C = new MillimetersOfMercuryAt4CUnitOfMeasure();
                }
                return millimetersOfMercuryAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one millimeter high temperature 0C
        /// </summary>
        public static IUom MillimetersOfMercuryAt0C {
            get {
                if (null == millimetersOfMercuryAt0C) {
                    millimetersOfMercuryAt0C = new MillimetersOfMercuryAt0CUnitOfMeasure();
                }
                return millimetersOfMercuryAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one centimeter high temperature 60F
        /// </summary>
        public static IUom CentimetersOfMercuryAt60F {
            get {
                if (null == centimetersOfMercuryAt60F) {
                    centimetersOfMercuryAt60F = new CentimetersOfMercuryAt60FUnitOfMeasure();
                }
                return centimetersOfMercuryAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one centimeter high temperature 20F
        /// </summary>
        public static IUom CentimetersOfMercuryAt20F {
            get {
                if (null == centimetersOfMercuryAt20F) {
                    centimetersOfMercuryAt20F = new CentimetersOfMercuryAt20FUnitOfMeasure();
                }
                return centimetersOfMercuryAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one centimeter high temperature 0F
        /// </summary>
        public static IUom CentimetersOfMercuryAt0F {
            get {
                if (null == centimetersOfMercuryAt0F) {
                    centimetersOfMercuryAt0F = new CentimetersOfMercuryAt0FUnitOfMeasure();
                }
                return centimetersOfMercuryAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one centimeter high temperature 20C
        /// </summary>
        public static IUom CentimetersOfMercuryAt20C {
            get {
                if (null == centimetersOfMercuryAt20C) {
                    centimetersOfMercuryAt20C = new CentimetersOfMercuryAt20CUnitOfMeasure();
                }
                return centimetersOfMercuryAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one centimeter high temperature 4C
        /// </summary>
        public static IUom CentimetersOfMercuryAt4C {
            get {
                if (null == centimetersOfMercuryAt4C) {
                    centimetersOfMercuryAt4C = new CentimetersOfMercuryAt4CUnitOfMeasure();
                }
                return centimetersOfMercuryAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one centimeter high temperature 0C
        /// </summary>
        public static IUom CentimetersOfMercuryAt0C {
            get {
                if (null == centimetersOfMercuryAt0C) {
                    centimetersOfMercuryAt0C = new CentimetersOfMercuryAt0CUnitOfMeasure();
                }
                return centimetersOfMercuryAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one meter high temperature 60F
        /// </summary>
        public static IUom MetersOfMercuryAt60F {
            get {
                if (null == metersOfMercuryAt60F) {
                    metersOfMercuryAt60F = new MetersOfMercuryAt60FUnitOfMeasure();
                }
                return metersOfMercuryAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one meter high temperature 20F
        /// </summary>
        public static IUom MetersOfMercuryAt20F {
            get {
                if (null == metersOfMercuryAt20F) {
                    metersOfMercuryAt20F = new MetersOfMercuryAt20FUnitOfMeasure();
                }
                return metersOfMercuryAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one meter high temperature 0F
        /// </summary>
        public static IUom MetersOfMercuryAt0F {
            get {
                if (null == metersOfMercuryAt0F) {
                    metersOfMercuryAt0F = new MetersOfMercuryAt0FUnitOfMeasure();
                }
                return metersOfMercuryAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one meter high temperature 20C
        /// </summary>
        public static IUom MetersOfMercuryAt20C {
            get {
                if (null == metersOfMercuryAt20C) {
                    metersOfMercuryAt20C = new MetersOfMercuryAt20CUnitOfMeasure();
                }
                return metersOfMercuryAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one meter high temperature 4C
        /// </summary>
        public static IUom MetersOfMercuryAt4C {
            get {
                if (null == metersOfMercuryAt4C) {
                    metersOfMercuryAt4C = new MetersOfMercuryAt4CUnitOfMeasure();
                }
                return metersOfMercuryAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of mercury one meter high temperature 0C
        /// </summary>
        public static IUom MetersOfMercuryAt0C {
            get {
                if (null == metersOfMercuryAt0C) {
                    metersOfMercuryAt0C = new MetersOfMercuryAt0CUnitOfMeasure();
                }
                return metersOfMercuryAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one inch high temperature 60F
        /// </summary>
        public static IUom InchesOfWaterAt60F {
            get {
                if (null == inchesOfWaterAt60F) {
                    inchesOfWaterAt60F = new InchesOfWaterAt60FUnitOfMeasure();
                }
                return inchesOfWaterAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one inch high temperature 20F
        /// </summary>
        public static IUom InchesOfWaterAt20F {
            get {
                if (null == inchesOfWaterAt20F) {
                    inchesOfWaterAt20F = new InchesOfWaterAt20FUnitOfMeasure();
                }
                return inchesOfWaterAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one inch high temperature 0F
        /// </summary>
        public static IUom InchesOfWaterAt0F {
            get {
                if (null == inchesOfWaterAt0F) {
                    inchesOfWaterAt0F = new InchesOfWaterAt0FUnitOfMeasure();
                }
                return inchesOfWaterAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one inch high temperature 20C
        /// </summary>
        public static IUom InchesOfWaterAt20C {
            get {
                if (null == inchesOfWaterAt20C) {
                    inchesOfWaterAt20C = new InchesOfWaterAt20CUnitOfMeasure();
                }
                return inchesOfWaterAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one inch high temperature 4C
        /// </summary>
        public static IUom InchesOfWaterAt4C {
            get {
                if (null == inchesOfWaterAt4C) {
                    inchesOfWaterAt4C = new InchesOfWaterAt4CUnitOfMeasure();
                }
                return inchesOfWaterAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one inch high temperature 0C
        /// </summary>
        public static IUom InchesOfWaterAt0C {
            get {
                if (null == inchesOfWaterAt0C) {
                    inchesOfWaterAt0C = new InchesOfWaterAt0CUnitOfMeasure();
                }
                return inchesOfWaterAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one foot high temperature 60F
        /// </summary>
        public static IUom FeetOfWaterAt60F {
            get {
                if (null == feetOfWaterAt60F) {
                    feetOfWaterAt60F = new FeetOfWaterAt60FUnitOfMeasure();
                }
                return feetOfWaterAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one foot high temperature 20F
        /// </summary>
        public static IUom FeetOfWaterAt20F {
            get {
                if (null == feetOfWaterAt20F) {
                    feetOfWaterAt20F = new FeetOfWaterAt20FUnitOfMeasure();
                }
                return feetOfWaterAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one foot high temperature 0F
        /// </summary>
        public static IUom FeetOfWaterAt0F {
            get {
                if (null == feetOfWaterAt0F) {
                    feetOfWaterAt0F = new FeetOfWaterAt0FUnitOfMeasure();
                }
                return feetOfWaterAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one foot high temperature 20C
        /// </summary>
        public static IUom FeetOfWaterAt20C {
            get {
                if (null == feetOfWaterAt20C) {
                    feetOfWaterAt20C = new FeetOfWaterAt20CUnitOfMeasure();
                }
                return feetOfWaterAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one foot high temperature 4C
        /// </summary>
        public static IUom FeetOfWaterAt4C {
            get {
                if (null == feetOfWaterAt4C) {
                    feetOfWaterAt4C = new FeetOfWaterAt4CUnitOfMeasure();
                }
                return feetOfWaterAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one foot high temperature 0C
        /// </summary>
        public static IUom FeetOfWaterAt0C {
            get {
                if (null == feetOfWaterAt0C) {
                    feetOfWaterAt0C = new FeetOfWaterAt0CUnitOfMeasure();
                }
                return feetOfWaterAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one millimeter high temperature 60F
        /// </summary>
        public static IUom MillimetersOfWaterAt60F {
            get {
                if (null == millimetersOfWaterAt60F) {
                    millimetersOfWaterAt60F = new MillimetersOfWaterAt60FUnitOfMeasure();
                }
                return millimetersOfWaterAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one millimeter high temperature 20F
        /// </summary>
        public static IUom MillimetersOfWaterAt20F {
            get {
                if (null == millimetersOfWaterAt20F) {
                    millimetersOfWaterAt20F = new MillimetersOfWaterAt20FUnitOfMeasure();
                }
                return millimetersOfWaterAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one millimeter high temperature 0F
        /// </summary>
        public static IUom MillimetersOfWaterAt0F {
            get {
                if (null == millimetersOfWaterAt0F) {
                    millimetersOfWaterAt0F = new MillimetersOfWaterAt0FUnitOfMeasure();
                }
                return millimetersOfWaterAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one millimeter high temperature 20C
        /// </summary>
        public static IUom MillimetersOfWaterAt20C {
            get {
                if (null == millimetersOfWaterAt20C) {
                    millimetersOfWaterAt20C = new MillimetersOfWaterAt20CUnitOfMeasure();
                }
                return millimetersOfWaterAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one millimeter high temperature 4C
        /// </summary>
        public static IUom MillimetersOfWaterAt4C {
            get {
                if (null == millimetersOfWaterAt4C) {
                    millimetersOfWaterAt4C = new MillimetersOfWaterAt4CUnitOfMeasure();
                }
                return millimetersOfWaterAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one millimeter high temperature 0C
        /// </summary>
        public static IUom MillimetersOfWaterAt0C {
            get {
                if (null == millimetersOfWaterAt0C) {
                    millimetersOfWaterAt0C = new MillimetersOfWaterAt0CUnitOfMeasure();
                }
                return millimetersOfWaterAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one centimeter high temperature 60F
        /// </summary>
        public static IUom CentimetersOfWaterAt60F {
            get {
                if (null == centimetersOfWaterAt60F) {
                    centimetersOfWaterAt60F = new CentimetersOfWaterAt60FUnitOfMeasure();
                }
                return centimetersOfWaterAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one centimeter high temperature 20F
        /// </summary>
        public static IUom CentimetersOfWaterAt20F {
            get {
                if (null == centimetersOfWaterAt20F) {
                    centimetersOfWaterAt20F = new CentimetersOfWaterAt20FUnitOfMeasure();
                }
                return centimetersOfWaterAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one centimeter high temperature 0F
        /// </summary>
        public static IUom CentimetersOfWaterAt0F {
            get {
                if (null == centimetersOfWaterAt0F) {
                    centimetersOfWaterAt0F = new CentimetersOfWaterAt0FUnitOfMeasure();
                }
                return centimetersOfWaterAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one centimeter high temperature 20C
        /// </summary>
        public static IUom CentimetersOfWaterAt20C {
            get {
                if (null == centimetersOfWaterAt20C) {
                    centimetersOfWaterAt20C = new CentimetersOfWaterAt20CUnitOfMeasure();
                }
                return centimetersOfWaterAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one centimeter high temperature 4C
        /// </summary>
        public static IUom CentimetersOfWaterAt4C {
            get {
                if (null == centimetersOfWaterAt4C) {
                    centimetersOfWaterAt4C = new CentimetersOfWaterAt4CUnitOfMeasure();
                }
                return centimetersOfWaterAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one centimeter high temperature 0C
        /// </summary>
        public static IUom CentimetersOfWaterAt0C {
            get {
                if (null == centimetersOfWaterAt0C) {
                    centimetersOfWaterAt0C = new CentimetersOfWaterAt0CUnitOfMeasure();
                }
                return centimetersOfWaterAt0C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one meter high temperature 60F
        /// </summary>
        public static IUom MetersOfWaterAt60F {
            get {
                if (null == metersOfWaterAt60F) {
                    metersOfWaterAt60F = new MetersOfWaterAt60FUnitOfMeasure();
                }
                return metersOfWaterAt60F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one meter high temperature 20F
        /// </summary>
        public static IUom MetersOfWaterAt20F {
            get {
                if (null == metersOfWaterAt20F) {
                    metersOfWaterAt20F = new MetersOfWaterAt20FUnitOfMeasure();
                }
                return metersOfWaterAt20F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one meter high temperature 0F
        /// </summary>
        public static IUom MetersOfWaterAt0F {
            get {
                if (null == metersOfWaterAt0F) {
                    metersOfWaterAt0F = new MetersOfWaterAt0FUnitOfMeasure();
                }
                return metersOfWaterAt0F;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one meter high temperature 20C
        /// </summary>
        public static IUom MetersOfWaterAt20C {
            get {
                if (null == metersOfWaterAt20C) {
                    metersOfWaterAt20C = new MetersOfWaterAt20CUnitOfMeasure();
                }
                return metersOfWaterAt20C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one meter high temperature 4C
        /// </summary>
        public static IUom MetersOfWaterAt4C {
            get {
                if (null == metersOfWaterAt4C) {
                    metersOfWaterAt4C = new MetersOfWaterAt4CUnitOfMeasure();
                }
                return metersOfWaterAt4C;
            }
        }

        /// <summary>
        /// Unit that amount of pressure needed support a column of water one meter high temperature 0C
        /// </summary>
        public static IUom MetersOfWaterAt0C {
            get {
                if (null == metersOfWaterAt0C) {
                    metersOfWaterAt0C = new MetersOfWaterAt0CUnitOfMeasure();
                }
                return metersOfWaterAt0C;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom DegreeCelsius {
            get {
                if (null == degreeCelsius) {
                    degreeCelsius = new DegreeCelsiusUnitOfMeasure();
                }
                return degreeCelsius;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom DegreeFahrenheit {
            get {
                if (null == degreeFahrenheit) {
                    degreeFahrenheit = new DegreeFahrenheitUnitOfMeasure();
                }
                return degreeFahrenheit;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Kelvin {
            get {
                if (null == kelvin) {
                    kelvin = new KelvinUnitOfMeasure();
                }
                return kelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Attokelvin {
            get {
                if (null == attokelvin) {
                    attokelvin = new AttokelvinUnitOfMeasure();
                }
                return attokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Centikelvin {
            get {
                if (null == centikelvin) {
                    centikelvin = new CentikelvinUnitOfMeasure();
                }
                return centikelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Decakelvin {
            get {
                if (null == decakelvin) {
                    decakelvin = new DecakelvinUnitOfMeasure();
                }
                return decakelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Decikelvin {
            get {
                if (null == decikelvin) {
                    decikelvin = new DecikelvinUnitOfMeasure();
                }
                return decikelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Exakelvin {
            get {
                if (null == exakelvin) {
                    exakelvin = new ExakelvinUnitOfMeasure();
                }
                return exakelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Femtokelvin {
            get {
                if (null == femtokelvin) {
                    femtokelvin = new FemtokelvinUnitOfMeasure();
                }
                return femtokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Gigakelvin {
            get {
                if (null == gigakelvin) {
                    gigakelvin = new GigakelvinUnitOfMeasure();
                }
                return gigakelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Hectokelvin {
            get {
                if (null == hectokelvin) {
                    hectokelvin = new HectokelvinUnitOfMeasure();
                }
                return hectokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Kilokelvin {
            get {
                if (null == kilokelvin) {
                    kilokelvin = new KilokelvinUnitOfMeasure();
                }
                return kilokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Megakelvin {
            get {
                if (null == megakelvin) {
                    megakelvin = new MegakelvinUnitOfMeasure();
                }
                return megakelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Microkelvin {
            get {
                if (null == microkelvin) {
                    microkelvin = new MicrokelvinUnitOfMeasure();
                }
                return microkelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Millikelvin {
            get {
                if (null == millikelvin) {
                    millikelvin = new MillikelvinUnitOfMeasure();
                }
                return millikelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Nanokelvin {
            get {
                if (null == nanokelvin) {
                    nanokelvin = new NanokelvinUnitOfMeasure();
                }
                return nanokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Petakelvin {
            get {
                if (null == petakelvin) {
                    petakelvin = new PetakelvinUnitOfMeasure();
                }
                return petakelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Picokelvin {
            get {
                if (null == picokelvin) {
                    picokelvin = new PicokelvinUnitOfMeasure();
                }
                return picokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Terakelvin {
            get {
                if (null == terakelvin) {
                    terakelvin = new TerakelvinUnitOfMeasure();
                }
                return terakelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Yoctokelvin {
            get {
                if (null == yoctokelvin) {
                    yoctokelvin = new YoctokelvinUnitOfMeasure();
                }
                return yoctokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Yottakelvin {
            get {
                if (null == yottakelvin) {
                    yottakelvin = new YottakelvinUnitOfMeasure();
                }
                return yottakelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Zeptokelvin {
            get {
                if (null == zeptokelvin) {
                    zeptokelvin = new ZeptokelvinUnitOfMeasure();
                }
                return zeptokelvin;
            }
        }

        /// <summary>
        /// Units that are measures of thermodynamic temperature, like Kelvin, Celsius, and Fahrenheit
        /// </summary>
        public static IUom Zettakelvin {
            get {
                if (null == zettakelvin) {
                    zettakelvin = new ZettakelvinUnitOfMeasure();
                }
                return zettakelvin;
            }
        }

        ///<summary>
        /// Units that are measures of torque, like lb-in
        /// </summary>
        public static IUom PoundForceInch {
            get {
                if (null == poundForceInch) {
                    poundForceInch = new PoundForceInchUnitOfMeasure();
                }
                return poundForceInch;
            }
        }

        ///<summary>
        /// Units that are measures of torque, like in⋅oz
        /// </summary>
        public static IUom OunceForceInch {
            get {
                if (null == ounceForceInch) {
                    ounceForceInch = new OunceForceInchUnitOfMeasure();
                }
                return ounceForceInch;
            }
        }

        ///<summary>
        /// Units that are measures of torque, like N⋅m
        /// </summary>
        public static IUom NewtonMeter {
            get {
                if (null == newtonMeter) {
                    newtonMeter = new NewtonMeterUnitOfMeasure();
                }
                return newtonMeter;
            }
        }

        /// <summary>
        /// Units that are measures of relative humidity, like %RH
        /// </summary>
        public static IUom RelativeHumidity {
            get {
                if (null == relativeHumidity) {
                    relativeHumidity = new RelativeHumidityUnitOfMeasure();
                }
                return relativeHumidity;
            }
        }

        /// <summary>
        /// Units that are measures of radians, like radians and milliradians.
        /// </summary>
        public static IUom Radians {
            get {
                if (null == radians) {
                    radians = new RadiansUnitOfMeasure();
                }
                return radians;
            }
        }

    }

}
