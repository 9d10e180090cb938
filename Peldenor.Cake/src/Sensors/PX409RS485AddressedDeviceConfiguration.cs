using System;
using System.Collections.Generic;
using System.Linq;
using Peldenor.Cake.Properties;
using Peldenor.Devices.Products.PX409Usbh;

namespace Peldenor.Cake.Sensors {
	/// <summary>
	/// Represents the configurable object for a PX409RS485 sensor.
	/// </summary>
	public class PX409RS485AddressedDeviceConfiguration {

		/// <summary>
		/// Gets a unique list of key-value pairs representing valid IIR filter values.
		/// </summary>
		/// <value>The unique list of IIR filter values and their string represenatation.</value>
		public List<KeyValuePair<string, int>> ValidIirFilterValues {
			get { return validIirFilterValues; }
		}

		/// <summary>
		/// Gets a unique list of key-value pairs representing valid Moving Average Filter values.
		/// </summary>
		/// <value>The unique list of averaging filter values and their string represenatation.</value>
		public List<KeyValuePair<string, int>> ValidMovingAverageFilterValues {
			get { return validMovingAverageFilterValues; }
		}

		/// <summary>
		/// Gets a unique list of key-value pairs representing valid Boxcar Filter values.
		/// </summary>
		/// <value>The unique list of boxcar averaging filter values and their string represenatation.</value>
		public List<KeyValuePair<string, int>> ValidBoxcarFilterValues {
			get { return validBoxcarFilterValues; }
		}
		/// <summary>
		/// Gets a unique list of key-value pairs representing valid High Speed Sample Rate Values.
		/// </summary>
		/// <value>The unique list of Sample rate values and their string represenatation.</value>
		public List<KeyValuePair<string, PX409HighSpeedSampleRate>> ValidSampleRateValues {
			get { return validSampleRateValues; }
		}

		public List<KeyValuePair<string, ShuntType>> ValidShuntTypeValues {
			get { return validShuntTypeValues; }
		}

		public List<byte> ValidLatencyTimeoutValues {
			get { return validLatencyTimeoutValues; }
		}

		#region Configurable Properties
		/// <summary>
		/// Gets the Moving Average Filter value.
		/// </summary>
		/// <value>The Moving Average Filter value for the sensor.</value>
		public int MovingAverageFilter { get; set; }

		/// <summary>
		/// Gets the IIR Filter value.
		/// </summary>
		/// <value>The IIR Filter value for the sensor.</value>
		public int IirFilter { get; set; }

		/// <summary>
		/// Gets the Boxcar Filter value.
		/// </summary>
		/// <value>The Boxcar Filter value for the sensor.</value>
		public int BoxcarFilter { get; set; }

		/// <summary>
		/// Gets the sample rate.
		/// </summary>
		/// <value>The sample rate value for the sensor.</value>
		public PX409HighSpeedSampleRate SampleRate { get; set; }
		#endregion
		#region Non-Configurable Properties
		/// <summary>
		/// FirmwareName of the device, if it's been initialized.
		/// </summary>
		/// <value>The name of the firmware manufacturer.</value>
		public string FirmwareName { get; set; }

		/// <summary>
		/// Gets the device's firmware version, if it's been initialized.
		/// </summary>
		/// <value>The firmware version.</value>
		public string FirmwareVersion { get; set; }

		/// <summary>
		/// Gets the device's serial number, if it's been initialized.
		/// </summary>
		/// <value>The device's serial number.</value>
		public string SerialNumber { get; set; }
		#endregion

		public static PX409RS485AddressedDeviceConfiguration ReadFromSensor(PX409RS485AddressedDeviceWrapper sensor) {
			var config = new PX409RS485AddressedDeviceConfiguration {
				MovingAverageFilter = sensor.MovingAverageFilterValue,
				IirFilter = sensor.IirFilterValue,
				BoxcarFilter = sensor.BoxcarFilterValue,
				SampleRate = sensor.SampleRate,


				FirmwareName = sensor.FirmwareName,
				FirmwareVersion = sensor.FirmwareVersion,
				SerialNumber = sensor.SerialNumber
			};

			// A value of 1 means the filter is off, which is listed as 0.
			if(config.MovingAverageFilter == 1)
				config.MovingAverageFilter = 0;
			if(config.IirFilter == 1)
				config.IirFilter = 0;
			if(config.BoxcarFilter == 1)
				config.BoxcarFilter = 0;

			return config;
		}

