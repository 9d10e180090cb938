/*
 * Exposes a PX409 USB pressure transducer's settings and readings as properties, fetching each
 * through PX409UsbProtocol and keeping results in a private StateCache. When Simulate is off, a
 * getter queries the device if the inherited Cache flag is off or nothing is stored yet, and
 * otherwise returns the stored value. When Simulate is on, getters return the stored simulated
 * values and never touch Protocol. Uom and PressureReference are derived from Units through the
 * PX409UsbUom table, so they cost a device query whenever Units does. Setting Simulate to true
 * fills the cache with fixed values, and switching back to false discards them.
 */
namespace Peldenor.Devices.Products.PX409Usb
{
  using System.IO.Ports;
  using Peldenor.Devices.IO.Ftd2xx;
  using Peldenor.Measurements;

  [Ftd2xxProtocol("USB Pressure")]
  public class PX409UsbDevice : ProtocolDevice<PX409UsbProtocol>
  {
    /// <summary>
    /// Holds the last value read or written for each setting; the whole object is replaced, not
    /// cleared, when simulation is turned off.
    /// </summary>
    private StateCache stateCache;

    public PX409UsbDevice()
    {
      this.stateCache = new StateCache();
      // Protocol objects come from this factory, which carries the serial line settings they are
      // opened with.
      this.ProtocolFactory = new StreamProtocolFactory<PX409UsbProtocol>
                             {
                               SerialStreamConfiguration =
                                 new SerialStreamConfiguration
                                 {
                                   BaudRate = 9600,
                                   Parity = Parity.None,
                                   DataBits = 8,
                                   StopBits = StopBits.One,
                                   Handshake = Handshake.None,
                                   ReadTimeout = 5000,
                                   WriteTimeout = 2000
                                 }
                             };
    }
    
    /// <summary>
    /// Each uncached read sends ENQ and reads three lines; RangeLow and RangeHigh send their own
    /// ENQ rather than reusing this value.
    /// </summary>
    public PX409UsbProtocol.EnqResponse Enq
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || this.stateCache.Enq == null)
            this.stateCache.Enq = this.Protocol.ReadEnq();
        }

        return this.stateCache.Enq;
      }
    }

    /// <summary>
    /// Parsed from the first word of the ENQ range line, e.g. 0 from "0 to 100 PSIG"; with Cache
    /// off every get costs a full ENQ exchange.
    /// </summary>
    public double RangeLow
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.RangeLow.HasValue)
            this.stateCache.RangeLow = this.Protocol.ReadRangeLow();
        }

        // In simulation this getter reads the cache alone, so it relies on
        // InitializeSimulatedValues having filled RangeLow; .Value throws
        // InvalidOperationException when nothing is stored.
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

    public string Units
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || this.stateCache.Units == null)
            this.stateCache.Units = this.Protocol.ReadUnits();
        }

        return this.stateCache.Units;
      }
    }

    /// <summary>
    /// Looks up the current Units string, ignoring case, in PX409UsbUom; a unit string missing from
    /// that table makes the indexer throw KeyNotFoundException.
    /// </summary>
    public IUom Uom
    {
      get
      {
        return PX409UsbUom.StringToUnit[this.Units].StandardUnit;
      }
    }

    public PressureReference PressureReference
    {
      get
      {
        return PX409UsbUom.StringToUnit[this.Units].PressureReference;
      }
    }

    public int DecimalPlaces
    {
      get
      {
        if (!this.Simulate)
        {
          if (!this.Cache || !this.stateCache.DecimalPlaces.HasValue)
            this.stateCache.DecimalPlaces = this.Protocol.ReadNumberOfDecimalPlaces();
        }

        return this.stateCache.DecimalPlaces.Value;
      }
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

      // The value the device echoes back is discarded; the cache stores the requested value, and
      // in simulation only the cache changes.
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

    public override bool Simulate
    {
      get
      {
        return base.Simulate;
      }

      // wasSimulating is captured before the base setter runs so the true-to-false transition can
      // be detected; turning simulation on overwrites any cached device values, and setting false
      // while already false leaves the cache untouched.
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
    /// Returns only the number; the unit text the device sends with it is dropped, so callers
    /// needing units use ReadPressure or Units. Simulation yields 0.
    /// </summary>
    public double ReadMeasurement()
    {
      if (this.Simulate)
        return 0D;

      string units;

      return this.Protocol.ReadPressure(out units);
    }

    /// <summary>
    /// Pairs the reading with Uom and PressureReference from Units, which may itself query the
    /// device when Cache is off; in simulation the result is 0 in the simulated unit.
    /// </summary>
    public Pressure ReadPressure()
    {
      var measurement = 0D;

      if (!this.Simulate)
      {
        string units;

        measurement = this.Protocol.ReadPressure(out units);
      }

      return new Pressure(
        measurement,
        this.Uom,
        this.PressureReference);
    }

    /// <summary>
    /// In simulation returns process 0 and ambient 77 without touching the device.
    /// </summary>
    public PX409UsbProtocol.PAResponse MeasureWithAmbient()
    {
      if (this.Simulate)
        return new PX409UsbProtocol.PAResponse(0, 77);

      return this.Protocol.ReadProcessAndAmbientTemperature();
    }

    /// <summary>
    /// A null or valueless member means the setting is not yet known, which is what triggers a
    /// device read in the getters above.
    /// </summary>
    private class StateCache
    {
      public PX409UsbProtocol.EnqResponse Enq { get; set; }

      public int? IirFilter { get; set; }

      public int? MovingAverageFilter { get; set; }

      public double? RangeLow { get; set; }

      public double? RangeHigh { get; set; }

      public string Units { get; set; }

      public int? DecimalPlaces { get; set; }

      /// <summary>
      /// These values agree with the simulated ENQ range line, so RangeLow and RangeHigh match
      /// ConfiguredRange, and "PSIG" is a key in PX409UsbUom, so Uom works in simulation.
      /// </summary>
      public void InitializeSimulatedValues()
      {
        this.Enq = new PX409UsbProtocol.EnqResponse
                   {
                     FirmwareName = "USBPX1",
                     FirmwareRevision = "100414",
                     ConfiguredRange = "0 to 100 PSIG"
                   };

        this.IirFilter = 4;
        this.MovingAverageFilter = 4;
        this.Units = "PSIG";
        this.DecimalPlaces = 2;
        this.RangeLow = 0D;
        this.RangeHigh = 100D;
      }
    }
  }
}
