/*
 * Models one threshold alarm that compares readings against a trigger value in its own unit. A
 * deadband keeps the alarm triggered until the reading moves back past the trigger by that margin,
 * and an optional latch holds the alarm after it clears. UpdateAlarm is called per reading and
 * first converts it to the alarm unit. Setting AlarmUnit converts the trigger and deadband, while
 * UpdateUnitWithProcessValues covers a unit change when the channel also applies process scaling.
 */
using System;
using System.Linq;
using System.Text;

using GalaSoft.MvvmLight;

using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Channels
{
  using MB = Peldenor.Cake.Measures.Measurement;

  public class ChannelAlarm : ObservableObject
  {
    public bool IsEnabled
    {
      get { return isEnabled; }
      set
      {
        // Disabling clears both flags at once, so a disabled alarm never reports as triggered or
        // latched.
        if (Set(() => IsEnabled, ref isEnabled, value) && !IsEnabled)
        {
          IsTriggered = false;
          IsLatched = false;
        }
      }
    }

    public string Title
    {
      get { return title; }
      set { Set(() => Title, ref title, value); }
    }

    public string ColorDescription
    {
      get { return colorDescription; }
      set { Set(() => ColorDescription, ref colorDescription, value); }
    }

    public double TriggerValue
    {
      get { return triggerValue; }
      set { Set(() => TriggerValue, ref triggerValue, value); }
    }

    public double DeadbandValue
    {
      get { return deadbandValue; }
      // The deadband is kept non-negative (-2 is stored as 2), so the reset point in UpdateAlarm
      // always lies on the cleared side of the trigger.
      set { Set(() => DeadbandValue, ref deadbandValue, Math.Abs(value)); }
    }

    public EngineeringUnit AlarmUnit
    {
      get { return alarmUnit; }
      set
      {
        var oldUnit = AlarmUnit;
        UnitConversion conv;
        // The old unit is read before Set so the conversion runs from it to the new unit. If no
        // conversion exists, the unit changes but the values stay as they were.
        if (Set(() => AlarmUnit, ref alarmUnit, value) && 
          UnitConversionGraph.Default.TryFindConversion(oldUnit, alarmUnit, out conv))
        {
          TriggerValue = conv.Convert(TriggerValue);
          // A deadband is a width, so for temperature units only the factor is applied. With a
          // factor of 2 and an offset of 10, a deadband of 3 becomes 6, not 16.
          if (MB.TemperatureUnits.Contains(alarmUnit))
          {
            DeadbandValue *= conv.Factor;
          }
          else
          {
            DeadbandValue = conv.Convert(DeadbandValue);
          }
        }
      }
    }

    public bool IsLowAlarm
    {
      get { return isLowAlarm; }
      set { Set(() => IsLowAlarm, ref isLowAlarm, value); }
    }

    public bool IsLatchingAlarm
    {
      get { return isLatchingAlarm; }
      set
      {
        if (Set(() => IsLatchingAlarm, ref isLatchingAlarm, value) && !value)
        {
          IsLatched = false;
        }
      }
    }

    public bool IsLatched
    {
      get { return isLatched; }
      private set { Set(() => IsLatched, ref isLatched, value); }
    }

    public bool IsTriggered
    {
      get { return isTriggered; }
      private set { Set(() => IsTriggered, ref isTriggered, value); }
    }

    public void ResetAlarm()
    {
      IsLatched = false;
      IsTriggered = false;
    }

    public void UpdateAlarm(MB measurement)
    {
      double val = measurement.Value;
      if (measurement.UnitOfMeasure != AlarmUnit)
      {
        UnitConversion conv;
        // A reading whose unit has no conversion path to the alarm unit is rejected with
        // ArgumentException; the measurement itself must not be null.
        if (UnitConversionGraph.Default.TryFindConversion(measurement.UnitOfMeasure, AlarmUnit, out conv))
          val = conv.Convert(measurement.Value);
        else
          throw new ArgumentException("measurement units are incompatable", "measurement");
      }

      // IsTriggered on the right reads the previous state, which gives hysteresis. For a high
      // alarm with trigger 100 and deadband 5, the reset point is 95: 101 triggers, 97 stays
      // triggered and 94 clears. For a low alarm with trigger 10 and deadband 2, it triggers below
      // 10 and clears only at 12 or above.
      double resetPt = TriggerValue + (IsLowAlarm ? DeadbandValue : -DeadbandValue);
      IsTriggered = IsEnabled && ((IsLowAlarm ? val < TriggerValue : val > TriggerValue) ||
                                  ((IsTriggered) && (IsLowAlarm ? val < resetPt : val > resetPt)));

      // Once latched, the alarm stays latched after the reading clears, until ResetAlarm is
      // called, the alarm is disabled or latching is turned off.
      if (IsLatchingAlarm)
        IsLatched = IsEnabled && (IsTriggered || IsLatched);
      else
        IsLatched = false;
    }

    /// <summary>
    /// Fields are written directly rather than through the setters, so the AlarmUnit setter's own
    /// conversion does not also run; all notifications are raised together at the end. The deadband
    /// is only ever multiplied by factors, never shifted by offsets. The trigger goes back to the
    /// unscaled value, through the unit conversion, then forward with the same factor and the
    /// offset scaled by the conversion factor, as ChannelConfiguration scales its offset.
    /// </summary>
    public void UpdateUnitWithProcessValues(EngineeringUnit goalUnit, double? processFactor, double? processOffset)
    {
      //undo the process value
      var processConv = 
        new UnitConversion(alarmUnit, alarmUnit, processFactor ?? 1, processOffset ?? 0).Reverse();
      
      //apply the process value on the intermediate value
      triggerValue = processConv.Convert(triggerValue);
      deadbandValue *= processConv.Factor;

      //add in a conversion to the goal unit if necessary; the channel scales its offset the same way
      double goalOffset = processOffset ?? 0;
      UnitConversion unitConv;
      if (UnitConversionGraph.Default.TryFindConversion(alarmUnit, goalUnit, out unitConv))
      {
        triggerValue = unitConv.Convert(triggerValue);
        deadbandValue *= unitConv.Factor;
        goalOffset *= unitConv.Factor;
      }

      alarmUnit = goalUnit;

      //Redo the process value in the goal unit: the factor stays, the offset is converted
      triggerValue = triggerValue * (processFactor ?? 1) + goalOffset;
      deadbandValue *= processFactor ?? 1;
      RaisePropertyChanged(() => AlarmUnit);
      RaisePropertyChanged(() => TriggerValue);
      RaisePropertyChanged(() => DeadbandValue);
    }

    private bool isEnabled;
    private string title;
    private string colorDescription;
    private double triggerValue;
    private double deadbandValue;
    private EngineeringUnit alarmUnit;
    private bool isLowAlarm;
    private bool isLatchingAlarm;
    private bool isTriggered;
    private bool isLatched;
  }
}
