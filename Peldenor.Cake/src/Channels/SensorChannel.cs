/*
 * A channel that listens to a sensor. A streaming sensor with no polling rate feeds it through
 * IStreamMeasurements; any other sensor is polled at the polling rate by a PollingSensor. Each
 * reading is converted to the channel unit, scaled by the process factor and offset, and updates the
 * last, lowest and highest readings and the alarms before it is handed on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using Peldenor.Cake.Measures;
using Peldenor.Cake.Sensors;

namespace Peldenor.Cake.Channels
{
  public class SensorChannel : Channel
  {
    public SensorChannel(ISensor sensor, SensorChannelConfiguration configuration)
    {
      this.sensor = sensor;
      configuration.SensorIdentifier = sensor.Identifier;
      if (string.IsNullOrEmpty(configuration.Title))
        configuration.Title = sensor.Identifier;
      // A new channel takes the unit of the sensor's reading.
      if (configuration.ChannelUnit == EngineeringUnit.None)
        configuration.ChannelUnit = sensor.GetMeasurement().UnitOfMeasure;
      Configuration = configuration;
    }

    public ISensor Sensor { get { return sensor; } }

    public new SensorChannelConfiguration Configuration
    {
      get { return (SensorChannelConfiguration)base.Configuration; }
      set { base.Configuration = value; }
    }

    public TimeSpan? PollingRate
    {
      get { return Configuration.PollingRate; }
      set { Configuration.PollingRate = value; }
    }

    private bool IsListening { get { return source != null; } }

    public void StartListening()
    {
      if (IsListening)
        return;

      var streaming = Sensor as IStreamMeasurements;
      if (streaming == null || PollingRate.HasValue)
      {
        if (poller == null)
          poller = new PollingSensor(Sensor);
        if (PollingRate.HasValue)
          poller.PollingInterval = PollingRate.Value;
        streaming = poller;
      }

      source = streaming;
      source.MeasurementsAvailable += Source_MeasurementsAvailable;
      source.StartStreaming();
    }

    public void StopListening()
    {
      if (!IsListening)
        return;

      source.MeasurementsAvailable -= Source_MeasurementsAvailable;
      source.StopStreaming();
      source = null;
    }

    /// <summary>
    /// Opens the sensor again after an error and listens to it again.
    /// </summary>
    public void ReconnectToOfflineSensor()
    {
      StopListening();
      try
      {
        Sensor.Close();
        Sensor.Initialize();
        StartListening();
      }
      catch (Exception ex)
      {
        Trace.TraceError("Unable to reconnect to sensor {0}: {1}", Sensor.Identifier, ex);
      }
    }

    protected override void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.Configuration_PropertyChanged(sender, e);
      // A new polling rate changes how the sensor is listened to.
      if (e.PropertyName == "PollingRate" && IsListening)
      {
        StopListening();
        StartListening();
      }
    }

    private void Source_MeasurementsAvailable(object sender, MeasurementsAvailableEventArgs e)
    {
      var measurements = e.Measurements.Select(ConvertSensorMeasurement).ToList();
      if (!measurements.Any())
        return;

      var config = Configuration;
      foreach (var m in measurements)
      {
        if (LowestMeasurement == null || m.Value < LowestMeasurement.Value)
          LowestMeasurement = m;
        if (HighestMeasurement == null || m.Value > HighestMeasurement.Value)
          HighestMeasurement = m;

        foreach (var alarm in config.Alarms.Concat(new[] { config.SensorOverloadAlarmHigh, config.SensorOverloadAlarmLow }).Where(a => a != null))
          alarm.UpdateAlarm(m);
      }

      LastMeasurement = measurements.Last();
      OnMeasurementsAvailable(new MeasurementsAvailableEventArgs(measurements));
    }

    private Measurement ConvertSensorMeasurement(Measurement measurement)
    {
      Measurement converted;
      if (measurement.UnitOfMeasure != Configuration.ChannelUnit && measurement.TryConvert(Configuration.ChannelUnit, out converted))
        measurement = converted;

      if (Configuration.ProcessFactor.HasValue || Configuration.ProcessOffset.HasValue)
        measurement = measurement.Convert(new UnitConversion(Configuration.ChannelUnit, Configuration.ChannelUnit,
          Configuration.ProcessFactor ?? 1, Configuration.ProcessOffset ?? 0));

      return measurement;
    }

    private ISensor sensor;
    private PollingSensor poller;
    private IStreamMeasurements source;
  }
}
