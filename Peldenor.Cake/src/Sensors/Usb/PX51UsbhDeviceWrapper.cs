using Peldenor.Cake.Measures;
using Peldenor.Devices;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.PX51Usbh;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Peldenor.Cake.Sensors.Usb
{
	[UsbDescription("USBPX3")]
	public class PX51UsbhDeviceWrapper : IUsbSensor, IFirmwareDescription, ISerializedSensor, IStreamMeasurements, ICalibratedPressureRange
	{
		private PX51UsbhDevice px51;
		private FTDeviceInfoNode ftd2xxInfoNode;

		public PX51UsbhDeviceWrapper(FTDeviceInfoNode deviceInfo)
		{
			ftd2xxInfoNode = deviceInfo;
		}

		#region Events
		public event EventHandler<MeasurementsAvailableEventArgs> MeasurementsAvailable;
		#endregion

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
			get { return "PX51-USBH;" + UsbSerialNumber; }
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
			get { return px51 != null && px51.Initialized; }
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
			get { return px51.EnqResponse.FirmwareName; }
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
			get { return px51.EnqResponse.FirmwareRevision; }
		}

		/// <summary>
		/// The device's serial number, in human-readable form
		/// </summary>
		/// <value>
		/// The serial number.
		/// </value>
		public string SerialNumber
		{
			get { return px51.SerialNumber; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is streaming measurements from the device.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is streaming; otherwise, <c>false</c>.
		/// </value>
		/// <see cref="IStreamMeasurements.IsStreaming"/>
		public bool IsStreaming
		{
			get { return px51.IsStreamingMeasurements; }
		}

		/// <summary>
		/// The device's unit of measure (uom) as a rich object.
		/// </summary>
		/// <value>
		/// The unit of measure.
		/// </value>
		public EngineeringUnit UnitOfMeasure
		{
			get { return unitMap[px51.Uom]; }
		}

		public PressureReferenceType PressureReference
		{
			get { return pressureReferenceMap[px51.PressureReference]; }
		}

		/// <summary>
		/// See <see cref="ICalibratedPressureRange.LowRange"/>
		/// </summary>
		/// <value>
		/// The low range value observed in the factory calibration of this sensor.
		/// </value>
		/// <see cref="ICalibratedPressureRange.LowRange"/>
		public double LowRange
		{
			get { return px51.RangeLow; }
		}

		/// <summary>
		/// See <see cref="ICalibratedPressureRange.HighRange"/>
		/// </summary>
		/// <value>
		/// The high range value observed in the factory calibration of this sensor.
		/// </value>
		/// <see cref="ICalibratedPressureRange.HighRange"/>
		public double HighRange
		{
			get { return px51.RangeHigh; }
		}

		/// <summary>
		/// See <see cref="ICalibratedPressureRange.CalibratedDecimalPlaces"/>
		/// </summary>
		/// <value>
		/// The calibrated decimal places.
		/// </value>
		public int CalibratedDecimalPlaces
		{
			get { return px51.DecimalPlaces; }
		}
		#endregion

		#region Device Configuration

		public PX409HighSpeedSampleRate SampleRate
		{
			get { return (PX409HighSpeedSampleRate)px51.SampleRate; }
			set { px51.SampleRate = (PX51UsbhProtocol.PX51SampleRate)value; }
		}

		public int MovingAverageFilterValue
		{
			get { return px51.MovingAverageFilter; }
			set { px51.MovingAverageFilter = value; }
		}

		public int IirFilterValue
		{
			get { return px51.IirFilter; }
			set { px51.IirFilter = value; }
		}

		public int BoxcarFilterValue
		{
			get { return px51.BoxcarFilter; }
			set { px51.BoxcarFilter = value; }
		}
		#endregion

		public void Initialize()
		{
			px51 = new PX51UsbhDevice();
			px51.Initialize(ftd2xxInfoNode.ResourceName, false, false, string.Empty);
			px51.StreamPressureMeasurement += StreamingMeasurementsReceived;

			PX51UsbhDeviceConfiguration.ReadFromSensor(this);
		}

		public void Close()
		{
			px51.Close();
		}

		/// <summary>
		/// Dispose the unmanaged resources of the instance.
		/// </summary>
		public void Dispose()
		{
			if (px51 != null)
				px51.Dispose();
		}

		/// <summary>
		/// Manually get a measure off the device.
		/// </summary>
		/// <returns>
		/// The measurement off the device.
		/// </returns>
		public Measurement GetMeasurement()
		{
			var px51Measurement = px51.ReadPressure();
			return new Measurement(px51Measurement.Magnitude, unitMap[px51Measurement.Uom]);
		}

		/// <summary>
		/// See <see cref="IStreamMeasurements.StartStreaming"/>
		/// </summary>
		/// <see cref="IStreamMeasurements.StartStreaming"/>
		public void StartStreaming()
		{
			px51.StartStreaming();
		}

		/// <summary>
		/// See <see cref="IStreamMeasurements.StopStreaming"/>
		/// </summary>
		/// <see cref="IStreamMeasurements.StopStreaming"/>
		public void StopStreaming()
		{
			px51.StopStreaming();
		}

		private void StreamingMeasurementsReceived(object sender, PX51UsbhStreamPressureEventArgs args)
		{
			var handler = MeasurementsAvailable;
			if (handler == null)
				return;
			
			var engineeringUnit = UnitOfMeasure;
			var e = new MeasurementsAvailableEventArgs(
					args.Measurements.Select(m => new Measurement(m, engineeringUnit)).ToList()
				);
			handler(this, e);
		}

		private static Dictionary<IUom, EngineeringUnit> unitMap = new Dictionary<IUom, EngineeringUnit>()
		{
			{ PressureUom.Bar, EngineeringUnit.Bar },
			{ PressureUom.FeetOfWaterAt4C, EngineeringUnit.FeetOfWaterAt4C },
			{ PressureUom.Hectopascal, EngineeringUnit.Hectopascal },
			{ PressureUom.InchesOfMercuryAt60F, EngineeringUnit.InchesOfMercury },
			{ PressureUom.InchesOfWaterAt4C, EngineeringUnit.InchesOfWaterAt4C },
			{ PressureUom.Kilopascal, EngineeringUnit.Kilopascal },
			{ PressureUom.MillimetersOfMercuryAt60F, EngineeringUnit.MilimetersOfMercury },
			{ PressureUom.Millibar, EngineeringUnit.Millibar },
			{ PressureUom.Pascal, EngineeringUnit.Pascal },
			{ PressureUom.Psi, EngineeringUnit.Psi },
			{ PressureUom.Torr, EngineeringUnit.Torr }
		};

		private static Dictionary<PressureReference, PressureReferenceType> pressureReferenceMap = new Dictionary<PressureReference, PressureReferenceType>()
		{
			{ Peldenor.Measurements.PressureReference.Atmospheric, PressureReferenceType.Absolute },
			{ Peldenor.Measurements.PressureReference.BottomPortVacuum, PressureReferenceType.Gauge },
			{ Peldenor.Measurements.PressureReference.Differential, PressureReferenceType.Differential },
			{ Peldenor.Measurements.PressureReference.Gauge, PressureReferenceType.Gauge },
			{ Peldenor.Measurements.PressureReference.SealedGauge, PressureReferenceType.SealedGauge },
			{ Peldenor.Measurements.PressureReference.Vacuum, PressureReferenceType.Vacuum },
			{ Peldenor.Measurements.PressureReference.Unknown, PressureReferenceType.Gauge } /* Default is always gauge */
		};
	}
}
