using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using GalaSoft.MvvmLight;
using Peldenor.Devices.Products.Platinum;
using static Peldenor.Devices.ModbusHelper;

namespace Peldenor.Cake.Sensors {
	/// <summary>
	/// Represents the configurable object for a Platinum series device.
	/// </summary>
	public class PlatinumDeviceConfiguration {

		/// <summary>
		/// Gets a unique list of key-value pairs representing valid tare mode values.
		/// </summary>
		/// <value>The unique list of tare mode values and their string represenatation.</value>
		public List<KeyValuePair<string, TareMode>> ValidShuntTypeValues {
			get { return validTareModeValues; }
		}

		#region Configurable Properties

		
		public TareMode TareMode { get; set; }

		#endregion
		#region Non-Configurable Properties

		
		public string FirmwareVersion { get; set; }

		#endregion
		public static PlatinumDeviceConfiguration ReadFromSensor(PlatinumSerialDeviceWrapper sensor)
		{
			var config = new PlatinumDeviceConfiguration {
				TareMode = sensor.TareMode,

				FirmwareVersion = sensor.FirmwareVersion
			};

			return config;
		}

		public void ApplyChangesToSensor(PlatinumDeviceConfiguration original, PlatinumSerialDeviceWrapper sensor) {
			if(!TareMode.Equals(original.TareMode))
				sensor.TareMode = TareMode;
			
		}
		#region Utility Methods and Operator Overloads

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>The copy of this object.</returns>
		/// <remarks>Since all the members of this class are value types, a shallow field-wise copy results in a deep copy.</remarks>
		public PlatinumDeviceConfiguration Copy() {
			return MemberwiseClone() as PlatinumDeviceConfiguration;
		}

		/// <summary>
		/// Determines whether the specified <see cref="PlatinumDeviceConfiguration"/> is equal to the current <see cref="PlatinumDeviceConfiguration"/>.	
		/// </summary>
		/// <param name="other">The <see cref="PlatinumDeviceConfiguration"/> to compare to the current <see cref="PlatinumDeviceConfiguration"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="PlatinumDeviceConfiguration"/> is equal to the current <see cref="PlatinumDeviceConfiguration"/>; otherwise, <c>false</c>.</returns>
		public bool Equals(PlatinumDeviceConfiguration other) {
			if(other == null)
				return false;
			return
				TareMode.Equals(other.TareMode);
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="PlatinumDeviceConfiguration"/>.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare to the current <see cref="PlatinumDeviceConfiguration"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current <see cref="PlatinumDeviceConfiguration"/>; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj) {
			PlatinumDeviceConfiguration config = obj as PlatinumDeviceConfiguration;
			if(config != null)
				return Equals(config);
			
			return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="PlatinumDeviceConfiguration"/>.
		/// </returns>
		public override int GetHashCode() {
			int hash = 37;
			unchecked {
				hash = hash * 13 + hash + TareMode.GetHashCode();
			}
			return hash;
		}



		#endregion

		#region Static Data

		
		private static readonly List<KeyValuePair<string, TareMode>> validTareModeValues = typeof(TareMode)
			.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
			.Select(fi => new KeyValuePair<string, TareMode>(fi.Name, (TareMode)fi.GetValue(null)))
			.ToList();

		#endregion
	}
}
