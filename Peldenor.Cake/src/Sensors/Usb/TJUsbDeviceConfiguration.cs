/*
 * Reads a TJ USB sensor's moving-average and IIR filter settings into an editable snapshot via
 * ReadFromSensor. ApplyChangesToSensor writes back only the fields that differ from an earlier
 * snapshot, which Copy can supply. The static lists give the selectable values, with 0 labelled
 * OFF.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldenor.Cake.Sensors.Usb
{
	public class TJUsbDeviceConfiguration
	{
		/// <summary>
		/// Range(2, 254) yields 2 through 255, so the list holds OFF plus 254 numeric values; 1 is
		/// absent because a read value of 1 becomes 0.
		/// </summary>
		private static readonly List<KeyValuePair<string, int>> validIirFilterValues =
				new[] { new KeyValuePair<string, int>("OFF", 0) }
				.Concat(
					Enumerable.Range(2, 254)
						.Select(i => new KeyValuePair<string, int>(i.ToString(), i))
				)
				.ToList();

		/// <summary>
		/// Range(2, 62) yields 2 through 63.
		/// </summary>
		private static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues =
				new[] { new KeyValuePair<string, int>("OFF", 0) }
				.Concat(
					Enumerable.Range(2, 62)
						.Select(i => new KeyValuePair<string, int>(i.ToString(), i))
				)
				.ToList();

		public IEnumerable<KeyValuePair<string, int>> ValidIirFilterValues
		{
			get { return validIirFilterValues; }
		}

		public IEnumerable<KeyValuePair<string, int>> ValidMovingAverageFilterValues
		{
			get { return validMovingAverageFilterValues; }
		}

		public int MovingAverageFilter { get; set; }

		public int IirFilter { get; set; }

		public static TJUsbDeviceConfiguration ReadFromSensor(TJUsbDeviceWrapper sensor)
		{
			TJUsbDeviceConfiguration deviceConfiguration = new TJUsbDeviceConfiguration();
            
			deviceConfiguration.MovingAverageFilter = sensor.MovingAverageFilterValue;
            deviceConfiguration.IirFilter = sensor.IirFilterValue;
            
            // Sensor returns 1 to represent off.  We want to map these to zero
			if (deviceConfiguration.MovingAverageFilter == 1)
				deviceConfiguration.MovingAverageFilter = 0;
			
			if (deviceConfiguration.IirFilter == 1)
				deviceConfiguration.IirFilter = 0;

			return deviceConfiguration;
		}

		/// <summary>
		/// Compares each field with original and writes only those that changed, so unchanged
		/// settings cause no sensor writes.
		/// </summary>
		public void ApplyChangesToSensor(TJUsbDeviceConfiguration original, TJUsbDeviceWrapper sensor)
		{
            if (!MovingAverageFilter.Equals(original.MovingAverageFilter))
				sensor.MovingAverageFilterValue = MovingAverageFilter;

            if (!IirFilter.Equals(original.IirFilter))
				sensor.IirFilterValue = IirFilter;

		}

		public TJUsbDeviceConfiguration Copy()
		{
			// Both instance fields are ints, so this shallow clone shares no state with the
			// source.
			return this.MemberwiseClone() as TJUsbDeviceConfiguration;
		}

		public bool Equals(TJUsbDeviceConfiguration other)
		{
			if (other == null)
				return false;

            return (MovingAverageFilter.Equals(other.MovingAverageFilter) &&
                    IirFilter.Equals(other.IirFilter));
		}

		public override bool Equals(object obj)
		{
			var objTC = obj as TJUsbDeviceConfiguration;
			if (objTC != null)
				return Equals(objTC);

			// Any other type falls back to reference equality.
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			var hash = 37;
			// With both filters 0: 37 + 481 = 518, then 518 + 518 * 13 = 7252.
			hash += unchecked(37 * 13) + MovingAverageFilter.GetHashCode();
			hash += hash * 13 + IirFilter.GetHashCode();
			return hash;
		}



	}
}
