/*
 * Exposes a second PX409 USB device model's settings, readings and streaming through
 * PX409UsbhProtocol, following the same cache-and-simulate pattern as PX409UsbDevice. It adds a
 * boxcar filter, sample rate, serial number and alarm value. Getters query the device when Cache
 * is off or nothing is stored, otherwise return the stored value, and in simulation return only
 * the stored simulated values. Single readings use the protocol's binary measurement, while
 * StartStreaming and StopStreaming turn continuous delivery on and off, with results raised
 * through StreamPressureMeasurement. Unit lookups go through the PX409UsbhUom table.
 */
using System;

namespace Peldenor.Devices.Products.PX409Usbh
{
  using System.IO.Ports;

  using Peldenor.Devices.IO.Ftd2xx;
  using Peldenor.Measurements;

  [Ftd2xxProtocol("USBPX2")]
  public class PX409UsbhDevice : ProtocolDevice<PX409UsbhProtocol>
  {
    private StateCache stateCache;

    public PX409UsbhDevice()
    {
      this.stateCache = new StateCache();
      // Runs at 115200 baud with a latency timer of 8, unlike the 9600-baud PX409Usb link; the
      // remaining line settings match.
      this.ProtocolFactory = new StreamProtocolFactory<PX409UsbhProtocol>
                             {
                               SerialStreamConfiguration =
                                 new SerialStreamConfiguration
                                 {
                                   BaudRate = 115200,
                                   Parity = Parity.None,
                                   DataBits = 8,
                                   StopBits = StopBits.One,
                                   Handshake = Handshake.None,
                                   ReadTimeout = 5000,
                                   WriteTimeout = 2000,
                                   LatencyTimer = 8
                                 }
                             };
    }

    /// <summary>
    /// The accessors forward straight to whichever protocol object is current at the time, so a
    /// handler is held by that instance; neither accessor checks Simulate.
    /// </summary>
    public event EventHandler<PX409UsbhStreamPressureEventArgs> StreamPressureMeasurement
    {
      add
      {
        this.Protocol.StreamingMeasurementsReceived += value;
      }

      remove
      {
        this.Protocol.StreamingMeasurementsReceived -= value;
      }
    }

    /// <summary>
    /// Reads Protocol directly, with no Simulate check and no caching.
    /// </summary>
    public bool IsStreamingMeasurements
    {
      get { return this.Protocol.IsStreamingMeasurements; }
    }

