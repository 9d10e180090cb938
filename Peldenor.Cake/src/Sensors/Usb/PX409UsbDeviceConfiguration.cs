namespace Peldenor.Cake.Sensors.Usb
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Peldenor.Cake.Properties;
    using Peldenor.Devices;

    /// <summary>
    /// Represents a sensor configuration for a PX409 Usb device.
    /// </summary>
    public class PX409UsbDeviceConfiguration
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

        #endregion

        #region Methods

        /// <summary>
        /// Reads a PX409-USB sensor's values into a sensor configuration.
        /// </summary>
        /// <param name="sensor">The sensor to read from</param>
        /// <returns>A sensor configuration with values from the actual device</returns>
        public static PX409UsbDeviceConfiguration ReadFromSensor(PX409UsbDeviceWrapper sensor)
        {
            var config = new PX409UsbDeviceConfiguration
            {
                MovingAverageFilter = sensor.MovingAverageFilterValue,
                IirFilter = sensor.IirFilterValue
            };

            if (config.MovingAverageFilter == 1)
            {
                config.MovingAverageFilter = 0;
            }

            if (config.IirFilter == 1)
            {
                config.IirFilter = 0;
            }

            return config;
        }

        /// <summary>
        /// Applies any changed settings to the sensor.
        /// </summary>
        /// <param name="original">The original configuration with unchanged values as a basis for comparison.</param>
        /// <param name="sensor">The sensor to apply changes to.</param>
        public void ApplyChangesToSensor(PX409UsbDeviceConfiguration original, PX409UsbDeviceWrapper sensor)
        {
            if (!this.MovingAverageFilter.Equals(original.MovingAverageFilter))
            {
                sensor.MovingAverageFilterValue = this.MovingAverageFilter;
            }

            if (!this.IirFilter.Equals(original.IirFilter))
            {
                sensor.IirFilterValue = this.IirFilter;
            }
        }

        /// <summary>
        /// Creates a value copy of the object.
        /// </summary>
        /// <returns>A new PX409UsbDeviceConfiguration with the same values as this one.</returns>
        public PX409UsbDeviceConfiguration Copy()
        {
            return this.MemberwiseClone() as PX409UsbDeviceConfiguration;
        }

        /// <summary>
        /// Indicates whether the configurations are equal.
        /// </summary>
        /// <param name="other">The configuration to compare to.</param>
        /// <returns>A value indicating whether the configurations are equal.</returns>
        public bool Equals(PX409UsbDeviceConfiguration other)
        {
            if (other != null)
            {
                if (this.MovingAverageFilter.Equals(other.MovingAverageFilter))
                {
                    if (this.IirFilter.Equals(other.IirFilter))
                    {
                        return true;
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
            PX409UsbDeviceConfiguration config = obj as PX409UsbDeviceConfiguration;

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
            
            return hash;
        }

        #endregion
    }
}
