/*
 * Holds the application's channels: one listening SensorChannel for each sensor it is given. The
 * channel configurations are kept in channels.json in the application's data folder, so that a
 * sensor gets its saved configuration back by its identifier, even when it was not connected for a
 * while. Channels are added on the thread that created the manager (the UI thread in the program).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;

using Peldenor.Cake.Channels;
using Peldenor.Cake.Sensors;

namespace Peldenor.Cake
{
  public class ChannelManager
  {
    private static string ConfigurationFilePath
    {
      get
      {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
          "Peldenor", "Digital Transducer Application", "channels.json");
      }
    }

    public ChannelManager()
    {
      Channels = new ObservableCollection<SensorChannel>();
      context = SynchronizationContext.Current;
    }

    public ObservableCollection<SensorChannel> Channels { get; private set; }

    /// <summary>
    /// Makes a listening channel for each sensor that has none yet. The channel of a sensor that is
    /// gone is dropped and its configuration kept for the sensor's return.
    /// </summary>
    public void CheckForNewSensors(IEnumerable<ISensor> sensors)
    {
      var current = sensors.ToList();
      foreach (var channel in Channels.Where(c => !current.Contains(c.Sensor)).ToList())
      {
        channel.StopListening();
        lock (savedConfigurations)
          savedConfigurations[channel.Configuration.SensorIdentifier] = channel.Configuration;
        if (context != null)
          context.Send(c => Channels.Remove((SensorChannel)c), channel);
        else
          Channels.Remove(channel);
      }

      foreach (var sensor in current)
      {
        if (Channels.Any(c => c.Sensor == sensor))
          continue;

        SensorChannelConfiguration configuration;
        lock (savedConfigurations)
        {
          if (!savedConfigurations.TryGetValue(sensor.Identifier, out configuration))
            configuration = new SensorChannelConfiguration();
          savedConfigurations.Remove(sensor.Identifier);
        }

        var channel = new SensorChannel(sensor, configuration);
        if (context != null)
          context.Send(c => Channels.Add((SensorChannel)c), channel);
        else
          Channels.Add(channel);
        channel.StartListening();
      }
    }

    public void LoadConfigurations()
    {
      if (!File.Exists(ConfigurationFilePath))
        return;

      List<ChannelConfiguration> configurations;
      using (var reader = File.OpenText(ConfigurationFilePath))
        configurations = ChannelConfiguration.Load(reader);

      lock (savedConfigurations)
      {
        foreach (var configuration in (configurations ?? new List<ChannelConfiguration>()).OfType<SensorChannelConfiguration>())
          savedConfigurations[configuration.SensorIdentifier] = configuration;
      }
    }

    /// <summary>
    /// Saves the configurations of the channels and those loaded for sensors that are not connected.
    /// </summary>
    public void SaveConfigurations()
    {
      List<ChannelConfiguration> configurations;
      lock (savedConfigurations)
      {
        configurations = Channels.Select(c => (ChannelConfiguration)c.Configuration)
          .Concat(savedConfigurations.Values).ToList();
      }

      Directory.CreateDirectory(Path.GetDirectoryName(ConfigurationFilePath));
      using (var writer = File.CreateText(ConfigurationFilePath))
        ChannelConfiguration.Save(configurations, writer);
    }

    private readonly SynchronizationContext context;
    private readonly Dictionary<string, SensorChannelConfiguration> savedConfigurations = new Dictionary<string, SensorChannelConfiguration>();
  }
}
