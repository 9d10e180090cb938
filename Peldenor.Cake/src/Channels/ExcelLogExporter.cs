/*
 * Builds the same export as a single-sheet Excel workbook named "Log", with each channel laid out
 * as a two-column block. The block holds a title row, label/value summary rows, a blank row, a
 * Time/Value header and then the readings. A shared row counter, with the column counter reset to
 * 1 for each row, places every cell, and the readings loop advances all channel enumerators
 * together, one row per pass. The workbook is saved to a temporary file and then moved over
 * FilePath. If the sheet runs out of rows, the truncated workbook is still saved and an exception
 * follows the move.
 */
namespace Peldenor.Cake.Channels
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using OfficeOpenXml;

    /// <summary>
    /// Exports a set of logged channels to a Microsoft Excel spreadsheet.
    /// </summary>
    public class ExcelLogExporter
    {
        public ExcelLogExporter(string filePath)
        {
            this.FilePath = filePath;
            this.Channels = new List<LogChannel>();
        }

        public IList<LogChannel> Channels { get; private set; }

        public string FilePath { get; set; }

        /// <summary>
        /// Writes the channels' logged data to an excel file.
        /// </summary>
        public void Export()
        {
            // Filled during the title pass, one enumerator per channel in Channels order, and read
            // in step by the readings loop.
            var logChannelEnumerators = new List<IEnumerator<LogChannel.TimeValuePair>>();

            var tempSaveFile = new FileInfo(Path.GetTempFileName());

            // GetTempFileName creates an empty file. Deleting it keeps only the unique path, so
            // ExcelPackage finds no file there and starts a new workbook.
            tempSaveFile.Delete();

            // Set when readings reach the row limit. It is checked only after the file is in
            // place, so a partial workbook is still written.
            var hasCountDataPointExceededLimit = false;

            using (var package = new ExcelPackage(tempSaveFile))
            {
                var worksheet = package.Workbook.Worksheets.Add("Log");

                int row = 1;
                int col = 1;

                foreach (var channel in this.Channels)
                {
                    logChannelEnumerators.Add(channel.ReadLogEntries().GetEnumerator());

                    worksheet.Cells[row, col].Value = channel.Configuration.Title;
                    
                    // Titles go in every other column, which leaves the neighbouring column free
                    // for each pair's value.
                    col = col + 2;
                }

                // Holds the column just after the last title: two per channel plus one, so three
                // channels give 7. It is used only to pick the columns to auto-fit.
                var lastRow = col;

                row++;

                col = 1;

                foreach (var channel in this.Channels)
                {
                    // The abbreviation already carries a process unit name or asterisk.
                    string unit = channel.ChannelUnitAbbreviation;

                    worksheet.Cells[row, col++].Value = "Units:";

                    worksheet.Cells[row, col++].Value = unit;
                }
                
                row++;

                col = 1;

                foreach (var channel in this.Channels)
                {
                    var configuration = channel.Configuration;

                    worksheet.Cells[row, col++].Value = "Custom Scalar:";

                    if (configuration != null)
                    {
                        if (configuration.ProcessFactor.HasValue)
                        {
                            worksheet.Cells[row, col++].Value = configuration.ProcessFactor.Value;
                            // Skips the "none" cell so that the factor stays in the second column
                            // of this channel's pair.
                            continue;
                        }
                    }

                    worksheet.Cells[row, col++].Value = "none";
                }

                row++;

                col = 1;

                foreach (var channel in this.Channels)
                {
                    var configuration = channel.Configuration;

                    worksheet.Cells[row, col++].Value = "Custom Offset:";

                    if (configuration != null)
                    {
                        if (configuration.ProcessOffset.HasValue)
                        {
                            worksheet.Cells[row, col++].Value = configuration.ProcessOffset.Value;
                            continue;
                        }
                    }
                    
                    worksheet.Cells[row, col++].Value = "none";
                }

                row++;

                col = 1;

                foreach (var channel in this.Channels)
                {
                    worksheet.Cells[row, col++].Value = "Start:";

                    var cell = worksheet.Cells[row, col++];

                    cell.Style.Numberformat.Format = "mm/dd/yyyy hh:mm:ss.000";

                    cell.Value = channel.StartTime;
                }

                row++;
                
                col = 1;

                foreach (var channel in this.Channels)
                {
                    worksheet.Cells[row, col++].Value = "End:";

                    var cell = worksheet.Cells[row, col++];

                    cell.Style.Numberformat.Format = "mm/dd/yyyy hh:mm:ss.000";

                    cell.Value = channel.EndTime;
                }

                row++;

                col = 1;

                foreach (var channel in this.Channels)
                {
                    worksheet.Cells[row, col++].Value = "Count:";

                    worksheet.Cells[row, col++].Value = channel.LoggedMeasurementsCount;
                }

                row++;

                col = 1;

                foreach (var channel in this.Channels)
                {
                    worksheet.Cells[row, col++].Value = "Low:";

                    worksheet.Cells[row, col++].Value = channel.LowestMeasurement.Value;
                    
                    // col - 1 is the value cell just written, because col++ has already moved past
                    // it.
                    worksheet.Cells[row, col - 1].Style.Numberformat.Format = "0.######";
                }

                row++;

                col = 1;

                foreach (var channel in this.Channels)
                {
                    worksheet.Cells[row, col++].Value = "High:";

                    worksheet.Cells[row, col++].Value = channel.HighestMeasurement.Value;
                    
                    worksheet.Cells[row, col - 1].Style.Numberformat.Format = "0.######";
                }

                // Advancing two rows leaves one empty row between the summary and the Time/Value
                // header.
                row = row + 2;
                col = 1;

                foreach (var channel in this.Channels)
                {
                    worksheet.Cells[row, col++].Value = "Time";
                    worksheet.Cells[row, col++].Value = "Value";
                }

                var end = false;

                while (!end)
                {
                    bool hasEntries = false;

                    // The row advances at the start of every pass, so the first readings sit
                    // directly under the header. The final pass, which finds no entries, writes no
                    // cells.
                    row++;
                    col = 1;

                    foreach (var enumerator in logChannelEnumerators)
                    {
                        if (enumerator.MoveNext())
                        {
                            // Excel sheets hold 1,048,576 rows. Once the counter reaches 1048575,
                            // each channel that still has readings puts the message in its Time
                            // column instead of a reading. hasEntries stays false, so this is the
                            // last pass, and only one extra entry per channel is consumed.
                            if (row >= 1048575)
                            {
                                hasCountDataPointExceededLimit = true;
                                worksheet.Cells[row, col++].Value = "Exceeded Excel maximum row count";
                                col++;
                            }
                            else
                            {
                                hasEntries = true;
                                var cell = worksheet.Cells[row, col++];
                                cell.Value = enumerator.Current.Time;
                                // This format shows only the time of day.
                                cell.Style.Numberformat.Format = "hh:mm:ss.000";

                                var valueCell = worksheet.Cells[row, col++];
                                valueCell.Style.Numberformat.Format = "0.######";
                                valueCell.Value = enumerator.Current.Value;
                            }
                        }
                        else
                        {
                            // An exhausted channel leaves its two cells blank and moves on, so
                            // later channels stay in their own columns.
                            col = col + 2;
                        }
                    }

                    end = !hasEntries;
                }

                // With zero channels lastRow stays at 1, and auto-fitting is skipped.
                if (lastRow > 1)
                {
                    Enumerable.Range(1, lastRow).ToList().ForEach(i =>
                    {
                        worksheet.Column(i).AutoFit();
                    });
                }
            
                package.Save();
            }

            // FileInfo.MoveTo fails if the target exists, so any earlier file is deleted first.
            // File.Delete does nothing when no file is there.
            File.Delete(this.FilePath);
            // The package wrote the file after tempSaveFile last looked (Mono checks that state).
            tempSaveFile.Refresh();
            tempSaveFile.MoveTo(this.FilePath);

            if (hasCountDataPointExceededLimit)
            {
                // Thrown after the workbook is saved and moved, so the caller gets both the
                // truncated file and this error.
                throw new InvalidOperationException("Channel exceeded Excel maximum row count");
            }
        }
    }
}
