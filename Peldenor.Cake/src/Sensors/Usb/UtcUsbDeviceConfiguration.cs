using System;
using System.Collections.Generic;
using System.Linq;
using Peldenor.Devices;

namespace Peldenor.Cake.Sensors.Usb
{
    public class UtcUsbDeviceConfiguration
    {
        private static readonly List<KeyValuePair<string, int>> validIirFilterValues =
            new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }
            .Concat(Enumerable.Range(2, 254).Select(i => new KeyValuePair<string, int>(i.ToString(), i)))
            .ToList();

        /// <summary>
        /// 0 => OFF, 2 - 255 => approximate alpha values 0.99 to 0.01.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> ValidIirFilterValues
        {
            get { return validIirFilterValues; }
        }

        private static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues =
            new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }
            .Concat(Enumerable.Range(2, 62).Select(i => new KeyValuePair<string, int>(i.ToString(), i)))
            .ToList();

        /// <summary>
        /// 0 => OFF, 2 - 63 => number of samples
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> ValidMovingAverageFilterValues
        {
            get { return validMovingAverageFilterValues; }
        }

        /// <summary>
        /// All the valid thermocouple types.
        /// </summary>
        public IEnumerable<string> ValidTCTypes { get; private set; }

        /// <summary>
        /// 0 => OFF, 1 => firmware default, 2 - 63 => number of samples
        /// </summary>
        public int MovingAverageFilter { get; set; }

        /// <summary>
        /// 0 => OFF, 1 => firmware default, 2 - 255 => alpha value 0.00 to 0.99
        /// </summary>
        public int IirFilter { get; set; }

        /// <summary>
        /// Get the thermocouple type of the attached thermocouple.
        /// </summary>
        public string TCType { get; set; }

        /// <summary>
        /// Generate a configuration object from the settings on the sensor.
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static UtcUsbDeviceConfiguration ReadFromSensor(UtcUsbDeviceWrapper sensor)
        {
            var config = new UtcUsbDeviceConfiguration
            {
                MovingAverageFilter = sensor.MovingAverageFilterValue,
                IirFilter = sensor.IirFilterValue,
                TCType = sensor.TCType,
                ValidTCTypes = sensor.ValidTCTypes
            };

            // Fix up some implementation details so we don't have to later.
            if (config.MovingAverageFilter == 1)
            {
                // Provide a visual cue that we have a different value from the sensor.
                // (Anything besides 1 --> 1 is not handled by our driver.)
                config.MovingAverageFilter = 0;
            }
            if (config.IirFilter == 1)
            {
                // Provide a visual cue that we have a different value from the sensor.
                // (Anything besides 1 --> 1 is not handled by our driver.)
                config.IirFilter = 0;
            }

            return config;
        }

        /// <summary>
        /// Apply any changes to the sensor.
        /// </summary>
        /// <param name="original"></param>
        /// <param name="sensor"></param>
        public void ApplyChangesToSensor(UtcUsbDeviceConfiguration original, UtcUsbDeviceWrapper sensor)
        {
            if (!this.MovingAverageFilter.Equals(original.MovingAverageFilter))
            {
                sensor.MovingAverageFilterValue = this.MovingAverageFilter;
            }

            if (!this.IirFilter.Equals(original.IirFilter))
            {
                sensor.IirFilterValue = this.IirFilter;
            }

            if (!this.TCType.Equals(original.TCType))
            {
                sensor.TCType = this.TCType;
            }
        }

        /// <summary>
        /// Shallow copy of this configuration.
        /// </summary>
        /// <returns></returns>
        public UtcUsbDeviceConfiguration Copy()
        {
            return this.MemberwiseClone() as UtcUsbDeviceConfiguration;
        }

        /// <summary>
        /// Compare this configuration with another.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(UtcUsbDeviceConfiguration other)
        {
            if (other != null)
            {
                return this.MovingAverageFilter.Equals(other.MovingAverageFilter)
                    && this.IirFilter.Equals(other.IirFilter)
                    && this.TCType.Equals(other.TCType);
            }

            return false;
        }
        public override bool Equals(object obj)
        {
            var config = obj as UtcUsbDeviceConfiguration;

            if (config != null) { return this.Equals(config); }
            return base.Equals(obj);
        }

        /// <summary>
        /// Combines the MovingAverageFilter, IirFilter and TCType hash codes, starting from 37.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            int hash = 37;

            hash += 13 * hash + MovingAverageFilter.GetHashCode();
            hash += 13 * hash + IirFilter.GetHashCode();
            hash += 13 * hash + TCType.GetHashCode();

            return hash;
        }
    }
}
