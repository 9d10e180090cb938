using System;
using System.IO.Ports;
using System.Linq;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.InlineUsbh
{
	/// <summary>
	/// Controller for a Peldenor inline digital pressure meter.
	/// </summary>
	[Ftd2xxProtocol("USBINF")]
	public class InlineUsbhDevice : ProtocolDevice<InlineUsbhProtocol>
	{
		#region Private members
		/// <summary>
		/// Cached instrument state; used to avoid overhead of repeated operations via the communication
		/// protocol. State is lazy-refreshed, during getter operations.
		/// </summary>
		private StateCache stateCache;
		#endregion
		
		#region Public events
		/// <summary>
		/// Event that is signaled whenever a new sample batch is streamed from the device.
		/// </summary>
		public event EventHandler<InlineUsbhStreamPressureEventArgs> StreamPressureMeasurement
		{
			add { Protocol.StreamingMeasurementsReceived += value; }
			remove { Protocol.StreamingMeasurementsReceived -= value; }
		}
		#endregion
		
		#region Constructors
		public InlineUsbhDevice ()
		{
			stateCache = new StateCache ();
			ProtocolFactory = new StreamProtocolFactory<InlineUsbhProtocol>
			{
				SerialStreamConfiguration = new SerialStreamConfiguration
				{
					// set serial port parameters
					BaudRate = 115200,
					Parity = Parity.None,
					DataBits = 8,
					StopBits = StopBits.One,
					Handshake = Handshake.None,
					ReadTimeout = 5000,
					WriteTimeout = 2000,
					LatencyTimer = 8,
				}
			};
		}
		#endregion
		
		#region Public properties
		/// <summary>
		/// Whether the device is currently continuously streaming measurements.
		/// </summary>
		public bool IsStreamingMeasurements
		{
			get { return Protocol.IsStreamingMeasurements; }
		}
		
		/// <summary>
		/// The current IIR filter.
		/// </summary>
		public int IirFilter
		{
			get
			{
				if (!Simulate) {
					if (!Cache || !stateCache.IirFilter.HasValue)
					{
						stateCache.IirFilter = Protocol.ReadIirFilterValue ();
					}
				}
				return stateCache.IirFilter.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteIirFilterValue (value);
				stateCache.IirFilter = value;
			}
		}
		
		/// <summary>
		/// The current moving average filter.
		/// </summary>
		public int MovingAverageFilter
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.MovingAverageFilter.HasValue)
					{
						stateCache.MovingAverageFilter = Protocol.ReadMovingAverageFilterValue ();
					}
				}
				return stateCache.MovingAverageFilter.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteMovingAverageFilterValue (value);
				stateCache.MovingAverageFilter = value;
			}
		}
		
		/// <summary>
		/// The current boxcar filter value.
		/// </summary>
		public int BoxcarFilter
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.BoxcarFilter.HasValue)
					{
						stateCache.BoxcarFilter = Protocol.ReadBoxcarFilterValue ();
					}
				}
				return stateCache.BoxcarFilter.Value;
			}
			set {
				if (!Simulate) {
					Protocol.WriteBoxcarFilterValue (value);
				}
				stateCache.BoxcarFilter = value;
			}
		}
		
		/// <summary>
		/// The measurement sample rate.
		/// </summary>
		public InlineUsbhProtocol.InlineSampleRate SampleRate
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.SampleRate.HasValue)
					{
						stateCache.SampleRate = (InlineUsbhProtocol.InlineSampleRate)Protocol.ReadSampleRateValue ();
					}
				}
				return stateCache.SampleRate.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteSampleRateValue ((int)value);
				stateCache.SampleRate = value;
			}
		}
		
		/// <summary>
		/// Get the signal amplification factor from the instrument.
		/// </summary>
		/// <value>
		/// Amplification factor, a power of two.
		/// </value>
		public int GainAmplification
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.GainValue.HasValue)
					{
						stateCache.GainValue = Protocol.ReadGainValue ();
					}
				}
				return (int)Math.Pow (2, stateCache.GainValue.Value);
			}
			set {
				var gainValue = (int)Math.Log (value, 2);
				if (!Simulate)
					Protocol.WriteGainValue (gainValue);
				stateCache.GainValue = gainValue;
			}
		}
		
		/// <summary>
		/// Factory calibrated low A/D counts.
		/// </summary>
		public int FactoryCalibrationCountsLow
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.FactoryCalibrationLowCounts.HasValue)
					{
						stateCache.FactoryCalibrationLowCounts = Protocol.ReadFactoryLowOutputCounts ();
					}
				}
				return stateCache.FactoryCalibrationLowCounts.Value;
			}
		}
		
		/// <summary>
		/// Factory calibrated high A/D counts.
		/// </summary>
		public int FactoryCalibrationCountsHigh
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.FactoryCalibrationHighCounts.HasValue)
					{
						stateCache.FactoryCalibrationHighCounts = Protocol.ReadFactoryHighOutputCounts ();
					}
				}
				return stateCache.FactoryCalibrationHighCounts.Value;
			}
		}
		
		/// <summary>
		/// User calibration low point, in device units.
		/// </summary>
		public double UserCalibrationLowValue
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.UserCalibrationLowValue.HasValue)
					{
						stateCache.UserCalibrationLowValue = Protocol.ReadUserZeroScaleValue ();
					}
				}
				return stateCache.UserCalibrationLowValue.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteUserZeroScaleValue (value);
				stateCache.UserCalibrationLowValue = value;
			}
		}
		
		/// <summary>
		/// User calibration low point, in A/D counts.
		/// </summary>
		public int UserCalibrationLowCounts
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.UserCalibrationLowCounts.HasValue)
					{
						stateCache.UserCalibrationLowCounts = Protocol.ReadUserZeroScaleCounts ();
					}
				}
				return stateCache.UserCalibrationLowCounts.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteUserZeroScaleCounts (value);
				stateCache.UserCalibrationLowCounts = value;
			}
		}
		
		/// <summary>
		/// User calibration high point, in device units.
		/// </summary>
		public double UserCalibrationHighValue
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.UserCalibrationHighValue.HasValue)
					{
						stateCache.UserCalibrationHighValue = Protocol.ReadUserFullScaleValue ();
					}
				}
				return stateCache.UserCalibrationHighValue.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteUserFullScaleValue (value);
				stateCache.UserCalibrationHighValue = value;
			}
		}
		
		/// <summary>
		/// User calibration high point, in A/D counts.
		/// </summary>
		public int UserCalibrationHighCounts
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.UserCalibrationHighCounts.HasValue)
					{
						stateCache.UserCalibrationHighCounts = Protocol.ReadUserFullScaleCounts ();
					}
				}
				return stateCache.UserCalibrationHighCounts.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteUserFullScaleCounts (value);
				stateCache.UserCalibrationHighCounts = value;
			}
		}
		
		/// <summary>
		/// User device range low value.
		/// </summary>
		public double UserDeviceRangeLow
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.UserDeviceRangeLow.HasValue)
					{
						stateCache.UserDeviceRangeLow = Protocol.ReadSensorRangeLow ();
					}
				}
				return stateCache.UserDeviceRangeLow.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteSensorRangeLow (value);
				stateCache.UserDeviceRangeLow = value;
			}
		}
		
		/// <summary>
		/// User device range high value.
		/// </summary>
		public double UserDeviceRangeHigh
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.UserDeviceRangeHigh.HasValue)
					{
						stateCache.UserDeviceRangeHigh = Protocol.ReadSensorRangeHigh ();
					}
				}
				return stateCache.UserDeviceRangeHigh.Value;
			}
			set {
				if (!Simulate)
					Protocol.WriteSensorRangeHigh (value);
				stateCache.UserDeviceRangeHigh = value;
			}
		}
		
		/// <summary>
		/// The instrument's serial number.
		/// </summary>
		public string SerialNumber
		{
			get {
				if (!Simulate) {
					if (!Cache || string.IsNullOrEmpty (stateCache.SerialNumber))
					{
						stateCache.SerialNumber = Protocol.ReadSerialNumber ();
					}
				}
				return stateCache.SerialNumber;
			}
		}
		
		/// <summary>
		/// Device decimal places.
		/// </summary>
		public int DecimalPlaces
		{
			get {
				if (!Simulate) {
					if (!Cache || !stateCache.NumberOfDecimalPlaces.HasValue)
					{
						stateCache.NumberOfDecimalPlaces = Protocol.ReadNumberOfDecimalPlaces ();
					}
				}
				return stateCache.NumberOfDecimalPlaces.Value;
			}
		}
		
		/// <summary>
		/// User pressure unit of measurement.
		/// </summary>
		public string Units
		{
			get {
				if (!Simulate) {
					if (!Cache || string.IsNullOrEmpty (stateCache.Units))
					{
						stateCache.Units = Protocol.ReadSensorUnits ();
					}
				}
				return stateCache.Units;
			}
			set {
				if (!Simulate)
					Protocol.WriteSensorUnits (value);
				stateCache.Units = value;
			}
		}
		
		/// <summary>
		/// User pressure unit of measurement.
		/// </summary>
		public IUom Uom
		{
			get {
				return InlineUsbhUom.StringToUnit[Units].StandardUnit;
			}
			set {
				var units = InlineUsbhUom.StringToUnit.Where (kv => (kv.Value.StandardUnit == value) && (kv.Value.PressureReference == null)).Select (kv => kv.Key).FirstOrDefault ();
				if (string.IsNullOrEmpty (units))
					throw new ArgumentException ("Unsupported unit: " + value, "value");
				Units = units;
			}
		}

		/// <summary>
		/// Measured pressure reference type (absolute, gauge, or differential), if any.
		/// </summary>
		/// <remarks>
		/// Use the <see cref="SetUomAndPressureReference"/> method to set units and pressure type together;
		/// this avoids inconsistencies that might be encountered when setting each property separately.
		/// </remarks>
		public PressureReference? PressureReference
		{
			get {
				return InlineUsbhUom.StringToUnit[Units].PressureReference;
			}
		}

		/// <summary>
		/// Instrument ID from last connection time.
		/// </summary>
		public InlineUsbhProtocol.EnqResponse EnqResponse
		{
			get {
				if (!Simulate) {
					if (!Cache || (stateCache.EnqResponse == null))
					{
						stateCache.EnqResponse = Protocol.ReadEnq ();
					}
				}
				return stateCache.EnqResponse;
			}
		}
		
		/// <summary>
		/// Whether the device is in simulation (<c>true</c>) or normal operating mode (<c>false</c>).
		/// </summary>
		public override bool Simulate
		{
			get { return base.Simulate; }
			set {
				bool wasSimulating = base.Simulate;
				base.Simulate = value;
				if (value) {
					stateCache.InitializeSimulatedValues ();
				} else if (wasSimulating) {
					stateCache = new StateCache ();
				}
			}
		}
		#endregion
		
		#region Public methods
		public override void Initialize (string resourceName, bool idQuery, bool reset, string options)
		{
			base.Initialize (resourceName, idQuery, reset, options);
		}
		
		/// <summary>
		/// Read and convert device output.
		/// </summary>
		public double ReadMeasurement ()
		{
			if (Simulate)
				return 0;
			return Protocol.ReadBinaryMeasurement ();
		}
		
		/// <summary>
		/// Read a measurement from the device.
		/// </summary>
		public int ReadADCounts ()
		{
			if (Simulate)
				return 0;
			return Protocol.ReadCounts ();
		}
		
		/// <summary>
		/// Ask the instrument to start streaming unit measurements. When the instrument is streaming,
		/// other commands should not be sent. Use the <see cref="StopStreaming()" /> method to get back
		/// to a command/response stage.
		/// </summary>
		public void StartStreaming ()
		{
			if (Simulate)
				return;
			Protocol.StartStreamingMeasurements ();
		}
		
		/// <summary>
		/// Ask the instrument to stop streaming unit measurements.
		/// </summary>
		public void StopStreaming ()
		{
			if (Simulate)
				return;
			Protocol.StopStreamingMeasurements ();
		}

		/// <summary>
		/// Set the device units of measurements and pressure reference type.
		/// </summary>
		/// <param name="uom">Unit of measurement such as pounds per square inch.</param>
		/// <param name="pressureReference">Pressure reference (absolute, gauge, or differential).</param>
		/// <remarks>
		/// Not all combinations of unit and pressure reference are supported; if an unsupported
		/// combination is supplied, an <see cref="System.ArgumentException"/> will be thrown.
		/// </remarks>
		public void SetUomAndPressureReference (IUom uom, PressureReference? pressureReference)
		{
			if ((pressureReference == Peldenor.Measurements.PressureReference.PositiveDifferential) ||
				(pressureReference == Peldenor.Measurements.PressureReference.NegativeDifferential) ||
				(pressureReference == Peldenor.Measurements.PressureReference.CompoundPressure))
				pressureReference = Peldenor.Measurements.PressureReference.Differential;
			var units = InlineUsbhUom.StringToUnit.Where (kv => (kv.Value.StandardUnit == uom) && (kv.Value.PressureReference == pressureReference)).Select (kv => kv.Key).FirstOrDefault ();
			if (string.IsNullOrEmpty (units))
				throw new ArgumentException ("Unsupported pressure unit", "uom");
			Units = units;
		}
		#endregion
		
		#region State cache
		/// <summary>
		/// Cached state of the instrument.
		/// </summary>
		private class StateCache
		{
			public InlineUsbhProtocol.EnqResponse EnqResponse { get; set; }
			public string SerialNumber { get; set; }
			public string Units { get; set; }
			public int? NumberOfDecimalPlaces { get; set; }
			public int? IirFilter { get; set; }
			public int? MovingAverageFilter { get; set; }
			public int? BoxcarFilter { get; set; }
			public InlineUsbhProtocol.InlineSampleRate? SampleRate { get; set; }
			public int? FactoryCalibrationLowCounts { get; set; }
			public int? FactoryCalibrationHighCounts { get; set; }
			public int? GainValue { get; set; }
			public double? UserCalibrationLowValue { get; set; }
			public int? UserCalibrationLowCounts { get; set; }
			public double? UserCalibrationHighValue { get; set; }
			public int? UserCalibrationHighCounts { get; set; }
			public double? UserDeviceRangeLow { get; set; }
			public double? UserDeviceRangeHigh { get; set; }

			public void InitializeSimulatedValues ()
			{
				EnqResponse = new InlineUsbhProtocol.EnqResponse
				{
					FirmwareName = "INUSBH",
					FirmwareRevision = "1.1.14.1029",
					ConfiguredRange = "0 to 100 PSI G",
				};
				SerialNumber = "000000";
				Units = "PSI G";
				NumberOfDecimalPlaces = 3;
				IirFilter = 0;
				MovingAverageFilter = 0;
				BoxcarFilter = 0;
				SampleRate = InlineUsbhProtocol.InlineSampleRate.Sps160;
				FactoryCalibrationLowCounts = 0;
				FactoryCalibrationHighCounts = 6500000;
				GainValue = 7;
				UserCalibrationLowValue = 0;
				UserCalibrationLowCounts = 0;
				UserCalibrationHighValue = 100;
				UserCalibrationHighCounts = 6500000;
				UserDeviceRangeLow = 0;
				UserDeviceRangeHigh = 100;
			}
		}
		#endregion
	}
}
