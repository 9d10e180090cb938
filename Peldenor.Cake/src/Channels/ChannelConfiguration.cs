/*
 * Holds the settings of one channel (its unit, display options, alarms and an optional process
 * factor and offset) and reads or writes lists of them as JSON with enums written as names.
 * Whenever the unit or a process value changes, every alarm is adjusted so its trigger and
 * deadband stay in the same terms as the values the channel shows. The unit and process setters
 * and UpdateAlarmValues all take processLock. The monitor is reentrant, so the nested lock inside
 * UpdateAlarmValues does not block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Channels
{
  public class ChannelConfiguration : ObservableObject
  {
    public string Title
    {
      get { return title; }
      set { Set(() => Title, ref title, value); }
    }

    public EngineeringUnit ChannelUnit
    {
      get { return channelUnit; }
      set
      {
        lock (processLock)
        {
          var oldUnit = ChannelUnit;
          if (Set(() => ChannelUnit, ref channelUnit, value))
          {
            // Alarms are updated before the process values are rescaled below, so
            // UpdateUnitWithProcessValues receives the process values still in the old unit.
            foreach (var a in Alarms)
            {
              if (ProcessOffset.HasValue || ProcessFactor.HasValue)
                a.UpdateUnitWithProcessValues(ChannelUnit, ProcessFactor, ProcessOffset);
              else
                a.AlarmUnit = ChannelUnit;
            }

            //Update process adjustment (process values should be in channel units)
            UnitConversion conversion = null;
            if (UnitConversionGraph.Default.TryFindConversion(oldUnit, ChannelUnit, out conversion))
            {
              if (ProcessOffset != null)
              {
                // The offset is in channel units, so it is scaled by the conversion factor: an
                // offset of 3 under a conversion factor of 2 becomes 6. The factor is a ratio and
                // stays as it is. The field is written directly so the setter does not run
                // UpdateAlarmValues, which would adjust the alarms a second time.
                processOffset = ProcessOffset * conversion.Factor;
                RaisePropertyChanged(() => ProcessOffset);
              }
            }
          }
        }
      }
    }

    public int NumberOfDecimalPlaces
    {
      get { return numberOfDecimalPlaces; }
      set { Set(() => NumberOfDecimalPlaces, ref numberOfDecimalPlaces, value); }
    }

    public TimeSpan MaxDisplayUpdateRate
    {
      get { return maxDisplayUpdateRate; }
      set { Set(() => MaxDisplayUpdateRate, ref maxDisplayUpdateRate, value); }
    }

    /// <summary>
    /// Both views are evaluated lazily on each enumeration, so they reflect the alarm flags at that
    /// moment.
    /// </summary>
    public virtual IEnumerable<ChannelAlarm> TriggeredAlarms
    {
      get { return Alarms.Where(a => a.IsTriggered); }
    }

    public virtual IEnumerable<ChannelAlarm> LatchedAlarms
    {
      get { return Alarms.Where(a => a.IsLatched); }
    }

    public double? ProcessOffset
    {
      get { return processOffset; }
      set
      {
        lock (processLock)
        {
          var oldOffset = ProcessOffset;
          //set as empty offset if 0
          if (value == 0)
            value = null;

          // Because 0 was turned into null, setting 0 when no offset exists counts as no change
          // and skips the alarm update.
          if (Set(() => ProcessOffset, ref processOffset, value))
          {
            // The factor is unchanged here, so it is passed as both the old and the new factor.
            UpdateAlarmValues(ProcessFactor, oldOffset, ProcessFactor, ProcessOffset);
          }
        }
      }
    }

    public double? ProcessFactor
    {
      get { return processFactor; }
      set
      {
        lock (processLock)
        {
          var oldFactor = ProcessFactor;
          //set as empty factor if 0|1
          if (value == 0 || value == 1)
            value = null;

          // Factors of 0 and 1 both end up as null, meaning no scaling, so a factor of 0 is never
          // stored.
          if (Set(() => ProcessFactor, ref processFactor, value))
          {
            UpdateAlarmValues(oldFactor, ProcessOffset, ProcessFactor, ProcessOffset);
          }
        }
      }
    }

    public string ProcessUnitName
    {
      get { return processUnitName; }
      set { Set(() => ProcessUnitName, ref processUnitName, value); }
    }

    public ObservableCollection<ChannelAlarm> Alarms
    {
      get { return alarms; }
    }

    /// <summary>
    /// Returns null after logging when the JSON is malformed; other exceptions, such as I/O errors
    /// from the reader, propagate. Alarms has no setter, so deserialized alarms are added to the
    /// collection each new object already owns.
    /// </summary>
    public static List<ChannelConfiguration> Load(TextReader reader)
    {
      List<ChannelConfiguration> toret = null;
      try
      {
        var jReader = new JsonTextReader(reader);
        var serializer = new JsonSerializer {TypeNameHandling = TypeNameHandling.All, Formatting = Formatting.Indented};
        serializer.Converters.Add(new StringEnumConverter());
        return serializer.Deserialize<List<ChannelConfiguration>>(jReader);
      }
      catch (JsonException)
      {
        Trace.TraceError("Error reading channel configuration.");
      }
      return toret;
    }

    public static void Save(List<ChannelConfiguration> configs, TextWriter writer)
    {
      var jWriter = new JsonTextWriter(writer);
      // Type names are written for every object in the list.
      var serializer = new JsonSerializer { TypeNameHandling = TypeNameHandling.All, Formatting = Formatting.Indented };
      serializer.Converters.Add(new StringEnumConverter());
      serializer.Serialize(jWriter, configs);
    }

    /// <summary>
    /// Each alarm trigger is passed through the reverse of the old process scaling chained with the
    /// new scaling, which moves it into the new process terms. The deadband is scaled by the ratio
    /// of the factors: an old factor of null and a new factor of 2 turn a deadband of 3 into 6.
    /// </summary>
    protected virtual void UpdateAlarmValues(double? oldFactor, double? oldOffset, double? newFactor, double? newOffset)
    {
      lock (processLock)
      {
        //undo the process value
        var processConv = new UnitConversion(ChannelUnit, ChannelUnit, oldFactor ?? 1, oldOffset ?? 0).Reverse();
        var undoProcessConv = processConv.Chain(new UnitConversion(ChannelUnit, ChannelUnit, newFactor ?? 1, newOffset ?? 0));

        double oldF = oldFactor.HasValue ? oldFactor.Value : 1;
        double newF = newFactor.HasValue ? newFactor.Value : 1;
        // A factor that changes sign reverses the order of values, so a high alarm must become a
        // low one. An old factor of 1 and a new factor of -2 cause a flip, as do -1 and 1.
        bool flipLL = ((oldF < 0) && (newF >= 0)) || ((oldF > 0) && (newF <= 0));
        foreach(var a in Alarms)
        {
          a.TriggerValue = undoProcessConv.Convert(a.TriggerValue);
          if (newFactor.HasValue || oldFactor.HasValue)
          {
            a.DeadbandValue *= (newFactor ?? 1) / (oldFactor ?? 1);
          }
          if (flipLL)
          {
            a.IsLowAlarm = !a.IsLowAlarm;
          }
        }
      }
    }

    private string title;
    private EngineeringUnit channelUnit;
    private double? processOffset;
    private double? processFactor;
    private string processUnitName;
    private int numberOfDecimalPlaces;
    public object processLock = new object();
    private ObservableCollection<ChannelAlarm> alarms = new ObservableCollection<ChannelAlarm>();
    /// <summary>
    /// Display updates default to at most one every 100 ms.
    /// </summary>
    private TimeSpan maxDisplayUpdateRate = TimeSpan.FromMilliseconds(100);
  }
}
