/*
 * Wraps one PX409 USB pressure device, located through an Ftd2xx device info node, behind the
 * program's sensor interfaces. The constructor only stores the node. Initialize creates and opens
 * the device object and subscribes to its streaming event, and almost every other member forwards
 * to that object, so those members fail until Initialize has run. Device units and pressure
 * references are translated through two static maps, and each streamed batch is turned into a
 * Measurement list and raised again as MeasurementsAvailable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Peldenor.Cake.Measures;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.PX409Usbh;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;

namespace Peldenor.Cake.Sensors.Usb
{
    [UsbDescription("USBPX2")]
    public class PX409UsbhDeviceWrapper : IUsbSensor, IFirmwareDescription, ISerializedSensor, IStreamMeasurements, ICalibratedRange, ICalibratedPressureRange
    {
        // Warning!!! Must be kept in sync with Peldenor.Devices.Products.PX409Usbh.PX409UsbhUom
        static Dictionary<IUom, EngineeringUnit> unitMap = new Dictionary<IUom, EngineeringUnit>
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
            { PressureUom.Torr, EngineeringUnit.Torr }
        };

        /// <summary>
        /// Several device references collapse onto one program type: Barometric, Gauge and Zero all
        /// map to Gauge, so PressureReference cannot tell them apart.
        /// </summary>
        static Dictionary<PressureReference, PressureReferenceType> pressureReferenceMap = new Dictionary<PressureReference, PressureReferenceType>
        {
            {Peldenor.Measurements.PressureReference.Absolute, PressureReferenceType.Absolute},
            {Peldenor.Measurements.PressureReference.Barometric, PressureReferenceType.Gauge},
            {Peldenor.Measurements.PressureReference.Differential, PressureReferenceType.Differential},
            {Peldenor.Measurements.PressureReference.Gauge, PressureReferenceType.Gauge},
            {Peldenor.Measurements.PressureReference.SealedGauge, PressureReferenceType.SealedGauge},
            {Peldenor.Measurements.PressureReference.Vacuum, PressureReferenceType.Vacuum},
            {Peldenor.Measurements.PressureReference.Zero, PressureReferenceType.Gauge}
        };

        /// <summary>
        /// Null until Initialize runs; IsInitialized and Dispose check for that, while the other
        /// forwarding members do not.
        /// </summary>
        private PX409UsbhDevice px409;
        private FTDeviceInfoNode ftd2xxInfoNode;

        public PX409UsbhDeviceWrapper(FTDeviceInfoNode deviceInfo)
        {
            ftd2xxInfoNode = deviceInfo;
        }

        #region Public Interface

        public event EventHandler<MeasurementsAvailableEventArgs> MeasurementsAvailable;

        public string UsbDescription { get { return ftd2xxInfoNode.Description; } }
        public string UsbSerialNumber { get { return ftd2xxInfoNode.SerialNumber; } }
        /// <summary>
        /// Built only from the info node's USB serial number, so it is available before Initialize.
        /// </summary>
        public string Identifier { get { return "PX409-USBH;" + UsbSerialNumber; } }
        public string ConnectionResourceName { get { return ftd2xxInfoNode.ResourceName; } }
        /// <summary>
        /// False before Initialize, and also while the device object reports that it is not
        /// initialized.
        /// </summary>
        public bool IsInitialized { get { return px409 != null && px409.Initialized; } }
        public string FirmwareName { get { return px409.EnqResponse.FirmwareName; } }
        public string FirmwareVersion { get { return px409.EnqResponse.FirmwareRevision; } }
        public string SerialNumber { get { return px409.SerialNumber; } }
        public bool IsStreaming { get { return px409.IsStreamingMeasurements; } }
        /// <summary>
        /// Looks up the device's current unit in unitMap; a unit with no entry throws
        /// KeyNotFoundException.
        /// </summary>
        public EngineeringUnit UnitOfMeasure { get { return unitMap[px409.Uom]; } }
        public PressureReferenceType PressureReference { get { return pressureReferenceMap[px409.PressureReference]; } }
        public double LowRange { get { return px409.RangeLow; } }
        public double HighRange { get { return px409.RangeHigh; } }
        public int CalibratedDecimalPlaces { get { return px409.DecimalPlaces; } }

        /// <summary>
        /// The two enum types are converted by numeric value in both directions, so their members
        /// must keep matching underlying values.
        /// </summary>
        public PX409HighSpeedSampleRate SampleRate
        {
            get { return (PX409HighSpeedSampleRate)px409.SampleRate; }
            set { px409.SampleRate = (PX409UsbhProtocol.PX409SampleRate)value; }
        }
        public int MovingAverageFilterValue
        {
            get { return px409.MovingAverageFilter; }
            set { px409.MovingAverageFilter = value; }
        }
        public int IirFilterValue
        {
            get { return px409.IirFilter; }
            set { px409.IirFilter = value; }
        }
        public int BoxcarFilterValue
        {
            get { return px409.BoxcarFilter; }
            set { px409.BoxcarFilter = value; }
        }

        #endregion

        #region Required Public Interface

        /// <summary>
        /// Order matters: the device object must exist before the handler is attached, and
        /// ReadFromSensor comes last because every property it reads goes through px409.
        /// </summary>
        public void Initialize()
        {
            px409 = new PX409UsbhDevice();
            px409.Initialize(ftd2xxInfoNode.ResourceName, false, false, string.Empty);
            px409.StreamPressureMeasurement += StreamingMeasurementsReceived;

            PX409UsbhDeviceConfiguration.ReadFromSensor(this);
        }

        /// <summary>
        /// Unlike Dispose, Close has no null check, so it throws if Initialize never ran.
        /// </summary>
        public void Close()
        {
            px409.Close();
        }

        /// <summary>
        /// Reads one pressure synchronously and converts it with the unit carried on that reading,
        /// not with the UnitOfMeasure property.
        /// </summary>
        public Measurement GetMeasurement()
        {
            Pressure measure = px409.ReadPressure();
            return new Measurement(measure.Magnitude, unitMap[measure.Uom]);
        }

        /// <summary>
        /// Can be called before Initialize, because it skips a null device object.
        /// </summary>
        public void Dispose()
        {
            if (px409 != null)
            {
                px409.Dispose();
            }
        }

        public void StartStreaming()
        {
            px409.StartStreaming();
        }

        public void StopStreaming()
        {
            px409.StopStreaming();
        }

        #endregion

        /// <summary>
        /// Runs for each batch the device streams. The handler is copied to a local so that a
        /// concurrent unsubscribe cannot null it between the check and the call, and no list is
        /// built when nobody is listening. The unit is read once, so every reading in the batch
        /// gets the same unit.
        /// </summary>
        private void StreamingMeasurementsReceived(object sender, PX409UsbhStreamPressureEventArgs args)
        {
            var handler = MeasurementsAvailable;
            if( handler != null )
            {
                EngineeringUnit unit = UnitOfMeasure;
                List<Measurement> readings = args.Measurements.Select( m => new Measurement( m, unit ) ).ToList();
                var e = new MeasurementsAvailableEventArgs( readings );
                handler(this, e);
            }
        }
    }
}
