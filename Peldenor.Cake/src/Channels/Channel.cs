/*
 * Holds the latest, lowest, highest and tare readings of one channel, and keeps them in the unit
 * its configuration names. The channel listens to its configuration's PropertyChanged, so a change
 * of ChannelUnit converts every stored reading and refreshes the unit abbreviation. The
 * Configuration setter moves that subscription from the old object to the new one. Derived
 * channels set readings through the protected setters and hand new batches to listeners through
 * OnMeasurementsAvailable.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using GalaSoft.MvvmLight;
using Newtonsoft.Json;

using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Channels
{
  public class Channel : ObservableObject
  {
    public event EventHandler<MeasurementsAvailableEventArgs> MeasurementsAvailable;

    public Channel()
    {
      configuration.PropertyChanged += Configuration_PropertyChanged;
    }

    public ChannelConfiguration Configuration
    {
      get { return configuration; }
      set
      {
        var old = configuration;
        // Set returns false when the same instance is assigned again, so the subscription is never
        // doubled. A null configuration is accepted but leaves the readings unconverted.
        if (Set(() => Configuration, ref configuration, value))
        {
          if (old != null)
            old.PropertyChanged -= Configuration_PropertyChanged;

          if (Configuration != null)
          {
            Configuration.PropertyChanged += Configuration_PropertyChanged;
            UpdateMeasurementUnits();
          }
        }
      }
    }

    public Measurement LastMeasurement
    {
      get { return lastMeasurement; }
      protected set { Set(() => LastMeasurement, ref lastMeasurement, value); }
    }

    public Measurement LowestMeasurement
    {
      get { return lowestMeasurement; }
      protected set { Set(() => LowestMeasurement, ref lowestMeasurement, value); }
    }

    public Measurement HighestMeasurement
    {
      get { return highestMeasurement; }
      protected set { Set(() => HighestMeasurement, ref highestMeasurement, value); }
    }

    public Measurement TareMeasurement
    {
      get { return tareMeasurement; }
      protected set { Set(() => TareMeasurement, ref tareMeasurement, value); }
    }

    public string ChannelUnitAbbreviation
    {
      get
      {
        var abbr = Measurement.GetAbbreviation(Configuration.ChannelUnit);
        var lastP = LastMeasurement as PressureMeasurement;
        if (lastP != null)
        {
          abbr += " " + PressureMeasurement.GetAbbreviation(lastP.PressureReferenceType);
        }
        // A unitless channel shows its custom process unit name instead of the generic
        // abbreviation.
        if(Configuration.ChannelUnit == EngineeringUnit.Unitless && !String.IsNullOrEmpty(Configuration.ProcessUnitName))
          abbr = Configuration.ProcessUnitName;

        // Any process factor or offset means values are no longer in the plain unit. Without a
        // name the abbreviation gets an asterisk, so an abbreviation A becomes "A*"; with a name,
        // the name replaces it.
        if (Configuration.ProcessFactor.HasValue || Configuration.ProcessOffset.HasValue)
          abbr = String.IsNullOrEmpty(Configuration.ProcessUnitName) ? abbr + "*" : Configuration.ProcessUnitName;
        
        return abbr;
      }
    }

    public virtual void ResetCounters()
    {
      LowestMeasurement = null;
      HighestMeasurement = null;
    }

    /// <summary>
    /// Tare captures the current last reading, or clears one already held. If no reading exists
    /// yet, the tare stays null and the next call tries again.
    /// </summary>
    public virtual void ToggleTare()
    {
      if (TareMeasurement == null)
        TareMeasurement = LastMeasurement;
      else
        TareMeasurement = null;
    }

    protected virtual void OnMeasurementsAvailable(MeasurementsAvailableEventArgs args)
    {
      try
      {
        // The delegate is copied first so that a subscriber removed between the null check and the
        // call cannot cause a null invocation. An exception from one handler is logged and
        // swallowed, and the handlers after it are not called for this batch.
        var h = MeasurementsAvailable;
        if (h != null) h(this, args);
      }
      catch (Exception e)
      {
        Trace.TraceError("Error in {0} MeasurementsAvailable handler: {1}", GetType().Name, e.Message);
      }
    }

    protected virtual void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ChannelUnit")
      {
        UpdateMeasurementUnits();
      }
    }

    /// <summary>
    /// Each stored reading is replaced by its conversion to the channel unit; a reading that cannot
    /// be converted keeps its old unit. The abbreviation notification is raised even when nothing
    /// converted, because it depends on the unit itself.
    /// </summary>
    private void UpdateMeasurementUnits()
    {
      Measurement newMeasurement;
      if (LastMeasurement != null && LastMeasurement.TryConvert(Configuration.ChannelUnit, out newMeasurement))
      {
        LastMeasurement = newMeasurement;
      }

      if (LowestMeasurement != null && LowestMeasurement.TryConvert(Configuration.ChannelUnit, out newMeasurement))
      {
        LowestMeasurement = newMeasurement;
      }

      if (HighestMeasurement != null && HighestMeasurement.TryConvert(Configuration.ChannelUnit, out newMeasurement))
      {
        HighestMeasurement = newMeasurement;
      }

      if (TareMeasurement != null && TareMeasurement.TryConvert(Configuration.ChannelUnit, out newMeasurement))
      {
        TareMeasurement = newMeasurement;
      }

      RaisePropertyChanged(() => ChannelUnitAbbreviation);
    }

    private ChannelConfiguration configuration = new ChannelConfiguration();
    private Measurement lastMeasurement;
    private Measurement lowestMeasurement;
    private Measurement highestMeasurement;
    private Measurement tareMeasurement;
  }
}
