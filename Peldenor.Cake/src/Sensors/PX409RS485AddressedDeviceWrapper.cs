/*
 * Adapts one address-selected PX409 pressure transducer on a shared RS-485 bus to the program's
 * sensor interfaces. Identity, firmware, calibrated range and filter settings are read from the
 * device object on every access. Device units and pressure references are translated into the
 * program's own enums through two static lookup tables, and each reading is converted the same
 * way. Initialize prepares the device before anything else uses it, and Dispose releases only the
 * device object, never the bus passed in.
 */
using System;
using System.Collections.Generic;
using Peldenor.Cake.Measures;
using Peldenor.Devices.Products.PX409RS485;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;

namespace Peldenor.Cake.Sensors
{
    public class PX409RS485AddressedDeviceWrapper : ISensor, IDisposable, IFirmwareDescription, ISerializedSensor, ICalibratedRange, ICalibratedPressureRange
    {
        /// <summary>
        /// Device object that every property and method forwards to; it is set once, in the
        /// constructor.
        /// </summary>
        PX409RS485AddressedDevice px409;
        /// <summary>
        /// Shared bus, used here only to report its resource name; this wrapper does not dispose
        /// it.
        /// </summary>
        PX409RS485Bus rs485Bus;
        
        public PX409RS485AddressedDeviceWrapper(PX409RS485Bus rs485Bus, PX409RS485AddressedDevice px409)
        {
            this.px409 = px409;
            this.rs485Bus = rs485Bus;
        }

        public string Identifier
        {
            get
            {
                // Prefixes the serial number with the product tag, so serial 12345 gives
                // "PX409-RS485;12345".
                return "PX409-RS485;" + this.px409.SerialNumber;
            }
        }

        public string ConnectionResourceName
        {
            get
            {
                return rs485Bus.ResourceName;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return px409.Initialized;
            }
        }

        /// <summary>
        /// Translates device units to program units. A device unit absent from this table makes
        /// UnitOfMeasure and GetMeasurement throw KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private static Dictionary<Peldenor.Measurements.IUom, EngineeringUnit> unitMap = new Dictionary<IUom, EngineeringUnit>()
        {
            { PressureUom.Bar, EngineeringUnit.Bar },
            { PressureUom.FeetOfWaterAt4C, EngineeringUnit.FeetOfWaterAt4C },
            { PressureUom.Hectopascal, EngineeringUnit.Hectopascal },
            { PressureUom.InchesOfMercuryAt60F, EngineeringUnit.InchesOfMercury },
            { PressureUom.InchesOfWaterAt4C, EngineeringUnit.InchesOfWaterAt4C },
            { PressureUom.Kilopascal, EngineeringUnit.Kilopascal },
            { PressureUom.MillimetersOfMercuryAt60F, EngineeringUnit.MilimetersOfMercury },
            { PressureUom.Millibar, EngineeringUnit.Millibar },
            { PressureUom.Pascal, EngineeringUnit.Pascal },
            { PressureUom.Psi, EngineeringUnit.Psi },
            { PressureUom.Torr, EngineeringUnit.Torr },
        };

        /// <summary>
        /// Several device references collapse into one program value: CompoundGauge, Gauge and
        /// Weighted all report as Gauge. A reference missing from this table throws
        /// KeyNotFoundException from PressureReference.
        /// </summary>
        private static Dictionary<Peldenor.Measurements.PressureReference, PressureReferenceType> pressureReferenceMap = new Dictionary<Peldenor.Measurements.PressureReference, PressureReferenceType>()
        {
            { Peldenor.Measurements.PressureReference.Absolute, PressureReferenceType.Absolute },
            { Peldenor.Measurements.PressureReference.CompoundGauge, PressureReferenceType.Gauge },
            { Peldenor.Measurements.PressureReference.Differential, PressureReferenceType.Differential },
            { Peldenor.Measurements.PressureReference.Gauge, PressureReferenceType.Gauge },
            { Peldenor.Measurements.PressureReference.SealedGauge, PressureReferenceType.SealedGauge },
            { Peldenor.Measurements.PressureReference.Vacuum, PressureReferenceType.Vacuum },
            { Peldenor.Measurements.PressureReference.Weighted, PressureReferenceType.Gauge }
        };

        public string FirmwareName
        {
            get
            {
                return px409.EnqResponse.FirmwareName;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return this.px409.EnqResponse.FirmwareRevision;
            }
        }

        public string SerialNumber
        {
            get
            {
                return this.px409.SerialNumber;
            }
        }

        public EngineeringUnit UnitOfMeasure
        {
            get
            {
                return unitMap[px409.Uom];
            }
        }

        public PressureReferenceType PressureReference
        {
            get
            {
                return pressureReferenceMap[px409.PressureReference];
            }
        }

        public double LowRange
        {
            get
            {
                return this.px409.RangeLow;
            }
        }

        public double HighRange
        {
            get
            {
                return this.px409.RangeHigh;
            }
        }

        public int CalibratedDecimalPlaces
        {
            get
            {
                return this.px409.DecimalPlaces;
            }
        }

        public PX409HighSpeedSampleRate SampleRate
        {
            get
            {
                // The casts between the two enums go by underlying numeric value, so both enums
                // must keep the same number for each rate or the getter and setter will pick the
                // wrong rate.
                return (PX409HighSpeedSampleRate)this.px409.SampleRate;
            }
            set
            {
                this.px409.SampleRate = (PX409RS485Protocol.PX409SampleRate)value;
            }
        }

        public int MovingAverageFilterValue
        {
            get
            {
                return this.px409.MovingAverageFilter;
            }
            set
            {
                this.px409.MovingAverageFilter = value;
            }
        }

        public int IirFilterValue
        {
            get
            {
                return this.px409.IirFilter;
            }
            set
            {
                this.px409.IirFilter = value;
            }
        }

        public int BoxcarFilterValue
        {
            get
            {
                return this.px409.BoxcarFilter;
            }
            set
            {
                this.px409.BoxcarFilter = value;
            }
        }


        public byte UnitAddress
        {
            get
            {
                return this.px409.UnitAddress;
            }
        }

        public void Initialize()
        {
            // The device is initialized first, so the wrapper handed to the configuration reader
            // on the next line already exposes values read from the device.
            this.px409.Initialize(null, false, false, string.Empty);
            PX409RS485AddressedDeviceConfiguration.ReadFromSensor(this);
        }

        public void Close()
        {
            this.px409.Close();
        }

        public Measurement GetMeasurement()
        {
            var pressure = this.px409.ReadPressure();
            // Each reading is tagged with the unit reported alongside it, not a cached unit. A
            // unit missing from unitMap throws here.
            return new Measurement(pressure.Magnitude, unitMap[pressure.Uom]);
        }

        public void Dispose()
        {
            // The null check covers a wrapper built with a null device. Only the device is
            // disposed; the bus is left to whoever supplied it.
            if (this.px409 != null)
            {
                this.px409.Dispose();
            }
        }
    }
}
