/*
 * Writes the channels in Channels to a delimited text file: one summary row per field, a blank
 * line, a Time/Value header, then the readings side by side. Every channel fills two columns. Each
 * summary row is built across all channels in one shared StringBuilder, which the helper trims,
 * writes and clears before the next row starts. The log entry enumerators are created once during
 * the title pass, in channel order, and the final loop advances them together, one output row per
 * step, until every channel runs out.
 */
namespace Peldenor.Cake.Channels
{
    using System.IO;
    using System.Text;
    using System.Collections.Generic;

    public class DelimitedLogExport
    {
        public DelimitedLogExport(string filePath, string delimiter)
        {
            this.FilePath = filePath;
            this.Delimiter = delimiter;
            this.Channels = new List<LogChannel>();
        }

        public IList<LogChannel> Channels { get; private set; }

        public string FilePath { get; set; }

        public string Delimiter { get; set; }

        /// <summary>
        /// The StreamWriter overwrites any existing file at FilePath and is disposed even if a
        /// channel throws partway through.
        /// </summary>
        public void Export()
        {
            using (TextWriter writer = new StreamWriter(FilePath))
            {
                // One enumerator per channel, in the same order as Channels, so each reading pair
                // lands under its own channel's header columns.
                var logChannelEnumerators = new List<IEnumerator<LogChannel.TimeValuePair>>();

                var line = new StringBuilder();

                foreach (var channel in this.Channels)
                {
                    // A title followed by two delimiters keeps each channel two columns wide. With
                    // titles A and B and a comma, the row is "A,,B,,", which the helper trims to
                    // "A,,B,": still four fields.
                    line.AppendFormat("{1}{0}{0}", Delimiter, channel.Configuration.Title);

                    logChannelEnumerators.Add(channel.ReadLogEntries().GetEnumerator());
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                {
                    // The abbreviation already carries a process unit name or asterisk.
                    string unit = channel.ChannelUnitAbbreviation;

                    line.AppendFormat("Units:{0}{1}{0}", Delimiter, unit);
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                {
                    var configuration = channel.Configuration;

                    if (configuration != null)
                    {
                        if (configuration.ProcessFactor.HasValue)
                        {
                            line.AppendFormat("Custom Scalar:{0}{1}{0}", Delimiter, configuration.ProcessFactor.Value);
                            // Skips the "none" fallback below, so each channel adds exactly one
                            // label/value pair.
                            continue;
                        }
                    }

                    line.AppendFormat("Custom Scalar:{0}{1}{0}", Delimiter, "none");
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                { 
                    var configuration = channel.Configuration;

                    if (configuration != null)
                    {
                        if (configuration.ProcessOffset.HasValue)
                        {
                            line.AppendFormat("Custom Offset:{0}{1}{0}", Delimiter, configuration.ProcessOffset.Value);
                            continue;
                        }
                    }

                    line.AppendFormat("Custom Offset:{0}{1}{0}", Delimiter, "none");
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                {
                    line.AppendFormat("Start:{0}{1:yyyy-MM-dd HH:mm:ss.fff}{0}", Delimiter, channel.StartTime);
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                {
                    line.AppendFormat("End:{0}{1:yyyy-MM-dd HH:mm:ss.fff}{0}", Delimiter, channel.EndTime);
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                {
                    line.AppendFormat("Count:{0}{1}{0}", Delimiter, channel.LoggedMeasurementsCount);
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                {
                    line.AppendFormat("Low:{0}{1}{0}", Delimiter, channel.LowestMeasurement.Value);
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                foreach (var channel in this.Channels)
                {
                    line.AppendFormat("High:{0}{1}{0}", Delimiter, channel.HighestMeasurement.Value);
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                // The blank line separates the summary block from the readings.
                writer.WriteLine();
                
                foreach (var channel in this.Channels)
                {
                    line.AppendFormat("Time{0}Value{0}", Delimiter);
                }

                this.RemoveTrailingDelimiterWriteLineAndClearBuilder(line, writer);

                var end = false;

                while (!end)
                {
                    bool hasEntries = false;

                    // Each pass advances every channel by one entry. A channel that has run out
                    // adds two empty fields, so the channels after it stay under their own
                    // headers.
                    foreach (var enumerator in logChannelEnumerators)
                    {
                        if (enumerator.MoveNext())
                        {
                            hasEntries = true;

                            line.AppendFormat("{1:yyyy-MM-dd hh:mm:ss.fff tt}{0}{2}{0}", 
                                Delimiter, enumerator.Current.Time, enumerator.Current.Value);
                        }
                        else
                        {
                            line.AppendFormat("{0}{0}", Delimiter);
                        }
                    }

                    // Only a pass in which at least one channel produced an entry is written. The
                    // first pass where all channels are exhausted writes nothing and ends the
                    // loop.
                    if (hasEntries)
                    {
                        // Every channel appends two delimiters, so there is always a trailing one
                        // to drop. With channels of 2 and 1 entries and a comma, the second row
                        // "t,v,,," becomes "t,v,,".
                        line.Remove(line.Length - Delimiter.Length, Delimiter.Length);
                        
                        writer.WriteLine(line.ToString());
                    }

                    line.Clear();

                    end = !hasEntries;
                }
            }
        }

        /// <summary>
        /// Drops one trailing delimiter when present, writes the row and clears the builder. Every
        /// summary loop relies on the clear so that its row starts empty.
        /// </summary>
        private void RemoveTrailingDelimiterWriteLineAndClearBuilder(StringBuilder line, TextWriter writer)
        {
            if (line.ToString().EndsWith(this.Delimiter))
            {
                line.Remove(line.Length - this.Delimiter.Length, this.Delimiter.Length);
            }

            writer.WriteLine(line.ToString());

            line.Clear();
        }
    }
}
