/*
 * Keeps the editable settings of a PX51 sensor reached through PX51UsbhDeviceWrapper: three filter
 * values and a sample rate, plus firmware name, firmware version and serial number. Static lists
 * supply the selectable choices, with sample rates typed as PX409HighSpeedSampleRate.
 * ReadFromSensor builds a snapshot and maps a filter value of 1 to 0. A caller can Copy the
 * snapshot, edit the copy and call ApplyChangesToSensor on it with the unedited snapshot, so only
 * the differences reach the device. Equals and GetHashCode cover only the four settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Peldenor.Cake.Properties;

namespace Peldenor.Cake.Sensors.Usb
{
    public class PX51UsbhDeviceConfiguration
    {
        #region Static Places

        /// <summary>
        /// 255 choices: 0 labelled "OFF", followed by 2 through 255; the value 1 has no entry.
        /// </summary>
        static readonly List<KeyValuePair<string, int>> validIirFilterValues = 
            (new KeyValuePair<string, int>[]{ new KeyValuePair<string,int>("OFF", 0)})
                .Concat(Enumerable.Range(2, 254)
                        .Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();

        /// <summary>
        /// 63 choices: "OFF" for 0, then 2 through 63.
        /// </summary>
        static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues =
            (new KeyValuePair<string, int>[] {new KeyValuePair<string, int>("OFF", 0)})
                .Concat(Enumerable.Range(2, 62)
                        .Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();

        /// <summary>
        /// Five choices: "OFF" plus 2, 4, 8 and 16.
        /// </summary>
        static readonly List<KeyValuePair<string, int>> validBoxcarFilterValues =
            (new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) })
                .Concat((new int[]{2, 4, 8, 16})
                        .Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();

        /// <summary>
        /// Members come from the enum's public static fields; each label is looked up as the
        /// resource "SampleRate_" plus the member name, and a missing resource yields a null label.
        /// </summary>
        static readonly List<KeyValuePair<string, PX409HighSpeedSampleRate>> validSampleRateValues =
            typeof(PX409HighSpeedSampleRate)
                .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Select(fi => new KeyValuePair<string, PX409HighSpeedSampleRate>(
                        Resources.ResourceManager.GetString("SampleRate_" + fi.Name),
                        (PX409HighSpeedSampleRate)fi.GetValue(null))).ToList();

        /// <summary>
        /// Labels are the enum member names themselves.
        /// </summary>
        static readonly List<KeyValuePair<string, ShuntType>> validShuntTypeValues =
            typeof(ShuntType)
                .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                .Select(fi => new KeyValuePair<string, ShuntType>(
                        fi.Name,
                        (ShuntType)fi.GetValue(null))).ToList();

        /// <summary>
        /// The values 1 through 32, as bytes.
        /// </summary>
        static readonly List<byte> validLatencyTimeoutValues = Enumerable.Range(1, 32)
                                                                 .Select(r => (byte)r).ToList();

        #endregion

        #region Public Interface

        /// <summary>
        /// Each property returns the single static list shared by all instances, not a copy.
        /// </summary>
        public List<KeyValuePair<string, int>> ValidIirFilterValues { get { return validIirFilterValues; } }
        public List<KeyValuePair<string, int>> ValidMovingAverageFilterValues { get { return validMovingAverageFilterValues; } }
        public List<KeyValuePair<string, int>> ValidBoxcarFilterValues { get { return validBoxcarFilterValues; } }
        public List<KeyValuePair<string, PX409HighSpeedSampleRate>> ValidSampleRateValues { get { return validSampleRateValues; } }
        public List<KeyValuePair<string, ShuntType>> ValidShuntTypeValues { get { return validShuntTypeValues; } }
        public List<byte> ValidLatencyTimeoutValues { get { return validLatencyTimeoutValues; } }

        public int MovingAverageFilter { get; set; }
        public int IirFilter { get; set; }
        public int BoxcarFilter { get; set; }
        public PX409HighSpeedSampleRate SampleRate { get; set; }
        
        public string FirmwareName { get; set; }
        public string FirmwareVersion { get; set; }
        public string SerialNumber { get; set; }

        public static PX51UsbhDeviceConfiguration ReadFromSensor(PX51UsbhDeviceWrapper sensor)
        {
            // Firmware and serial values are copied here, but ApplyChangesToSensor never writes
            // them back.
            var cfg = new PX51UsbhDeviceConfiguration
            {
                MovingAverageFilter = sensor.MovingAverageFilterValue,
                IirFilter = sensor.IirFilterValue,
                BoxcarFilter = sensor.BoxcarFilterValue,
                SampleRate = sensor.SampleRate,
                FirmwareName = sensor.FirmwareName,
                FirmwareVersion = sensor.FirmwareVersion,
                SerialNumber = sensor.SerialNumber,
            };

            // Fix moving average filter "On" in place of "OFF".
            if (cfg.MovingAverageFilter == 1)
            {
                // Worked case: a sensor reporting moving average 1 yields 0 here, which selects
                // the "OFF" entry because the list has no 1; the values 0 and 2 pass through
                // unchanged.
                cfg.MovingAverageFilter = 0;
            }
            // Fix IIR filter "On" in place of "OFF".
            if (cfg.IirFilter == 1)
            {
                cfg.IirFilter = 0;
            }
            // Fix Boxcar filter "On" in place of "OFF".
            if (cfg.BoxcarFilter == 1)
            {
                cfg.BoxcarFilter = 0;
            }

            return cfg;
        }

        /// <summary>
        /// For each of the four settings, a write is issued only when this instance's edited value
        /// differs from the baseline in original. A null original throws NullReferenceException at
        /// the first comparison. Example: a baseline IIR of 0 edited to 16, with everything else
        /// equal, sets only IirFilterValue to 16.
        /// </summary>
        public void ApplyChangesToSensor(PX51UsbhDeviceConfiguration original, PX51UsbhDeviceWrapper sensor)
        {
            if (!MovingAverageFilter.Equals(original.MovingAverageFilter))
            {
                sensor.MovingAverageFilterValue = MovingAverageFilter;
            }
            if (!IirFilter.Equals(original.IirFilter))
            {
                sensor.IirFilterValue = IirFilter;
            }
            if (!BoxcarFilter.Equals(original.BoxcarFilter))
            {
                sensor.BoxcarFilterValue = BoxcarFilter;
            }
            if (!SampleRate.Equals(original.SampleRate))
            {
                sensor.SampleRate = SampleRate;
            }
        }

        /// <summary>
        /// A shallow clone is enough because every instance field is a value type or an immutable
        /// string, so editing the clone leaves this instance alone.
        /// </summary>
        public PX51UsbhDeviceConfiguration Copy()
        {
            return MemberwiseClone() as PX51UsbhDeviceConfiguration;
        }

        /// <summary>
        /// Returns false at the first setting that differs; the identity fields are never compared.
        /// </summary>
        public bool Equals(PX51UsbhDeviceConfiguration other)
        {
            if (other != null)
            {
                if (this.MovingAverageFilter.Equals(other.MovingAverageFilter))
                {
                    if (this.IirFilter.Equals(other.IirFilter))
                    {
                        if (this.BoxcarFilter.Equals(other.BoxcarFilter))
                        {
                            if (this.SampleRate.Equals(other.SampleRate))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            var other = obj as PX51UsbhDeviceConfiguration;
            if (other != null)
            {
                return Equals(other);
            }
            else
            {
                // For null or any other type this is object.Equals, which means reference
                // equality.
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// Each line computes hash = hash*14 + field hash, wrapping on overflow; starting from 37,
        /// a moving average of 0 gives 518 after the first step. It uses exactly the fields that
        /// Equals uses, so equal instances always get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 37;
            hash += unchecked(hash * 13 + MovingAverageFilter.GetHashCode());
            hash += unchecked(hash * 13 + IirFilter.GetHashCode());
            hash += unchecked(hash * 13 + BoxcarFilter.GetHashCode());
            hash += unchecked(hash * 13 + SampleRate.GetHashCode());
            return hash;
        }

        #endregion
    }
}
