/*
 * Represents one transducer that shares a bus with others and is reached by its UnitAddress, which
 * every bus call here passes along. Construction reads the device's identity data at once: the
 * serial number (only when none is supplied), the units, the firmware revision and the range.
 * Filter, sample rate and switch settings are read lazily, once per instance, and kept in nullable
 * fields. Each setter writes through the bus and caches the value the bus reports back. Nothing in
 * the class clears those caches, and IsStandaloneMode is never assigned here, so it stays false.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Peldenor.Products.RS485
{
    public class PX409RS485Multidrop : IPX409RS485
    {
        #region Constructors

        /// <summary>
        /// Internal, so instances are created by bus-side code. A null serialNumber makes
        /// Initialize read it from the device. A supplied serial number is kept and that read is
        /// skipped.
        /// </summary>
        internal PX409RS485Multidrop(PX409RS485Bus bus, int address, string serialNumber)
        {
            RS485Bus = bus;
            UnitAddress = address;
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
        /// Null means "not read yet". The first get costs one bus round trip, and later gets return
        /// the cached value without touching the bus.
        /// </summary>
        int? iirFilterValue;
        public int IirFilter
        {
            get
            {
                if (!iirFilterValue.HasValue)
                    return (iirFilterValue = RS485Bus.ReadIirFilterValue(UnitAddress)).Value;
                else
                    return iirFilterValue.Value;
            }
            set
            {
                // The cache takes the value returned by the write call, not the value passed in,
                // so it holds whatever the bus reports after writing.
                iirFilterValue = RS485Bus.WriteIirFilterValue(UnitAddress, value);
            }
        }

        int? movingAverageFilterValue;
        public int MovingAverageFilter
        {
            get
            {
                if (!movingAverageFilterValue.HasValue)
                    return (movingAverageFilterValue = RS485Bus.ReadMovingAverageFilterValue(UnitAddress)).Value;
                else
                    return movingAverageFilterValue.Value;
            }
            set
            {
                movingAverageFilterValue = RS485Bus.WriteMovingAverageFilterValue(UnitAddress, value);
            }
        }

        int? boxcarFilterValue;
        public int BoxcarFilter
        {
            get
            {
                if (!boxcarFilterValue.HasValue)
                    return (boxcarFilterValue = RS485Bus.ReadBoxcarFilterValue(UnitAddress)).Value;
                else
                    return boxcarFilterValue.Value;
            }
            set
            {
                boxcarFilterValue = RS485Bus.WriteBoxcarFilterValue(UnitAddress, value);
            }
        }

        PX409RS485SampleRate? sampleRate;
        public PX409RS485SampleRate SampleRate
        {
            get
            {
                if (!sampleRate.HasValue)
                    return (sampleRate = (PX409RS485SampleRate)RS485Bus.ReadSampleRateValue(UnitAddress)).Value;
                else
                    return sampleRate.Value;
            }
            set
            {
                // The enum goes out as its int code (Sps160 becomes 5), and the returned int is
                // cast back. A C# enum cast does not validate, so a returned number outside 0 to 6
                // becomes an unnamed enum value rather than an error.
                sampleRate = (PX409RS485SampleRate)RS485Bus.WriteSampleRateValue(UnitAddress, (int)value);
            }
        }

        bool? isAnalogOutputEnabled;
        public bool IsAnalogOutputEnabled
        {
            get
            {
                if (!isAnalogOutputEnabled.HasValue)
                    return (isAnalogOutputEnabled = RS485Bus.ReadAnalogOutputStateValue(UnitAddress) == 1).Value;
                else
                    return isAnalogOutputEnabled.Value;
            }
            set
            {
                // true is sent as 1 and false as 0, and the cache follows the bus's reply rather
                // than the requested state.
                isAnalogOutputEnabled = RS485Bus.WriteAnalogOutputStateValue(UnitAddress, value ? 1 : 0) == 1;
            }
        }

        bool? isTerminationResistorEnabled;
        public bool IsTerminationResistorEnabled
        {
            get
            {
                if (!isTerminationResistorEnabled.HasValue)
                    return (isTerminationResistorEnabled = RS485Bus.ReadTerminationResistorStateValue(UnitAddress) == 1).Value;
                else
                    return isTerminationResistorEnabled.Value;
            }
            set
            {
                isTerminationResistorEnabled = RS485Bus.WriteTerminationResistorStateValue(UnitAddress, value ? 1 : 0) == 1;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Re-reads the serial number, units, firmware revision and range. The cached filter,
        /// sample rate and switch values are left untouched.
        /// </summary>
        public void Initialize()
        {
            Initialize(true);
        }

        public double ReadPressure()
        {
            return RS485Bus.ReadFullPrecisionPressure(UnitAddress);
        }

        /// <summary>
        /// The address returned by the bus replaces UnitAddress, so every later call from this
        /// object targets that address.
        /// </summary>
        public void ChangeUnitAddress(int newAddress)
        {
            UnitAddress = RS485Bus.WriteUnitAddress(UnitAddress, newAddress);
        }

        /// <summary>
        /// Returns the object produced by the bus. This instance's address and caches are not
        /// changed by the call.
        /// </summary>
        public PX409RS485Standalone ConvertToStandalone()
        {
            return RS485Bus.ChangeMultidropToStandalone(UnitAddress);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Reads run in this order over the bus, and each one is addressed to UnitAddress, so the
        /// address must already be set before this runs.
        /// </summary>
        private void Initialize(bool readSerialNumber)
        {
            if (readSerialNumber)
                SerialNumber = RS485Bus.ReadSerialNumber(UnitAddress);

            Units = RS485Bus.ReadUnits(UnitAddress);

            var enqResponse = RS485Bus.ReadEnqResponse(UnitAddress);
            FirmwareRevision = enqResponse.FirmwareRevision;

            // Convert range string into its low and high components
            var rangeParts = enqResponse.Range.Split(new[] { ' ' }, 4);
            double rangeValue;
            double rangeHighValue;
            // Split with a limit of 4 keeps any extra spaces inside the last part, and only parts
            // 0 and 2 are parsed. For example, "-14.7 to 100 PSI" gives RangeLow -14.7 and
            // RangeHigh 100. Fewer than four parts, or a failed parse, leaves both values as they
            // were, which is 0 on the first run.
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
