/*
 * Stores a per-sensor identifier and an optional high-speed sample rate, and loads or saves a list
 * of these settings as JSON. Both properties go through MvvmLight's Set, which raises
 * PropertyChanged only when the value actually changes.
 */
using System.Collections.Generic;
using System.IO;

using GalaSoft.MvvmLight;

using Newtonsoft.Json;

namespace Peldenor.Cake.Sensors
{
    public class SensorConfiguration : ObservableObject
    {
        private string identifier;
        private PX409HighSpeedSampleRate? highSpeedSampleRate;


        public string Identifier
        {
            get
            {
                return this.identifier;
            }

            set
            {
                this.Set(() => this.Identifier, ref this.identifier, value);
            }
        }

        /// <summary>
        /// A null rate is written to JSON as null and read back as null.
        /// </summary>
        public PX409HighSpeedSampleRate? HighSpeedSampleRate
        {
            get
            {
                return this.highSpeedSampleRate;
            }

            set
            {
                this.Set(() => this.HighSpeedSampleRate, ref this.highSpeedSampleRate, value);
            }
        }

        public static List<SensorConfiguration> Load(TextReader reader)
        {
            // Expects a JSON array of configurations; the reader is not closed here and stays with
            // the caller.
            JsonTextReader jReader = new JsonTextReader(reader);
            JsonSerializer serializer = new JsonSerializer();

            return serializer.Deserialize<List<SensorConfiguration>>(jReader);
        }

        public static void Save(List<SensorConfiguration> configs, TextWriter writer)
        {
            // The TextWriter is left open for the caller.
            JsonTextWriter jWriter = new JsonTextWriter(writer);
            JsonSerializer serializer = new JsonSerializer();
            serializer.Serialize(jWriter, configs);
        }
    }
}
