/*
 * Represents a transducer that is alone on its bus. Bus calls here carry no address, and the
 * unit's address is instead read from the device during initialization. Construction reads the
 * serial number (unless supplied), address, units, firmware revision and range. Filter, sample
 * rate and switch settings are read lazily and cached, while setters cache the value the bus
 * reports back. The class can also stream readings: it subscribes to the bus's ReadingsReceived
 * event and re-raises each batch from its own ReadingsReceived event, with itself as sender.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Peldenor.Products.RS485
{
    public class PX409RS485Standalone : IPX409RS485
    {
        #region Constructors

        /// <summary>
        /// Internal, so instances come from bus-side code. This constructor is where
        /// IsStandaloneMode becomes true. A null serialNumber makes Initialize query the device for
        /// it.
        /// </summary>
        internal PX409RS485Standalone(PX409RS485Bus bus, string serialNumber)
        {
            RS485Bus = bus;
            IsStandaloneMode = true;
            SerialNumber = serialNumber;

            Initialize(serialNumber == null);
        }

        #endregion

        #region Properties

        public PX409RS485Bus RS485Bus { get; private set; }

        public bool IsStandaloneMode { get; private set; }

        public int UnitAddress { get; private set; }

        public string SerialNumber { get; private set; }

        public string Units { get; private set; }

        public string FirmwareRevision { get; private set; }

        public double RangeLow { get; private set; }

        public double RangeHigh { get; private set; }

        /// <summary>
        /// Reflects the bus's state, not whether this object has subscribed, so StartStreaming's
        /// guard depends on the bus.
        /// </summary>
        public bool IsStreaming { get { return RS485Bus.IsStreaming; } }

        /// <summary>
        /// Null until the first get. After that, the getter returns the cached value without
        /// another bus read.
        /// </summary>
        int? iirFilterValue;
        public int IirFilter
        {
            get
            {
                if (!iirFilterValue.HasValue)
                    return (iirFilterValue = RS485Bus.ReadIirFilterValue()).Value;
                else
                    return iirFilterValue.Value;
            }
            set
            {
                // Caches the bus's returned value, not the requested one.
                iirFilterValue = RS485Bus.WriteIirFilterValue(value);
            }
        }

        int? movingAverageFilterValue;

        public int MovingAverageFilter
        {
            get
            {
                if (!movingAverageFilterValue.HasValue)
                    return (movingAverageFilterValue = RS485Bus.ReadMovingAverageFilterValue()).Value;
                else
                    return movingAverageFilterValue.Value;
            }
            set
            {
                movingAverageFilterValue = RS485Bus.WriteMovingAverageFilterValue(value);
            }
        }

        int? boxcarFilterValue;
        public int BoxcarFilter
        {
            get
            {
                if (!boxcarFilterValue.HasValue)
                    return (boxcarFilterValue = RS485Bus.ReadBoxcarFilterValue()).Value;
                else
                    return boxcarFilterValue.Value;
            }
            set
            {
                boxcarFilterValue = RS485Bus.WriteBoxcarFilterValue(value);
            }
        }

        PX409RS485SampleRate? sampleRate;
        public PX409RS485SampleRate SampleRate
        {
            get
            {
                if (!sampleRate.HasValue)
                    return (sampleRate = (PX409RS485SampleRate)RS485Bus.ReadSampleRateValue()).Value;
                else
                    return sampleRate.Value;
            }
            set
            {
                // The enum is sent as its int code (Sps320 becomes 6), and the reply is cast back
                // unchecked, so a code outside 0 to 6 yields an unnamed enum value.
                sampleRate = (PX409RS485SampleRate)RS485Bus.WriteSampleRateValue((int)value);
            }
        }

        bool? isAnalogOutputEnabled;
        public bool IsAnalogOutputEnabled
        {
            get
            {
                if (!isAnalogOutputEnabled.HasValue)
                    return (isAnalogOutputEnabled = RS485Bus.ReadAnalogOutputStateValue() == 1).Value;
                else
                    return isAnalogOutputEnabled.Value;
            }
            set
            {
                // true is sent as 1 and false as 0, and the cache follows the reply.
                isAnalogOutputEnabled = RS485Bus.WriteAnalogOutputStateValue(value ? 1 : 0) == 1;
            }
        }

        bool? isTerminationResistorEnabled;
        public bool IsTerminationResistorEnabled
        {
            get
            {
                if (!isTerminationResistorEnabled.HasValue)
                    return (isTerminationResistorEnabled = RS485Bus.ReadTerminationResistorStateValue() == 1).Value;
                else
                    return isTerminationResistorEnabled.Value;
            }
            set
            {
                isTerminationResistorEnabled = RS485Bus.WriteTerminationResistorStateValue(value ? 1 : 0) == 1;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Re-reads the serial number, address, units, firmware revision and range. The cached
        /// filter and switch values stay as they are.
        /// </summary>
        public void Initialize()
        {
            Initialize(true);
        }

        public double ReadPressure()
        {
            return RS485Bus.ReadFullPrecisionPressure();
        }

        public void ChangeUnitAddress(int newAddress)
        {
            // UnitAddress takes the address the bus reports after the write.
            UnitAddress = RS485Bus.WriteUnitAddress(newAddress);
        }

        /// <summary>
        /// The returned object comes from the bus, and this instance's fields are not altered by
        /// the call.
        /// </summary>
        public PX409RS485Multidrop ConvertToMultidrop()
        {
            return RS485Bus.ChangeStandaloneToMultidrop();
        }

        /// <summary>
        /// If the bus already reports streaming, this object neither subscribes nor starts, so it
        /// raises no events for a stream started elsewhere. Subscribing before starting lets
        /// readings raised as soon as streaming begins reach this object.
        /// </summary>
        public void StartStreaming()
        {
            if (!IsStreaming)
            {
                RS485Bus.ReadingsReceived += RS485Bus_ReadingsReceived;
                RS485Bus.StartStreaming();
            }
        }

        /// <summary>
        /// There is no IsStreaming guard here: the stop request is sent and the handler is removed
        /// on every call.
        /// </summary>
        public void StopStreaming()
        {
	        RS485Bus.StopStreaming();
	        RS485Bus.ReadingsReceived -= RS485Bus_ReadingsReceived;
        }

        public event EventHandler<ReadingsReceivedEventArgs> ReadingsReceived;
         
        protected virtual void OnReadingsReceived(ReadingsReceivedEventArgs args)
        {
            // Copying the delegate to a local means that a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = ReadingsReceived;
            if (handler != null)
                handler(this, args);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Relays the bus's event arguments unchanged, but the sender becomes this object instead
        /// of the bus.
        /// </summary>
        private void RS485Bus_ReadingsReceived(object sender, ReadingsReceivedEventArgs args)
        {
            OnReadingsReceived(args);
        }

        /// <summary>
        /// Unlike the multidrop version, this version also reads the unit address from the device.
        /// </summary>
        private void Initialize(bool readSerialNumber)
        {
            if (readSerialNumber)
                SerialNumber = RS485Bus.ReadSerialNumber();

            UnitAddress = RS485Bus.ReadUnitAddress();

            Units = RS485Bus.ReadUnits();

            var enqResponse = RS485Bus.ReadEnqResponse();
            FirmwareRevision = enqResponse.FirmwareRevision;

            // Convert range string into its low and high components
            var rangeParts = enqResponse.Range.Split(new[] { ' ' }, 4);
            double rangeValue;
            double rangeHighValue;
            // The range text is split into at most four space-separated parts, and parts 0 and 2
            // become the low and high values. For example, "0 to 100 PSI" gives 0 and 100. Any
            // other shape or a failed parse leaves the previous values, which are 0 on first use.
            if (rangeParts.Length == 4
                && double.TryParse(rangeParts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out rangeValue)
                && double.TryParse(rangeParts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out rangeHighValue))
            {
                RangeLow = rangeValue;
                RangeHigh = rangeHighValue;
            }
        }

        #endregion
    }
}
