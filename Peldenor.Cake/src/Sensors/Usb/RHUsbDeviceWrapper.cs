using Peldenor.Cake.Measures;
using Peldenor.Devices;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.RHUsb;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;

namespace Peldenor.Cake.Sensors.Usb
{
	/// <summary>
	/// Wrapper for a FTD2xx-based connection to an <see cref="Peldenor.Devices.Products.RHUsb.RHUsbDevice"/>.
	/// </summary>
	[UsbDescription("RH-USB")]
	public class RHUsbDeviceWrapper : IUsbSensor, IFirmwareDescription
	{
		private RHUsbDevice rhUsb;
		private FTDeviceInfoNode ftd2xxInfoNode;

		public RHUsbDeviceWrapper(FTDeviceInfoNode deviceInfo)
		{
			ftd2xxInfoNode = deviceInfo;

		}

		#region Properties

		/// <summary>
		/// FT_GetDeviceInfoNode.Description
		/// </summary>
		/// <value>
		/// The USB description.
		/// </value>
		public string UsbDescription
		{
			get { return ftd2xxInfoNode.Description; }
		}

		/// <summary>
		/// FT_GetDeviceInfoNode.SerialNumber
		/// </summary>
		/// <value>
		/// The USB serial number.
		/// </value>
		public string UsbSerialNumber
		{
			get { return ftd2xxInfoNode.SerialNumber; }
		}

		/// <summary>
		/// See <see cref="ConnectionResourceName"/>
		/// </summary>
		/// <value>
		/// The identifier.
		/// </value>
		/// <see cref="ConnectionResourceName"/>
		/// <seealso cref="Peldenor.Cake.Sensors.ISensor.Identifier"/>
		public string Identifier 
		{
			get { return "RH-USB;" + UsbSerialNumber; }
		}

		/// <summary>
		/// The USB connection string (inside <see cref="DeviceInfo.ConnectionResourceNameProperty"/>)
		/// </summary>
		/// <value>
		/// The connection resource name.
		/// </value>
		/// <see cref="DeviceInfo"/>
		/// <see cref="DeviceInfo.ConnectionResourceNameProperty"/>
		/// <seealso cref="Peldenor.Cake.Sensors.ISensor.ConnectionResourceName"/>
		public string ConnectionResourceName
		{
			get { return ftd2xxInfoNode.ResourceName; }
		}

		/// <summary>
		/// See <see cref="Peldenor.Cake.Sensors.ISensor.IsInitialized" />
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is initialized; <c>false</c> otherwise.
		/// </value>
		/// <see cref="Peldenor.Cake.Sensors.ISensor.IsInitialized" />
		public bool IsInitialized
		{
			get { return rhUsb != null && rhUsb.Initialized; }
		}

		/// <summary>
		/// See <see cref="IFirmwareDescription.FirmwareName"/>
		/// </summary>
		/// <value>
		/// The name of the firmware.
		/// </value>
		/// <see cref="IFirmwareDescription.FirmwareName" />
		public string FirmwareName
		{
			get { return rhUsb.Enq.FirmwareName; }
		}

		/// <summary>
		/// See <see cref="IFirmwareDescription.FirmwareVersion"/>
		/// </summary>
		/// <value>
		/// The firmware version.
		/// </value>
		/// <see cref="IFirmwareDescription.FirmwareVersion"/>
		public string FirmwareVersion
		{
			get { return rhUsb.Enq.FirmwareRevision; }
		}
		#endregion

		public void Initialize()
		{
			rhUsb = new RHUsbDevice();
			rhUsb.Initialize(ftd2xxInfoNode.ResourceName, false, false, string.Empty);
		}

		public void Close()
		{
			rhUsb.Close();
		}

		/// <summary>
		/// Manually get a measure off the device.
		/// </summary>
		/// <returns>
		/// The measurement off the device.
		/// </returns>
		public Measurement GetMeasurement()
		{
			Temperature ambient;
			var rh = rhUsb.ReadRelativeHumidityAndTemperature(out ambient);
			return new Measurement(rh.Magnitude, unitMap[rh.Uom]);
		}

		public Measurement GetMeasurementAndAmbient(out Measurement ambient)
		{
			Temperature Tambient;
			var rh = rhUsb.ReadRelativeHumidityAndTemperature(out Tambient);
			ambient = new Measurement(Tambient.Magnitude, temperatureUnitMap[Tambient.Uom]);
			return new Measurement(rh.Magnitude, unitMap[rh.Uom]);
		}

		/// <summary>
		/// Dispose the unmanaged resources of the instance.
		/// </summary>
		public void Dispose()
		{
			if (rhUsb != null)
				rhUsb.Dispose();
		}

		private static System.Collections.Generic.Dictionary<IUom, EngineeringUnit> unitMap = new System.Collections.Generic.Dictionary<IUom, EngineeringUnit>()
		{
			{ RelativeHumidityUom.RelativeHumidity, EngineeringUnit.RelativeHumidity }
		};

		private static System.Collections.Generic.Dictionary<IUom, EngineeringUnit> temperatureUnitMap = new System.Collections.Generic.Dictionary<IUom, EngineeringUnit>()
		{
			{ TemperatureUom.DegreeCelsius, EngineeringUnit.DegreeCelsius },
			{ TemperatureUom.DegreeFahrenheit, EngineeringUnit.DegreeFahrenheit },
			{ TemperatureUom.Kelvin, EngineeringUnit.Kelvin }
		};
	}
}
