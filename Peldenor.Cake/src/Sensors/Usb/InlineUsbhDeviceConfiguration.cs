/*
 * Keeps a detached, editable copy of one inline USB sensor's settings so that edits never touch
 * the sensor until they are explicitly applied. ReadFromSensor fills a new instance from the
 * sensor wrapper, and Copy makes a second instance to edit. ApplyChangesToSensor then compares the
 * edited copy with the untouched one and writes only the filter and sample-rate values that
 * differ. Equals and GetHashCode compare two copies on the calibration, scaling, filter and rate
 * values, and the static option lists give the allowed choices for each editable setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Peldenor.Cake.Measures;
using Peldenor.Cake.Properties;

namespace Peldenor.Cake.Sensors.Usb
{
    /// <summary>
    /// A class to contain devices' settings.  This is needed for editing settings because the sensors'
    /// original settings cannot be edited.  On the sensors, the original values will be overwritten.
    /// </summary>
    public class InlineUsbhDeviceConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// Option list with "OFF" mapped to 0, followed by 2 through 255 (Range(2, 254) yields 254
        /// values starting at 2). Value 1 is absent because ReadFromSensor turns a hardware 1 into
        /// 0.
        /// </summary>
        static readonly List<KeyValuePair<string, int>> validIirFilterValues = new[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(Enumerable.Range(2, 254).Select(i=>new KeyValuePair<string,int>(i.ToString(), i))).ToList();
        /// <summary>
        /// Same shape as the IIR list: "OFF" as 0, then 2 through 63.
        /// </summary>
        static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues = new[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(Enumerable.Range(2, 62).Select(i=>new KeyValuePair<string,int>(i.ToString(), i))).ToList();
        /// <summary>
        /// Only "OFF" (0) and the values 2, 4, 8 and 16 are offered.
        /// </summary>
        static readonly List<KeyValuePair<string, int>> validBoxcarFilterValues = new[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(new[] { 2, 4, 8, 16 }.Select(i=>new KeyValuePair<string,int>(i.ToString(), i))).ToList();
        /// <summary>
        /// One entry per public static field of the enum, which is each enum member. The display
        /// text is looked up in resources under "SampleRate_" plus the member name.
        /// </summary>
        static readonly List<KeyValuePair<string, PX409HighSpeedSampleRate>> validSampleRateValues = typeof(PX409HighSpeedSampleRate).GetFields(BindingFlags.Public | BindingFlags.Static).Select(fi => new KeyValuePair<string, PX409HighSpeedSampleRate>(Resources.ResourceManager.GetString("SampleRate_" + fi.Name), (PX409HighSpeedSampleRate)fi.GetValue(null))).ToList();
        /// <summary>
        /// Uses each enum member's own name as its display text.
        /// </summary>
        static readonly List<KeyValuePair<string, ShuntType>> validShuntTypeValues = typeof(ShuntType).GetFields(BindingFlags.Public | BindingFlags.Static).Select(fi => new KeyValuePair<string, ShuntType>(fi.Name, (ShuntType)fi.GetValue(null))).ToList();
        /// <summary>
        /// Byte values 1 through 32 inclusive.
        /// </summary>
        static readonly List<byte> validLatencyTimeoutValues = Enumerable.Range(1, 32).Select(r => (byte)r).ToList();

        /// <summary>
        /// Only RaisePropertyChanged raises this; the auto-property setters below do not.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These instance wrappers expose the shared static lists so bindings can reach them, and
        /// every instance returns the same list objects.
        /// </summary>
        public List<KeyValuePair<string, int>> ValidIirFilterValues { get { return validIirFilterValues; } }
        public List<KeyValuePair<string, int>> ValidMovingAverageFilterValues { get { return validMovingAverageFilterValues; } }
        public List<KeyValuePair<string, int>> ValidBoxcarFilterValues { get { return validBoxcarFilterValues; } }
        public List<KeyValuePair<string, PX409HighSpeedSampleRate>> ValidSampleRateValues { get { return validSampleRateValues; } }
        public List<KeyValuePair<string, ShuntType>> ValidShuntTypeValues { get { return validShuntTypeValues; } }
        public List<byte> ValidLatencyTimeoutValues { get { return validLatencyTimeoutValues; } }

        public EngineeringUnit UserSensorUnits { get; set; }
        public PressureReferenceType UserSensorPressureReference { get; set; }
        public int MovingAverageFilter { get; set; }
        public int IirFilter { get; set; }
        public int BoxcarFilter { get; set; }
        public PX409HighSpeedSampleRate SampleRate { get; set; }

        public double UserSensorLowScale { get; set; }
        public double UserSensorHighScale { get; set; }
        public double UserSensorLowCounts { get; set; }
        public double UserSensorHighCounts { get; set; }
        public double UserSensorLowOutputScaleValue { get; set; }
        public double UserSensorHighOutputScaleValue { get; set; }
        public int GainValue { get; set; }

        /// <summary>
        /// These values are read from the sensor but are never written back by
        /// ApplyChangesToSensor.
        /// </summary>
        public double FactoryFullScaleVoltage { get; set; }
        public int FactoryCalibrationLowCounts { get; set; }
        public int FactoryCalibrationHighCounts { get; set; }

        /// <summary>
        /// These identification strings are copied from the sensor but are left out of Equals and
        /// GetHashCode.
        /// </summary>
        public string FirmwareName { get; set; }
        public string FirmwareVersion { get; set; }
        public string SerialNumber { get; set; }

        /// <summary>
        /// Builds a new instance from the sensor's current values; the object initializer runs
        /// before the pressure and filter adjustments below.
        /// </summary>
        public static InlineUsbhDeviceConfiguration ReadFromSensor(InlineUsbhDeviceWrapper sensor)
        {
            var config = new InlineUsbhDeviceConfiguration
            {
                UserSensorUnits = sensor.UserSensorUnits,
                UserSensorLowScale = sensor.UserSensorZeroScale,
                UserSensorHighScale = sensor.UserSensorFullScale,
                UserSensorLowOutputScaleValue = sensor.UserSensorLowOutputScaleValue,
                UserSensorHighOutputScaleValue = sensor.UserSensorHighOutputScaleValue,
                UserSensorLowCounts = sensor.UserZeroScaleOutputCounts,
                UserSensorHighCounts = sensor.UserFullScaleOutputCounts,
                GainValue = sensor.AmplifierGain,
                MovingAverageFilter = sensor.MovingAverageFilterValue,
                IirFilter = sensor.IirFilterValue,
                BoxcarFilter = sensor.BoxcarFilterValue,
                SampleRate = sensor.SampleRate,

                FactoryFullScaleVoltage = sensor.FactoryFullScaleVoltage,
                FactoryCalibrationLowCounts = sensor.FactoryZeroScaleRaw,
                FactoryCalibrationHighCounts = sensor.FactoryFullScaleRaw,

                FirmwareName = sensor.FirmwareName,
                FirmwareVersion = sensor.FirmwareVersion,
                SerialNumber = sensor.SerialNumber,
            };
            // The pressure reference is read only for pressure units, because it is taken from a
            // nullable value. For other units it keeps the enum's default value.
            if (sensor.UserSensorIsPressureUnit)
                config.UserSensorPressureReference = sensor.PressureReference.Value;
            // convert hardware values of 1 (filter is really off) to 0 so that the value shown in the 
            // options dropdown is actually blank
            if (config.MovingAverageFilter == 1) config.MovingAverageFilter = 0;
            // For example, a hardware IIR value of 1 becomes 0, which matches the "OFF" entry in
            // the option list.
            if (config.IirFilter == 1) config.IirFilter = 0;
            if (config.BoxcarFilter == 1) config.BoxcarFilter = 0;
            return config;
        }

        /// <summary>
        /// Writes to the sensor only the filter and sample-rate values that differ from the
        /// original, which should be the unedited copy made before editing. Units, scaling, gain
        /// and pressure reference are never written. The original must not be null, because its
        /// properties are read directly.
        /// </summary>
        public void ApplyChangesToSensor(InlineUsbhDeviceConfiguration original, InlineUsbhDeviceWrapper sensor)
        {
            if (!MovingAverageFilter.Equals(original.MovingAverageFilter))
                sensor.MovingAverageFilterValue = MovingAverageFilter;
            if (!IirFilter.Equals(original.IirFilter))
                sensor.IirFilterValue = IirFilter;
            if (!BoxcarFilter.Equals(original.BoxcarFilter))
                sensor.BoxcarFilterValue = BoxcarFilter;
            if (!SampleRate.Equals(original.SampleRate))
                sensor.SampleRate = SampleRate;
        }

        /// <summary>
        /// Makes a shallow clone. Every setting is a value type or a string, so editing the clone
        /// leaves the source unchanged. The event backing field is copied as well, so the clone
        /// starts with the same subscribers.
        /// </summary>
        public InlineUsbhDeviceConfiguration Copy()
        {
            return (InlineUsbhDeviceConfiguration)MemberwiseClone();
        }

        /// <summary>
        /// Compares everything except the firmware name, firmware version and serial number.
        /// Doubles are compared for exact equality, so values that differ by rounding count as
        /// different.
        /// </summary>
        public bool Equals(InlineUsbhDeviceConfiguration other)
        {
            return other != null &&
                FactoryFullScaleVoltage == other.FactoryFullScaleVoltage &&
                FactoryCalibrationLowCounts == other.FactoryCalibrationLowCounts &&
                FactoryCalibrationHighCounts == other.FactoryCalibrationHighCounts &&
                UserSensorUnits == other.UserSensorUnits &&
                UserSensorLowScale == other.UserSensorLowScale &&
                UserSensorHighScale == other.UserSensorHighScale &&
                UserSensorLowCounts == other.UserSensorLowCounts &&
                UserSensorHighCounts == other.UserSensorHighCounts &&
                UserSensorLowOutputScaleValue == other.UserSensorLowOutputScaleValue &&
                UserSensorHighOutputScaleValue == other.UserSensorHighOutputScaleValue &&
                GainValue == other.GainValue &&
                UserSensorPressureReference == other.UserSensorPressureReference &&
                MovingAverageFilter.Equals(other.MovingAverageFilter) &&
                IirFilter.Equals(other.IirFilter) &&
                BoxcarFilter.Equals(other.BoxcarFilter) &&
                SampleRate.Equals(other.SampleRate);
            
        }

        public override bool Equals(object obj)
        {
            var other = obj as InlineUsbhDeviceConfiguration;
            // A non-null argument of another type falls back to object equality, which is
            // reference equality and therefore false. A null argument also goes through
            // base.Equals and returns false.
            return other == null ? base.Equals(obj) : Equals(other);
        }

        public override int GetHashCode()
        {
            // Overflow wraps around instead of throwing.
            unchecked
            {
                int result = 37;
                // "result += result * 13 + h" is the same as result = result * 14 + h. From the
                // seed 37, the first step gives 518 plus the voltage hash. The fields follow the
                // same set as Equals, so equal copies always hash equally.
                result += result * 13 + FactoryFullScaleVoltage.GetHashCode();
                result += result * 13 + FactoryCalibrationLowCounts.GetHashCode();
                result += result * 13 + FactoryCalibrationHighCounts.GetHashCode();
                result += result * 13 + UserSensorUnits.GetHashCode();
                result += result * 13 + UserSensorLowScale.GetHashCode();
                result += result * 13 + UserSensorHighScale.GetHashCode();
                result += result * 13 + UserSensorLowCounts.GetHashCode();
                result += result * 13 + UserSensorHighCounts.GetHashCode();
                result += result * 13 + UserSensorLowOutputScaleValue.GetHashCode();
                result += result * 13 + UserSensorHighOutputScaleValue.GetHashCode();
                result += result * 13 + GainValue.GetHashCode();
                result += result * 13 + UserSensorPressureReference.GetHashCode();
                result += result * 13 + MovingAverageFilter.GetHashCode();
                result += result * 13 + IirFilter.GetHashCode();
                result += result * 13 + BoxcarFilter.GetHashCode();
                result += result * 13 + SampleRate.GetHashCode();
                return result;
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The handler is read into a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Wraps a property name in event arguments for OnPropertyChanged.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
