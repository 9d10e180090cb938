using System;

namespace Peldenor.Cake.Channels
{
  /// <summary>
  /// The settings of a channel that listens to a sensor: the channel settings, the sensor they
  /// belong to, how often the sensor is polled (null: a streaming sensor streams at its own rate)
  /// and the alarms that tell of a sensor overload.
  /// </summary>
  public class SensorChannelConfiguration : ChannelConfiguration
  {
    public string SensorIdentifier
    {
      get { return sensorIdentifier; }
      set { Set(() => SensorIdentifier, ref sensorIdentifier, value); }
    }

    public TimeSpan? PollingRate
    {
      get { return pollingRate; }
      set { Set(() => PollingRate, ref pollingRate, value); }
    }

    public ChannelAlarm SensorOverloadAlarmHigh
    {
      get { return sensorOverloadAlarmHigh; }
      set { Set(() => SensorOverloadAlarmHigh, ref sensorOverloadAlarmHigh, value); }
    }

    public ChannelAlarm SensorOverloadAlarmLow
    {
      get { return sensorOverloadAlarmLow; }
      set { Set(() => SensorOverloadAlarmLow, ref sensorOverloadAlarmLow, value); }
    }

    private string sensorIdentifier;
    private TimeSpan? pollingRate;
    private ChannelAlarm sensorOverloadAlarmHigh;
    private ChannelAlarm sensorOverloadAlarmLow;
  }
}