		public void ApplyChangesToSensor(PX409RS485AddressedDeviceConfiguration original, PX409RS485AddressedDeviceWrapper sensor) {
			if(!MovingAverageFilter.Equals(original.MovingAverageFilter))
				sensor.MovingAverageFilterValue = MovingAverageFilter;
			if(!IirFilter.Equals(original.IirFilter))
				sensor.IirFilterValue = IirFilter;
			if(!BoxcarFilter.Equals(original.BoxcarFilter))
				sensor.BoxcarFilterValue = BoxcarFilter;
			if(!SampleRate.Equals(original.SampleRate))
				sensor.SampleRate = SampleRate;
		}
		#region Utility Methods and Operator Overloads

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>The copy of this object.</returns>
		/// <remarks>Since all the members of this class are value types, a shallow field-wise copy results in a deep copy.</remarks>
		public PX409RS485AddressedDeviceConfiguration Copy() {
			return MemberwiseClone() as PX409RS485AddressedDeviceConfiguration;
		}

		/// <summary>
		/// Determines whether the specified <see cref="PX409RS485AddressedDeviceConfiguration"/> is equal to the current <see cref="PX409RS485AddressedDeviceConfiguration"/>.	
		/// </summary>
		/// <param name="other">The <see cref="PX409RS485AddressedDeviceConfiguration"/> to compare to the current <see cref="PX409RS485AddressedDeviceConfiguration"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="PX409RS485AddressedDeviceConfiguration"/> is equal to the current <see cref="PX409RS485AddressedDeviceConfiguration"/>; otherwise, <c>false</c>.</returns>
		public bool Equals(PX409RS485AddressedDeviceConfiguration other) {
			if(other == null)
				return false;

			return
				MovingAverageFilter.Equals(other.MovingAverageFilter) &&
				IirFilter.Equals(other.IirFilter) &&
				BoxcarFilter.Equals(other.BoxcarFilter) &&
				SampleRate.Equals(other.SampleRate);
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="PX409RS485AddressedDeviceConfiguration"/>.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare to the current <see cref="PX409RS485AddressedDeviceConfiguration"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current <see cref="PX409RS485AddressedDeviceConfiguration"/>; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj) {
			PX409RS485AddressedDeviceConfiguration config = obj as PX409RS485AddressedDeviceConfiguration;
			if(config != null)
				return Equals(config);

			return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="PX409RS485AddressedDeviceConfiguration"/>.
		/// </returns>
		public override int GetHashCode() {
			int hash = 37;
			unchecked {
				hash = hash * 13 + hash + MovingAverageFilter.GetHashCode();
				hash = hash * 13 + hash + IirFilter.GetHashCode();
				hash = hash * 13 + hash + BoxcarFilter.GetHashCode();
				hash = hash * 13 + hash + SampleRate.GetHashCode();
				
			}
			return hash;
		}



		#endregion

		#region Static Data

		
		static readonly List<KeyValuePair<string, int>> validIirFilterValues = new[]
	    {
		    new KeyValuePair<string, int>("OFF",0)
	    }
		.Concat(Enumerable.Range(2,254)
		.Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();

		static readonly List<KeyValuePair<string, int>> validMovingAverageFilterValues = new[]
	    {
		    new KeyValuePair<string, int>("OFF",0)
	    }
		.Concat(Enumerable.Range(2, 62)
		.Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();

		static readonly List<KeyValuePair<string, int>> validBoxcarFilterValues = new[]
	    {
		    new KeyValuePair<string, int>("OFF",0)
	    }
		.Concat(new[] { 2,4,8,16 }
		.Select(i => new KeyValuePair<string, int>(i.ToString(), i))).ToList();


		static readonly List<KeyValuePair<string, PX409HighSpeedSampleRate>> validSampleRateValues = typeof(PX409HighSpeedSampleRate)
			.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
			.Select(fi => new KeyValuePair<string, PX409HighSpeedSampleRate>(Resources.ResourceManager.GetString("SampleRate_" + fi.Name), (PX409HighSpeedSampleRate)fi.GetValue(null)))
			.Where(kv => kv.Value != PX409HighSpeedSampleRate.Sps1000 && kv.Value != PX409HighSpeedSampleRate.Sps640)
			.ToList();

		static readonly List<KeyValuePair<string, ShuntType>> validShuntTypeValues = typeof(ShuntType)
			.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
			.Select(fi => new KeyValuePair<string, ShuntType>(fi.Name, (ShuntType)fi.GetValue(null)))
			.ToList();

		/// <summary>
		/// The possible values for the latency timeout range from 1 to 32.
		/// </summary>
		static readonly List<byte> validLatencyTimeoutValues = Enumerable.Range(1, 32).Select(r => (byte)r).ToList();
		#endregion
	}
}
