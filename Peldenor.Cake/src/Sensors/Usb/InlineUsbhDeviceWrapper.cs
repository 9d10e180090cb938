using Peldenor.Cake.Measures;
using Peldenor.Devices;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.Products.InlineUsbh;
using Peldenor.Measurements;
using Measurement = Peldenor.Cake.Measures.Measurement;
using PressureMeasurement = Peldenor.Cake.Measures.PressureMeasurement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Peldenor.Cake.Sensors.Usb
{
	/// <summary>
	/// Wrapper for a FTD2xx-based connection to an <see cref="Peldenor.Devices.Products.InlineUsbh.InlineUsbhDevice"/>.
	/// </summary>
	[UsbDescription("USBINF")]
	public class InlineUsbhDeviceWrapper : IUsbSensor, IFirmwareDescription, ISerializedSensor, IStreamMeasurements, ICalibratedRange
	{
		public static readonly int SaturationAlarmCounts = (int)(Math.Floor(7549747.2));

		private InlineUsbhDevice inlineUsbh;
		private FTDeviceInfoNode ftd2xxInfoNode;

		public InlineUsbhDeviceWrapper(FTDeviceInfoNode deviceInfo)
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
			get { return "IN-USBH;" + UsbSerialNumber; }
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
			get { return inlineUsbh != null && inlineUsbh.Initialized; }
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
			get { return inlineUsbh.EnqResponse.FirmwareName; }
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
			get { return inlineUsbh.EnqResponse.FirmwareRevision; }
		}

		/// <summary>
		/// The device's serial number, in human-readable form
		/// </summary>
		/// <value>
		/// The serial number.
		/// </value>
		public string SerialNumber
		{
			get { return inlineUsbh.SerialNumber; }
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
			get { return inlineUsbh.IsStreamingMeasurements; }
		}

		/// <summary>
		/// The device's unit of measure (uom) as a rich object.
		/// </summary>
		/// <value>
		/// The unit of measure.
		/// </value>
		public EngineeringUnit UnitOfMeasure
		{
			get { return unitMap[inlineUsbh.Uom]; }
		}

		public PressureReferenceType? PressureReference
		{
			get
			{ 
				if (!inlineUsbh.PressureReference.HasValue)
					return null;
					
				return pressureReferenceMap[inlineUsbh.PressureReference.Value];
			}
		}

		/// <summary>
		/// See <see cref="ICalibratedRange.LowRange"/>
		/// </summary>
		/// <value>
		/// The low range value observed in the factory calibration of this sensor.
		/// </value>
		/// <see cref="ICalibratedRange.LowRange"/>
		public double LowRange
		{
			get { return inlineUsbh.UserDeviceRangeLow; }
		}

		/// <summary>
		/// See <see cref="ICalibratedRange.HighRange"/>
		/// </summary>
		/// <value>
		/// The high range value observed in the factory calibration of this sensor.
		/// </value>
		/// <see cref="ICalibratedRange.HighRange"/>
		public double HighRange
		{
			get { return inlineUsbh.UserDeviceRangeHigh; }
		}

		/// <summary>
		/// See <see cref="ICalibratedRange.CalibratedDecimalPlaces"/>
		/// </summary>
		/// <value>
		/// The calibrated decimal places.
		/// </value>
		public int CalibratedDecimalPlaces
		{
			get { return inlineUsbh.DecimalPlaces; }
		}

		#endregion

		#region Device Configuration

		public PX409HighSpeedSampleRate SampleRate
		{
			get { return (PX409HighSpeedSampleRate)inlineUsbh.SampleRate; }
			set { inlineUsbh.SampleRate = (InlineUsbhProtocol.InlineSampleRate)value; }
		}

		public int MovingAverageFilterValue
		{
			get { return inlineUsbh.MovingAverageFilter; }
			set { inlineUsbh.MovingAverageFilter = value; }
		}

		public int IirFilterValue
		{
			get { return inlineUsbh.IirFilter; }
			set { inlineUsbh.IirFilter = value; }
		}

		public int BoxcarFilterValue
		{
			get { return inlineUsbh.BoxcarFilter; }
			set { inlineUsbh.BoxcarFilter = value; }
		}

		public EngineeringUnit UserSensorUnits
		{
			get { return unitMap[inlineUsbh.Uom]; }
			set { inlineUsbh.Uom = unitMap.First(kv => kv.Value == value).Key; }
		}

		public bool UserSensorIsPressureUnit
		{
			get { return PressureUom.ValidUnits.Contains(inlineUsbh.Uom); }
		}

		public int AmplifierGain
		{
			get { return (int)Math.Log(inlineUsbh.GainAmplification, 2); }
			set { inlineUsbh.GainAmplification = (int)Math.Pow(2, value); }
		}

		public double UserSensorZeroScale
		{
			get { return inlineUsbh.UserDeviceRangeLow; }
			set { inlineUsbh.UserDeviceRangeLow = value; }
		}

		public double UserSensorFullScale
		{
			get { return inlineUsbh.UserDeviceRangeHigh; }
			set { inlineUsbh.UserDeviceRangeHigh = value; }
		}

		public double UserSensorLowOutputScaleValue
		{
			get { return inlineUsbh.UserCalibrationLowValue; }
			set { inlineUsbh.UserCalibrationLowValue = value; }
		}

		public double UserSensorHighOutputScaleValue
		{
			get { return inlineUsbh.UserCalibrationHighValue; }
			set { inlineUsbh.UserCalibrationHighValue = value; }
		}

		public int UserZeroScaleOutputCounts
		{
			get { return inlineUsbh.UserCalibrationLowCounts; }
			set { inlineUsbh.UserCalibrationLowCounts = value; }
		}

		public int UserFullScaleOutputCounts
		{
			get { return inlineUsbh.UserCalibrationHighCounts; }
			set { inlineUsbh.UserCalibrationHighCounts = value; }
		}

		public int FactoryZeroScaleRaw
		{
			get { return inlineUsbh.FactoryCalibrationCountsLow; }
		}

		public int FactoryFullScaleRaw
		{
			get { return inlineUsbh.FactoryCalibrationCountsHigh; }
		}

		public double FactoryFullScaleVoltage
		{
			get { return 12.848; }
		}

		public double UserSensorZeroScaleRatiometricOutput
		{
			get
			{
				double outputCount = UserZeroScaleOutputCounts - FactoryZeroScaleRaw;
				double ADCrange = FactoryFullScaleRaw - FactoryZeroScaleRaw;
				double temp = (ADCrange / FactoryFullScaleVoltage) * (inlineUsbh.GainAmplification / 128.0);
				double millivolts = outputCount / temp / 4.096;
				return millivolts;
			}
		}

		public double UserSensorFullScaleRatiometricOutput
		{
			get
			{
				double outputCount = UserFullScaleOutputCounts - FactoryZeroScaleRaw;
				double ADCrange = FactoryFullScaleRaw - FactoryZeroScaleRaw;
				double temp = (ADCrange / FactoryFullScaleVoltage) * (inlineUsbh.GainAmplification / 128.0);
				double millivolts = outputCount / temp / 4.096;
				return millivolts;
			}
		}
		#endregion

		public void Initialize()
		{
			inlineUsbh = new InlineUsbhDevice();
			inlineUsbh.Initialize(ftd2xxInfoNode.ResourceName, false, false, string.Empty);
			inlineUsbh.StreamPressureMeasurement += StreamingMeasurementsReceived;

			InlineUsbhDeviceConfiguration.ReadFromSensor(this);
		}

		public void Close()
		{
			inlineUsbh.Close();
		}

		/// <summary>
		/// Manually get a measure off the device.
		/// </summary>
		/// <returns>
		/// The measurement off the device.
		/// </returns>
		public Measurement GetMeasurement()
		{
			var measurement = inlineUsbh.ReadMeasurement();
			if (PressureReference.HasValue)
				return new PressureMeasurement(measurement, UnitOfMeasure, PressureReference.Value);
			else
				return new Measurement(measurement, UnitOfMeasure);
		}

		/// <summary>
		/// Dispose the unmanaged resources of the instance.
		/// </summary>
		public void Dispose()
		{
			if (inlineUsbh != null)
				inlineUsbh.Dispose();
		}

		/// <summary>
		/// See <see cref="IStreamMeasurements.StartStreaming"/>
		/// </summary>
		/// <see cref="IStreamMeasurements.StartStreaming"/>
		public void StartStreaming()
		{
			inlineUsbh.StartStreaming();
		}

		/// <summary>
		/// See <see cref="IStreamMeasurements.StopStreaming"/>
		/// </summary>
		/// <see cref="IStreamMeasurements.StopStreaming"/>
		public void StopStreaming()
		{
			inlineUsbh.StopStreaming();
		}

		private void StreamingMeasurementsReceived(object sender, InlineUsbhStreamPressureEventArgs args)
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
			{ PressureUom.Torr, EngineeringUnit.Torr },
			
			{ ForceUom.PoundForce, EngineeringUnit.Pound },
			{ ForceUom.OunceForce, EngineeringUnit.Ounce },
			{ ForceUom.Newton, EngineeringUnit.Newton },
			{ ForceUom.Kilonewton, EngineeringUnit.Kilonewton },
			{ ForceUom.GramForce, EngineeringUnit.Gram },
			{ ForceUom.KilogramForce, EngineeringUnit.Kilogram },
			{ ForceUom.MetricTonForce, EngineeringUnit.MetricTonne },
			
			{ TorqueUom.PoundForceInch, EngineeringUnit.PoundInch },
			{ TorqueUom.OunceForceInch, EngineeringUnit.OunceInch },
			{ TorqueUom.NewtonMeter, EngineeringUnit.NewtonMeter }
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
