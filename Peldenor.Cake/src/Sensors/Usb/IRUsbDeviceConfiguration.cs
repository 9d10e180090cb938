using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Cake.Sensors.Usb
{
    /// <summary>
    /// Class representing configuration settings for an IR-USB sensor. It provides
    /// information about and enforces pre-configured values.
    /// </summary>
    public class IRUsbDeviceConfiguration
    {
        /// <summary>
        /// Gets a list of possible IIR Filter values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> ValidIirFilterValues { get { return validIirFilterValues; } }

        /// <summary>
        /// Gets a list of possible Moving Average Filter values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> ValidMovingAverageFilterValues { get { return validMovingAverageFilterValues; } }

        /// <summary>
        /// Gets a list of possible Emissivity values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, double>> ValidEmissivityValues { get { return validEmissivityValues; } }

        private static readonly List<KeyValuePair<string, int>> validIirFilterValues = new[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(Enumerable.Range(2, 254).Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();
        private static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues = new[] { new KeyValuePair<string, int>("OFF", 0) }.Concat(Enumerable.Range(2, 61).Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();
        private static readonly List<KeyValuePair<string, double>> validEmissivityValues = Enumerable.Range(10, 91).Select(i => new KeyValuePair<string, double>((i / 100d).ToString("0.00"), i / 100d)).ToList();

        /// <summary>
        /// Gets or sets the configured value for Moving Average Filter.
        /// </summary>
        public int MovingAverageFilter { get; set; }

        /// <summary>
        /// Gets or sets the configured value for IIR Filter.
        /// </summary>
        public int IirFilter { get; set; }
        /// <summary>
        /// Gets or sets the configured value for Emissivity.
        /// </summary>
        public double Emissivity { get; set; }

        /// <summary>
        /// Obtains an IRUsbDeviceConfiguration object and populates its values by reading
        /// them from the sensor.
        /// </summary>
        /// <param name="sensor">Sensor from which values are read.</param>
        /// <returns>IRUsbDeviceConfiguration populated with values read from sensor.</returns>
        public static IRUsbDeviceConfiguration ReadFromSensor(IRUsbDeviceWrapper sensor)
        {
            IRUsbDeviceConfiguration conf = new IRUsbDeviceConfiguration();

            conf.MovingAverageFilter = sensor.MovingAverageFilterValue;
            conf.IirFilter = sensor.IirFilterValue;
            conf.Emissivity = sensor.Emissivity;

            if (conf.MovingAverageFilter == 1) { conf.MovingAverageFilter = 0; }
            if (conf.IirFilter == 1) { conf.IirFilter = 0; }            
            
            return conf;
        }


        /// <summary>
        /// Transfers the values (that have been changed) from this object to the sensor.
        /// The original values are read in from the original object.
        /// </summary>
        /// <param name="original">Object representing the original IR-USB configuration, as it exists on the sensor.</param>
        /// <param name="sensor">IR-USB sensor to configure.</param>
        public void ApplyChangesToSensor(IRUsbDeviceConfiguration original, IRUsbDeviceWrapper sensor)
        {
            if (!this.MovingAverageFilter.Equals(original.MovingAverageFilter)) { sensor.MovingAverageFilterValue = this.MovingAverageFilter; }
            if (!this.IirFilter.Equals(original.IirFilter)) { sensor.IirFilterValue = this.IirFilter; }
            if (!this.Emissivity.Equals(original.Emissivity)) { sensor.Emissivity = this.Emissivity; }            
        }

        /// <summary>
        /// Copies the values from this object into a new IRUsbDeviceConfiguration object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public IRUsbDeviceConfiguration Copy()
        {
            return this.MemberwiseClone() as IRUsbDeviceConfiguration;
        }

        /// <summary>
        /// Determines if this object is 'equal' to another by comparing all values stored in this object.
        /// </summary>
        /// <param name="other">Another object to compare to.</param>
        /// <returns>true if all properties match, otherwise false.</returns>
        public bool Equals(IRUsbDeviceConfiguration other)
        {
            if (other != null)
            {
                if (this.MovingAverageFilter.Equals(other.MovingAverageFilter))
                {
                    if (this.IirFilter.Equals(other.IirFilter))
                    {
                        return this.Emissivity.Equals(other.Emissivity);
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Determines if this object is 'equal' to another by comparing all values stored in this object.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        /// <returns>true if all properties match, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            IRUsbDeviceConfiguration other = obj as IRUsbDeviceConfiguration;

            if (other != null)
            {
                return this.Equals(other);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Gets a hash of all properties stored in this object.
        /// </summary>
        /// <returns>Hash of this object.</returns>
        public override int GetHashCode()
        {
            // Use a long hand way of composing a hashcode
            int hash = 37; // Arbitrary prime number
            hash = hash + unchecked(hash * 13 + this.MovingAverageFilter.GetHashCode());
            hash = hash + (hash * 13 + this.IirFilter.GetHashCode());
            hash = hash + (hash * 13 + this.Emissivity.GetHashCode());

            return hash;
        }  
    }
}
