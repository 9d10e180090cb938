/*
 * Holds an editable snapshot of a streaming PX409's filter and sample-rate settings, along with
 * the fixed option lists a user interface can offer for each setting. ReadFromSensor copies the
 * current values from a wrapper into a new instance, and Copy makes a second instance to edit.
 * ApplyChangesToSensor then writes back only the settings that differ from the unedited instance.
 * Equality and hashing consider just the four writable settings, so snapshots from devices with
 * different serial numbers compare equal when their settings match. The option lists are static
 * and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Resources;

using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Sensors
{
    public class PX409RS485UnaddressedDeviceConfiguration
    {
        /// <summary>
        /// "OFF" maps to 0, followed by the integers 2 through 255, because Range(2, 254) yields
        /// 254 values starting at 2. The value 1 is never offered.
        /// </summary>
        private static readonly List<KeyValuePair<string, int>> validIirFilterValues = Enumerable.Concat(new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }, Enumerable.Range(2, 254).Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();
        public List<KeyValuePair<string, int>> ValidIirFilterValues
        {
            get
            {
                // Every getter of this kind returns the same static list, so changing the returned
                // list changes it for all instances.
                return validIirFilterValues;
            }
        }

        /// <summary>
        /// "OFF" as 0, then 2 through 63, since Range(2, 62) ends at 63.
        /// </summary>
        private static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues = Enumerable.Concat(new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }, Enumerable.Range(2, 62).Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();
        public List<KeyValuePair<string, int>> ValidMovingAverageFilterValues
        {
            get
            {
                return validMovingAverageFilterValues;
            }
        }

        /// <summary>
        /// Only the powers of two from 2 to 16 are offered, plus "OFF" as 0.
        /// </summary>
        private static readonly List<KeyValuePair<string, int>> validBoxcarFilterValues = Enumerable.Concat(new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }, new int[] { 2, 4, 8, 16 }.Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();
        public List<KeyValuePair<string, int>> ValidBoxcarFilterValues
        {
            get
            {
                return validBoxcarFilterValues;
            }
        }

        /// <summary>
        /// Lists each public member of the rate enum, labelled by the resource string named
        /// "SampleRate_" plus the member name. Sps1000 is filtered out and so is never offered. A
        /// missing resource string yields a null label rather than an exception.
        /// </summary>
        private static readonly List<KeyValuePair<string, PX409HighSpeedSampleRate>> validSampleRateValues = typeof(PX409HighSpeedSampleRate).GetFields(BindingFlags.Static | BindingFlags.Public)
                                                                                                                                              .Select(fi => new KeyValuePair<string, PX409HighSpeedSampleRate>(Properties.Resources.ResourceManager.GetString("SampleRate_" + fi.Name), (PX409HighSpeedSampleRate)fi.GetValue(null)))
                                                                                                                                              .Where(kv => kv.Value != PX409HighSpeedSampleRate.Sps1000)
                                                                                                                                              .ToList();
        public List<KeyValuePair<string, PX409HighSpeedSampleRate>> ValidSampleRateValues
        {
            get
            {
                return validSampleRateValues;
            }
        }

        /// <summary>
        /// Shunt types are labelled by their raw enum member names, with no resource lookup.
        /// </summary>
        private static readonly List<KeyValuePair<string, ShuntType>> validShuntTypeValues = typeof(ShuntType).GetFields(BindingFlags.Static | BindingFlags.Public)
                                                                                                               .Select(fi => new KeyValuePair<string, ShuntType>(fi.Name, (ShuntType)fi.GetValue(null))).ToList();
        public List<KeyValuePair<string, ShuntType>> ValidShuntTypeValues
        {
            get
            {
                return validShuntTypeValues;
            }
        }

        /// <summary>
        /// Byte values 1 through 32; zero is not offered.
        /// </summary>
        private static readonly List<byte> validLatencyTimeoutValues = Enumerable.Range(1, 32).Select(r => (byte)r).ToList();
        public List<byte> ValidLatencyTimeoutValues
        {
            get
            {
                return validLatencyTimeoutValues;
            }
        }

        public int MovingAverageFilter
        {
            get;
            set;
        }

        public int IirFilter
        {
            get;
            set;
        }

        public int BoxcarFilter
        {
            get;
            set;
        }

        public PX409HighSpeedSampleRate SampleRate
        {
            get;
            set;
        }
        
        public string FirmwareName
        {
            get;
            set;
        }

        public string FirmwareVersion
        {
            get;
            set;
        }

        public string SerialNumber
        {
            get;
            set;
        }


        /// <summary>
        /// Each device-backed getter on the wrapper is called exactly once to fill the new
        /// snapshot.
        /// </summary>
        public static PX409RS485UnaddressedDeviceConfiguration ReadFromSensor(PX409RS485UnaddressedDeviceWrapper sensor)
        {
            PX409RS485UnaddressedDeviceConfiguration deviceConfiguration = new PX409RS485UnaddressedDeviceConfiguration()
            {
                MovingAverageFilter = sensor.MovingAverageFilterValue,
                IirFilter = sensor.IirFilterValue,
                BoxcarFilter = sensor.BoxcarFilterValue,
                SampleRate = sensor.SampleRate,

                FirmwareName = sensor.FirmwareName,
                FirmwareVersion = sensor.FirmwareVersion,
                SerialNumber = sensor.SerialNumber,
            };

            // A filter value of 1 appears in none of the option lists, so it is folded into 0, the
            // "OFF" entry. For example, a device reporting an IIR value of 1 shows as OFF.
            if (deviceConfiguration.MovingAverageFilter == 1)
            {
                deviceConfiguration.MovingAverageFilter = 0;
            }

            if (deviceConfiguration.IirFilter == 1)
            {
                deviceConfiguration.IirFilter = 0;
            }

            if (deviceConfiguration.BoxcarFilter == 1)
            {
                deviceConfiguration.BoxcarFilter = 0;
            }

            return deviceConfiguration;
        }

        /// <summary>
        /// Compares this edited snapshot with original, the unedited snapshot it was copied from,
        /// and sets on the sensor only those of the four settings that differ. Firmware and serial
        /// fields are never written. Because ReadFromSensor turns 1 into 0, a device holding 1
        /// whose setting is left at OFF is not rewritten.
        /// </summary>
        public void ApplyChangesToSensor(PX409RS485UnaddressedDeviceConfiguration original, PX409RS485UnaddressedDeviceWrapper sensor)
        {
            if (!this.MovingAverageFilter.Equals(original.MovingAverageFilter))
            {
                sensor.MovingAverageFilterValue = this.MovingAverageFilter;
            }

            if (!this.IirFilter.Equals(original.IirFilter))
            {
                sensor.IirFilterValue = this.IirFilter;
            }

            if (!this.BoxcarFilter.Equals(original.BoxcarFilter))
            {
                sensor.BoxcarFilterValue = this.BoxcarFilter;
            }

            if (!this.SampleRate.Equals(original.SampleRate))
            {
                sensor.SampleRate = this.SampleRate;
            }
        }

        public PX409RS485UnaddressedDeviceConfiguration Copy()
        {
            // A shallow copy gives an independent snapshot because every field is an int, an enum
            // or an immutable string.
            return this.MemberwiseClone() as PX409RS485UnaddressedDeviceConfiguration;
        }

        /// <summary>
        /// Firmware name, firmware version and serial number are ignored here, matching GetHashCode
        /// below.
        /// </summary>
        public bool Equals(PX409RS485UnaddressedDeviceConfiguration other)
        {
            return other != null &&
                   this.MovingAverageFilter.Equals(other.MovingAverageFilter) &&
                   this.IirFilter.Equals(other.IirFilter) &&
                   this.BoxcarFilter.Equals(other.BoxcarFilter) &&
                   this.SampleRate.Equals(other.SampleRate);
        }

        public override bool Equals(object obj)
        {
            PX409RS485UnaddressedDeviceConfiguration other = obj as PX409RS485UnaddressedDeviceConfiguration;
            if (other != null)
            {
                return this.Equals(other);
            }

            // Anything that is not this type, including null, falls back to object's reference
            // equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Each step sets hash to 14 * hash + value, since hash += 13 * hash adds hash to
            // itself. With all four values at zero the result runs 37, 518, 7252, 101528, 1421392.
            // Larger values can pass the int range, which wraps in the default unchecked context.
            int hash = 37;
            hash += 13 * hash + this.MovingAverageFilter.GetHashCode();
            hash += 13 * hash + this.IirFilter.GetHashCode();
            hash += 13 * hash + this.BoxcarFilter.GetHashCode();
            hash += 13 * hash + this.SampleRate.GetHashCode();

            return hash;
        }
    }
}
