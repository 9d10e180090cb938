/*
 * Mirrors a source channel for charting, in its own unit and process scaling. While charting is
 * on, it subscribes to the source's batches, converts each reading and raises the results again as
 * its own batches, keeping its last reading in step.
 */
using System;
using System.Linq;

using Peldenor.Cake.Measures;

namespace Peldenor.Cake.Channels
{
  public class ChartChannel : Channel
  {
    public ChartChannel(Channel channel)
    {
      this.channel = channel;
      // The unit is copied before the process values, because setting the unit afterwards would
      // rescale them. The new configuration has no alarms, so the process setters adjust nothing.
      // The last reading is copied unconverted because the settings match the source.
      Configuration.Title = this.channel.Configuration.Title;
      Configuration.ChannelUnit = this.channel.Configuration.ChannelUnit;
      Configuration.ProcessFactor = this.channel.Configuration.ProcessFactor;
      Configuration.ProcessOffset = this.channel.Configuration.ProcessOffset;
      LastMeasurement = this.channel.LastMeasurement;
    }

    public Channel Channel { get { return channel; } }

    public bool IsCharting
    {
      get { return isCharting; }
      private set { Set(() => IsCharting, ref isCharting, value); }
    }

    public void StartCharting()
    {
      // The guard keeps the handler from being subscribed twice. The source must already have a
      // last reading, because it is converted right away.
      if(!IsCharting)
      {
        IsCharting = true;
        LastMeasurement = ConvertChannelMeasurement(channel.LastMeasurement);
        channel.MeasurementsAvailable += Channel_MeasurementsAvailable;
      }
    }

    public void StopCharting()
    {
      IsCharting = false;
      channel.MeasurementsAvailable -= Channel_MeasurementsAvailable;
    }

    /// <summary>
    /// Strips the source's process scaling to get the raw reading, converts it to this chart's unit
    /// when the units differ and a conversion exists, then applies this chart's own scaling. With
    /// the same unit, a source factor of 2 and a chart factor of 3 turn a shown 10 into 5 and then
    /// 15.
    /// </summary>
    private Measurement ConvertChannelMeasurement(Measurement channelMeasurement)
    {
      var measurement = channelMeasurement;

      var conversionGraph = UnitConversionGraph.Default;
      UnitConversion conv = null;

      //undo process conversion
      var undoProcess = new UnitConversion(Channel.Configuration.ChannelUnit, Channel.Configuration.ChannelUnit,
        Channel.Configuration.ProcessFactor ?? 1, Channel.Configuration.ProcessOffset ?? 0).Reverse();
      measurement = measurement.Convert(undoProcess);

      // Convert to the chart's channel unit if it differs from the measurement's unit
      if ((Configuration.ChannelUnit != channelMeasurement.UnitOfMeasure) &&
          conversionGraph.TryFindConversion(measurement.UnitOfMeasure, Configuration.ChannelUnit, out conv))
      {
        measurement = measurement.Convert(conv);
      }

      if(Configuration.ProcessFactor.HasValue || Configuration.ProcessOffset.HasValue)
      {
        UnitConversion processConv = new UnitConversion(Configuration.ChannelUnit, Configuration.ChannelUnit,
          Configuration.ProcessFactor.HasValue ? Configuration.ProcessFactor.Value : 1,
          Configuration.ProcessOffset.HasValue ? Configuration.ProcessOffset.Value : 0);
        measurement = measurement.Convert(processConv);
      }

      return measurement;
    }

    private void Channel_MeasurementsAvailable(object sender, MeasurementsAvailableEventArgs e)
    {
      if (IsCharting)
      {
        // Each batch must hold at least one reading for Last; an exception thrown here is caught
        // and logged by the source's OnMeasurementsAvailable.
        var convertedMeasurements = e.Measurements.ToList().Select(m => ConvertChannelMeasurement(m)).ToList();
        LastMeasurement = convertedMeasurements.Last();
        OnMeasurementsAvailable(new MeasurementsAvailableEventArgs(convertedMeasurements));
      }
    }

    private Channel channel;
    private bool isCharting;
  }
}
