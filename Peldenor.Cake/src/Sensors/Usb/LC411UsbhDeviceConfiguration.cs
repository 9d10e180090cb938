namespace Peldenor.Cake.Sensors.Usb
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Peldenor.Cake.Properties;
    using Peldenor.Devices;

    /// <summary>
    /// Represents a sensor configuration for a LC411-USBH device.
    /// </summary>
    public class LC411UsbhDeviceConfiguration
    {
        #region Fields

        /// <summary>
        /// Contains the valid IIR filter values.
        /// </summary>
        private static readonly List<KeyValuePair<string, int>> validIirFilterValues = new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(Enumerable.Range(2, 254).Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();

        /// <summary>
        /// Contains the valid moving average values.
        /// </summary>
        private static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues = new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(Enumerable.Range(2, 62).Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();
        
        /// <summary>
        /// Contains the valid boxcar filter values.
        /// </summary>
        private static readonly List<KeyValuePair<string, int>> validBoxcarFilterValues = new KeyValuePair<string, int>[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(new int[] { 2, 4, 8, 16 }.Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();
        
        /// <summary>
        /// Contains the valid sample rates.
        /// </summary>
        private static readonly List<KeyValuePair<string, PX409HighSpeedSampleRate>> validSampleRateValues = typeof(PX409HighSpeedSampleRate).GetFields(BindingFlags.Public | BindingFlags.Static).Select(fi => new KeyValuePair<string, PX409HighSpeedSampleRate>(Resources.ResourceManager.GetString("SampleRate_" + fi.Name), (PX409HighSpeedSampleRate)fi.GetValue(null))).ToList();

        /// <summary>
        /// Contains the valid shunt types.
        /// </summary>
        private static readonly List<KeyValuePair<string, ShuntType>> validShuntTypeValues = typeof(ShuntType).GetFields(BindingFlags.Public | BindingFlags.Static).Select(fi => new KeyValuePair<string, ShuntType>(fi.Name, (ShuntType)fi.GetValue(null))).ToList();

        /// <summary>
        /// Contains the valid latency timeout values.
        /// </summary>
        private static readonly List<byte> validLatencyTimeoutValues = Enumerable.Range(1, 32).Select(r => (byte)r).ToList();

        #endregion

        #region Properties

        /// <summary>
        /// Gets a collection of pairs of descriptions and values of the 
        /// valid IIR filter values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> ValidIirFilterValues
        {
            get { return validIirFilterValues; }
        }

        /// <summary>
        /// Gets a collection of pairs of descriptions and values of the
        /// valid moving average filter values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> ValidMovingAverageFilterValues
        {
            get { return validMovingAverageFilterValues; }
        }

        /// <summary>
        /// Gets a collection of pairs of descriptions and values of the
        /// valid boxcar filter values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> ValidBoxcarFilterValues
        {
            get { return validBoxcarFilterValues; }
        }

        /// <summary>
        /// Gets a collection of pairs of descriptions and values of the
        /// valid sample rate values.
        /// </summary>
        public List<KeyValuePair<string, PX409HighSpeedSampleRate>> ValidSampleRateValues
        {
            get { return validSampleRateValues; }
        }

        /// <summary>
        /// Gets a collection of pairs of descriptions and values of the 
        /// valid shunt type values.
        /// </summary>
        public List<KeyValuePair<string, ShuntType>> ValidShuntTypeValues
        {
            get { return validShuntTypeValues; }
        }

        /// <summary>
        /// Gets a collection of pairs of descriptions and values of the
        /// valid latency timeout values.
        /// </summary>
        public List<byte> ValidLatencyTimeoutValues
        {
            get { return validLatencyTimeoutValues; }
        }

        /// <summary>
        /// Gets or sets the moving average filter value for the configuration.
        /// </summary>
        public int MovingAverageFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IIR filter value for the configuration.
        /// </summary>
        public int IirFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the boxcar filter value for the configuration.
        /// </summary>
        public int BoxcarFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the sample rate for the configuration.
        /// </summary>
        public PX409HighSpeedSampleRate SampleRate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the shunt type for the configuration.
        /// </summary>
        public ShuntType ShuntType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the firmware name for the sensor.
        /// </summary>
        public string FirmwareName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the firmware version for the sensor.
        /// </summary>
        public string FirmwareVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the serial number for the sensor.
        /// </summary>
        public string SerialNumber
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads a LC411-USBH sensor's values into a sensor configuration.
        /// </summary>
        /// <param name="sensor">The sensor to read from</param>
        /// <returns>A sensor configuration with values from the actual device</returns>
        public static LC411UsbhDeviceConfiguration ReadFromSensor(LC411UsbhDeviceWrapper sensor)
        {
            var config = new LC411UsbhDeviceConfiguration
            {
                MovingAverageFilter = sensor.MovingAverageFilterValue,
                IirFilter = sensor.IirFilterValue,
                BoxcarFilter = sensor.BoxcarFilterValue,
                SampleRate = sensor.SampleRate,
                ShuntType = sensor.ShuntType,
                FirmwareName = sensor.FirmwareName,
                FirmwareVersion = sensor.FirmwareVersion,
                SerialNumber = sensor.SerialNumber
            };

            if (config.MovingAverageFilter == 1)
            {
                config.MovingAverageFilter = 0;
            }

            if (config.IirFilter == 1)
            {
                config.IirFilter = 0;
            }

            if (config.BoxcarFilter == 1)
            {
                config.BoxcarFilter = 0;
            }
            
            return config;
        }

        /// <summary>
        /// Applies any changed settings to the sensor.
        /// </summary>
        /// <param name="original">The original configuration with unchanged values as a basis for comparison.</param>
        /// <param name="sensor">The sensor to apply changes to.</param>
        public void ApplyChangesToSensor(LC411UsbhDeviceConfiguration original, LC411UsbhDeviceWrapper sensor)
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

            if (!this.ShuntType.Equals(original.ShuntType))
            {
                sensor.ShuntType = this.ShuntType;
            }
        }

        /// <summary>
        /// Creates a value copy of the object.
        /// </summary>
        /// <returns>A new LC411UsbhDeviceConfiguration with the same values as this one.</returns>
        public LC411UsbhDeviceConfiguration Copy()
        {
            return this.MemberwiseClone() as LC411UsbhDeviceConfiguration;
        }

        /// <summary>
        /// Indicates whether the configurations are equal.
        /// </summary>
        /// <param name="other">The configuration to compare to.</param>
        /// <returns>A value indicating whether the configurations are equal.</returns>
        public bool Equals(LC411UsbhDeviceConfiguration other)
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
                                if (this.ShuntType.Equals(other.ShuntType))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the configuration is equal to an object.
        /// </summary>
        /// <param name="obj">The object the configuration is being compared to.</param>
        /// <returns>A value indicating whether the configuration is equal to the object.</returns>
        public override bool Equals(object obj)
        {
            LC411UsbhDeviceConfiguration config = obj as LC411UsbhDeviceConfiguration;

            if (config != null)
            {
                return Equals(config);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the hashcode for the configuration.
        /// </summary>
        /// <returns>The hashcode for the configuration.</returns>
        public override int GetHashCode()
        {
            int hash = 37 + (unchecked(37 * 13) + this.MovingAverageFilter.GetHashCode());
            hash = hash + (hash * 13) + this.IirFilter.GetHashCode();
            hash = hash + (hash * 13) + this.BoxcarFilter.GetHashCode();
            hash = hash + (hash * 13) + this.SampleRate.GetHashCode();
            hash = hash + (hash * 13) + this.ShuntType.GetHashCode();

            return hash;
        }

        #endregion
    }
}
