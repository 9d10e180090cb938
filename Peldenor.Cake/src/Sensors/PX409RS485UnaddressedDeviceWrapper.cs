/*
 * Adapts a PX409 pressure transducer, reached without a unit address on an RS-485 bus, to the
 * program's sensor interfaces and adds measurement streaming on top of single reads. Identity,
 * firmware, range and filter properties forward straight to the device object, with units and
 * pressure references translated through static lookup tables. Initialize prepares the device,
 * subscribes to its stream event and sets the sample rate to Sps320. After StartStreaming, each
 * batch the device raises is converted into program measurements and raised again as
 * MeasurementsAvailable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldenor.Cake.Measures;
using Peldenor.Devices.Products.PX409RS485;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;

namespace Peldenor.Cake.Sensors
{
    public class PX409RS485UnaddressedDeviceWrapper : ISensor, IDisposable, IFirmwareDescription, ISerializedSensor, ICalibratedRange, ICalibratedPressureRange, IStreamMeasurements
    {
        /// <summary>
        /// Device object that all properties, reads and streaming calls forward to; it is set once,
        /// in the constructor.
        /// </summary>
        PX409RS485UnaddressedDevice px409;
        /// <summary>
        /// Shared bus, used only for its resource name and never disposed by this wrapper.
        /// </summary>
        PX409RS485Bus rs485Bus;

        public PX409RS485UnaddressedDeviceWrapper(PX409RS485Bus rs485Bus, PX409RS485UnaddressedDevice px409)
        {
            this.rs485Bus = rs485Bus;
            this.px409 = px409;
        }

        /// <summary>
        /// Raised once for each batch the device streams, and only while at least one handler is
        /// attached. All measurements in a batch share one unit.
        /// </summary>
        public event EventHandler<MeasurementsAvailableEventArgs> MeasurementsAvailable;

        public string Identifier
        {
            get
            {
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
        /// A device unit absent from this table makes UnitOfMeasure, GetMeasurement and the stream
        /// handler throw KeyNotFoundException.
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
        /// CompoundGauge, Gauge and Weighted all report as Gauge. A reference missing from this
        /// table throws KeyNotFoundException.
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

        public bool IsStreaming
        {
            get
            {
                return this.px409.IsStreamingMeasurements;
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
                // The two rate enums are cast by underlying number, so they must keep matching
                // values for each rate.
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

        public void Initialize()
        {
            this.px409.Initialize(null, false, false, string.Empty);
            // The subscription is added on every Initialize call. Calling Initialize twice
            // attaches the handler twice, and each streamed batch then raises
            // MeasurementsAvailable twice.
            this.px409.StreamPressureMeasurement += this.StreamingMeasurementsReceived;
            // Runs after the device is initialized, so the wrapper's device-backed properties
            // return values read from the device.
            PX409RS485UnaddressedDeviceConfiguration.ReadFromSensor(this);

            // Any other rate found on the device is replaced by Sps320. The write is skipped when
            // the device already reports that rate.
            if (this.SampleRate != PX409HighSpeedSampleRate.Sps320)
            {
                this.SampleRate = PX409HighSpeedSampleRate.Sps320;
            }
        }

        public void Close()
        {
            this.px409.Close();
        }

        public Measurement GetMeasurement()
        {
            var pressure = this.px409.ReadPressure();
            // Each reading is tagged with the unit reported alongside it; an unmapped unit throws.
            return new Measurement(pressure.Magnitude, unitMap[pressure.Uom]);
        }

        public void Dispose()
        {
            // Only the device is disposed; the bus stays with whoever supplied it.
            if (this.px409 != null)
            {
                this.px409.Dispose();
            }
        }

        public void StartStreaming()
        {
            // Batches reach MeasurementsAvailable only through the subscription made in
            // Initialize, so Initialize must run before streaming starts.
            this.px409.StartStreaming();
        }

        public void StopStreaming()
        {
            this.px409.StopStreaming();
        }

        private void StreamingMeasurementsReceived(object sender, PX409RS485StreamPressureEventArgs args)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a NullReferenceException.
            var handler = this.MeasurementsAvailable;
            if (handler != null)
            {
                // The unit is read once per batch, so every measurement in the batch gets the unit
                // current when the batch arrives. An unmapped unit throws inside the device's
                // event.
                EngineeringUnit unit = this.UnitOfMeasure;
                // ToList runs the conversion once, so handlers that enumerate the list several
                // times see the same Measurement objects.
                var eventArgs = new MeasurementsAvailableEventArgs(args.Measurements.Select(m => new Measurement(m, unit)).ToList());
                handler(this, eventArgs);
            }
        }
    }
}