    public int IirFilter
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.IirFilter.HasValue)
            this.stateCache.IirFilter = this.Protocol.ReadIirFilterValue();
        }

        return this.stateCache.IirFilter.Value;
      }

      set
      {
        if (!this.Simulate)
          this.Protocol.WriteIirFilterValue(value);

        this.stateCache.IirFilter = value;
      }
    }

    public int MovingAverageFilter
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.MovingAverageFilter.HasValue)
            this.stateCache.MovingAverageFilter = this.Protocol.ReadMovingAverageFilterValue();
        }

        return this.stateCache.MovingAverageFilter.Value;
      }

      set
      {
        if (!this.Simulate)
          this.Protocol.WriteMovingAverageFilterValue(value);

        this.stateCache.MovingAverageFilter = value;
      }
    }

    public int BoxcarFilter
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.BoxcarFilter.HasValue)
            this.stateCache.BoxcarFilter = this.Protocol.ReadBoxcarFilterValue();
        }

        return this.stateCache.BoxcarFilter.Value;
      }

      set
      {
        if (!this.Simulate)
          this.Protocol.WriteBoxcarFilterValue(value);

        this.stateCache.BoxcarFilter = value;
      }
    }

    /// <summary>
    /// The device's integer is cast to PX409SampleRate without checking that it names a defined
    /// member, and the setter sends the enum's integer value.
    /// </summary>
    public PX409UsbhProtocol.PX409SampleRate SampleRate
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.SampleRate.HasValue)
            this.stateCache.SampleRate =
              (PX409UsbhProtocol.PX409SampleRate)this.Protocol.ReadSampleRateValue();
        }

        return this.stateCache.SampleRate.Value;
      }

      set
      {
        if (!this.Simulate)
          this.Protocol.WriteSampleRateValue((int)value);

        this.stateCache.SampleRate = value;
      }
    }

    /// <summary>
    /// Unlike the nullable entries, an empty string counts as unknown here and in Units, so an
    /// empty reply is read again on the next get even with Cache on.
    /// </summary>
    public string SerialNumber
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || string.IsNullOrEmpty(this.stateCache.SerialNumber))
            this.stateCache.SerialNumber = this.Protocol.ReadSerialNumber();
        }

        return this.stateCache.SerialNumber;
      }
    }

    public int DecimalPlaces
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.NumberOfDecimalPlaces.HasValue)
            this.stateCache.NumberOfDecimalPlaces = this.Protocol.ReadNumberOfDecimalPlaces();
        }

        return this.stateCache.NumberOfDecimalPlaces.Value;
      }
    }

    public string Units
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || string.IsNullOrEmpty(this.stateCache.Units))
            this.stateCache.Units = this.Protocol.ReadUnits();
        }

        return this.stateCache.Units;
      }
    }

    /// <summary>
    /// Derived from Units through PX409UsbhUom on every get, so with Cache off each call also
    /// queries the device for units.
    /// </summary>
    public IUom Uom
    {
      get
      {
        return PX409UsbhUom.StringToUnit[this.Units].StandardUnit;
      }
    }

    public PressureReference PressureReference
    {
      get
      {
        return PX409UsbhUom.StringToUnit[this.Units].PressureReference;
      }
    }

    public double RangeLow
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.RangeLow.HasValue)
            this.stateCache.RangeLow = this.Protocol.ReadRangeLow();
        }

        return this.stateCache.RangeLow.Value;
      }
    }

    public double RangeHigh
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.RangeHigh.HasValue)
            this.stateCache.RangeHigh = this.Protocol.ReadRangeHigh();
        }

        return this.stateCache.RangeHigh.Value;
      }
    }

    /// <summary>
    /// Read-only here, with only a getter, cached like the other settings.
    /// </summary>
    public double AlarmValue
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.AlarmValue.HasValue)
            this.stateCache.AlarmValue = this.Protocol.ReadAlarmValue();
        }

        return this.stateCache.AlarmValue.Value;
      }
    }

    /// <summary>
    /// A null cache entry means ENQ has not been read yet.
    /// </summary>
    public PX409UsbhProtocol.EnqResponse EnqResponse
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || this.stateCache.EnqResponse == null)
            this.stateCache.EnqResponse = this.Protocol.ReadEnq();
        }

        return this.stateCache.EnqResponse;
      }
    }

    /// <summary>
    /// Entering simulation overwrites the cache with simulated values; leaving it replaces the
    /// cache so device values are fetched again.
    /// </summary>
    public override bool Simulate
    {
      get
      {
        return base.Simulate;
      }

      set
      {
        bool wasSimulating = base.Simulate;
        base.Simulate = value;

        if (value)
        {
          this.stateCache.InitializeSimulatedValues();
        }
        else if (wasSimulating)
        {
          this.stateCache = new StateCache();
        }
      }
    }

    /// <summary>
    /// Adds nothing to the base initialization; the arguments pass through unchanged.
    /// </summary>
    public override void Initialize(
      string resourceName,
      bool idQuery,
      bool reset,
      string options)
    {
      base.Initialize(resourceName, idQuery, reset, options);
    }

    /// <summary>
    /// Uses the protocol's binary read rather than a text reply; returns 0 in simulation.
    /// </summary>
    public double ReadMeasurement()
    {
      if (this.Simulate)
        return 0D;

      return this.Protocol.ReadBinaryMeasurement();
    }

    /// <summary>
    /// Calls ReadMeasurement, which repeats the Simulate check, then attaches the current Uom and
    /// PressureReference.
    /// </summary>
    public Pressure ReadPressure()
    {
      var measurement = 0D;

      if (!this.Simulate)
      {
        measurement = this.ReadMeasurement();
      }

      return new Pressure(
        measurement,
        this.Uom,
        this.PressureReference);
    }

    /// <summary>
    /// Both streaming calls return without touching the device in simulation.
    /// </summary>
    public void StartStreaming()
    {
      if (this.Simulate)
        return;

      this.Protocol.StartStreamingMeasurements();
    }

    public void StopStreaming()
    {
      if (this.Simulate)
        return;

      this.Protocol.StopStreamingMeasurements();
    }

    /// <summary>
    /// One nullable or reference member per queried setting; an absent value triggers a device read
    /// in the getters above.
    /// </summary>
    private class StateCache
    {
      public PX409UsbhProtocol.EnqResponse EnqResponse { get; set; }

      public string SerialNumber { get; set; }

      public string Units { get; set; }

      public int? NumberOfDecimalPlaces { get; set; }

      public int? IirFilter { get; set; }

      public int? MovingAverageFilter { get; set; }

      public int? BoxcarFilter { get; set; }

      public PX409UsbhProtocol.PX409SampleRate? SampleRate { get; set; }

      public double? RangeLow { get; set; }

      public double? RangeHigh { get; set; }

      public double? AlarmValue { get; set; }

      /// <summary>
      /// The simulated ENQ range "0 to 100 PSI G" agrees with RangeLow 0 and RangeHigh 100, and
      /// Units uses the spaced form "PSI G"; filters start at 0 and the sample rate at Sps160.
      /// </summary>
      public void InitializeSimulatedValues()
      {
        this.EnqResponse = new PX409UsbhProtocol.EnqResponse
                           {
                             FirmwareName = "USBPX2",
                             FirmwareRevision = "0.10.13.0400",
                             ConfiguredRange = "0 to 100 PSI G"
                           };

        this.SerialNumber = "000000";

        this.Units = "PSI G";
        this.NumberOfDecimalPlaces = 3;
        this.IirFilter = 0;
        this.MovingAverageFilter = 0;
        this.BoxcarFilter = 0;
        this.SampleRate = PX409UsbhProtocol.PX409SampleRate.Sps160;
        this.RangeLow = 0D;
        this.RangeHigh = 100D;
        this.AlarmValue = 10D;
      }
    }
  }
}
