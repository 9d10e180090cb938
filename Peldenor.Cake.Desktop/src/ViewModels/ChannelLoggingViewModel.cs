/*
 * Lets the user choose which sensor channels to record, runs one recording session across them,
 * and then clears that session or exports it to CSV or Excel. Each row view model wraps one
 * channel. While the row is included, it owns a LogChannel and copies that LogChannel's start
 * time, end time and count changes onto itself. The outer view model listens to every row and
 * keeps IncludedChannels, the overall times and LogCount in step. A session goes from idle to
 * logging to stopped, and back to idle on clear, tracked by the log and isLogging fields that each
 * command's CanExecute reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldenor.Cake.Channels;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using System.IO;
using System.Diagnostics;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Globalization;

namespace Peldenor.Cake.Desktop.ViewModels
{
    public class ChannelLoggingViewModel : ViewModelBase
    {
        private ChannelManager channelManager;
        /// <summary>
        /// True only between Start and Stop.
        /// </summary>
        private bool isLogging;
        /// <summary>
        /// Set when any row's logged count changes and cleared after a clear or a successful
        /// export. While set, Clear asks for confirmation.
        /// </summary>
        private bool hasUnsavedData;
        /// <summary>
        /// Only ever null-checked. Null means no session exists; Start assigns a new object and
        /// Clear resets it, so after Stop it still marks a stopped session that can be cleared or
        /// exported.
        /// </summary>
        private object log;

        private DateTime? logStartTime;
        private DateTime? logEndTime;

        private string logFileDirectory;

        public ChannelLoggingViewModel(ChannelManager channelManager)
        {
            this.channelManager = channelManager;

            Channels = new ObservableCollection<ChannelLoggingItemViewModel>();
            IncludedChannels = new ObservableCollection<ChannelLoggingItemViewModel>();

            StartLoggingCommand = new RelayCommand(StartLoggingCommand_Executed, StartLoggingCommand_CanExecute);
            StopLoggingCommand = new RelayCommand(StopLoggingCommand_Executed, StopLoggingCommand_CanExecute);

            ClearLogCommand = new RelayCommand(ClearLogCommand_Executed, ClearLogCommand_CanExecute);

            AddRemoveChannelCommand = new RelayCommand(AddRemoveChannelCommand_Executed, AddRemoveChannelCommand_CanExecute);
            // Works on a ToList snapshot. Each assignment runs the row's IncludeInLog setter,
            // which raises the event that ItemVM_PropertyChanged uses to add or remove the row in
            // IncludedChannels. Both bulk commands share the rule that no session may exist.
            IncludeAllChannelsInLogCommand = new RelayCommand(() => Channels.ToList().ForEach(ch => ch.IncludeInLog = true), AddRemoveChannelCommand_CanExecute);
            RemoveAllChannelsFromLogCommand = new RelayCommand(() => Channels.ToList().ForEach(ch => ch.IncludeInLog = false), AddRemoveChannelCommand_CanExecute);

            ExportToCsvCommand = new RelayCommand(ExportToCsvCommand_Executed, ExportToCsvCommand_CanExecute);
            ExportToExcelCommand = new RelayCommand(ExportToExcelCommand_Executed, ExportToExcelCommand_CanExecute);


            // Rows are built for the channels present now; channels added later arrive through
            // Channels_CollectionChanged.
            foreach (SensorChannel c in channelManager.Channels)
            {
                ChannelLoggingItemViewModel channelVM = new ChannelLoggingItemViewModel(c);
                channelVM.PropertyChanged += ItemVM_PropertyChanged;
                Channels.Add(channelVM);
            }

            channelManager.Channels.CollectionChanged += Channels_CollectionChanged;

            // Each LogChannel.StartLogging receives this directory, and exports append to
            // exported_logs.txt inside it.
            LogFileDirectory = System.IO.Path.Combine(App.LocalUserAppDataPath, "Data Logs");
        }

        public ObservableCollection<ChannelLoggingItemViewModel> Channels { get; private set; }
        public ObservableCollection<ChannelLoggingItemViewModel> IncludedChannels { get; private set; }

        public DateTime? LogStartTime
        {
            get { return logStartTime; }
            set { Set(() => LogStartTime, ref logStartTime, value); }
        }
        public DateTime? LogEndTime
        {
            get { return logEndTime; }
            set { Set(() => LogEndTime, ref logEndTime, value); }
        }

        public string LogFileDirectory
        {
            get { return logFileDirectory; }
            set { Set(() => LogFileDirectory, ref logFileDirectory, value); }
        }

        public int LogCount
        {
            // Recomputed on every read. Bindings are told to re-read it whenever any row reports a
            // LogCount change.
            get { return IncludedChannels.Sum(vm => vm.LogChannel.LoggedMeasurementsCount); }
        }

        /// <summary>
        /// Raises no change notification, so callers see the value at the moment they read it.
        /// </summary>
        public bool HasUnsavedData { get { return hasUnsavedData; } }

        public ICommand StartLoggingCommand { get; private set; }
        public ICommand StopLoggingCommand { get; private set; }

        public ICommand ClearLogCommand { get; private set; }
        public ICommand AddRemoveChannelCommand { get; private set; }
        public ICommand IncludeAllChannelsInLogCommand { get; private set; }
        public ICommand RemoveAllChannelsFromLogCommand { get; private set; }

        public ICommand ExportToCsvCommand { get; private set; }
        public ICommand ExportToExcelCommand { get; private set; }

        /// <summary>
        /// A removed row is unsubscribed first, so setting IncludeInLog to false afterwards does
        /// not re-enter ItemVM_PropertyChanged, but the row's setter still disposes its LogChannel.
        /// Rows are matched by reference, so every row wrapping the removed channel goes.
        /// </summary>
        private void Channels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Channel ch in e.OldItems.Cast<Channel>())
                {
                    Channels.Where(vm => vm.Channel == ch).ToList().ForEach(vm =>
                    {
                        vm.PropertyChanged -= ItemVM_PropertyChanged;
                        Channels.Remove(vm);
                        IncludedChannels.Remove(vm);
                        vm.IncludeInLog = false;
                    }); ;
                }
            }
            if (e.NewItems != null)
            {
                foreach (Channel ch in e.NewItems.Cast<Channel>())
                {
                    ChannelLoggingItemViewModel channelVM = new ChannelLoggingItemViewModel(ch);
                    channelVM.PropertyChanged += ItemVM_PropertyChanged;
                    Channels.Add(channelVM);
                }
            }
        }

        /// <summary>
        /// With several channels reporting, the overall start and end times end up as whichever row
        /// reported last. At Start, that replaces the DateTime.Now value set there.
        /// </summary>
        private void ItemVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ChannelLoggingItemViewModel itemVM = sender as ChannelLoggingItemViewModel;
            if (itemVM != null)
            {
                if (e.PropertyName == "IncludeInLog")
                {
                    if (itemVM.IncludeInLog)
                    {
                        IncludedChannels.Add(itemVM);
                    }
                    else
                    {
                        IncludedChannels.Remove(itemVM);
                    }
                }
                else if (e.PropertyName == "LogStartTime")
                {
                    LogStartTime = itemVM.LogStartTime;
                }
                else if (e.PropertyName == "LogEndTime")
                {
                    LogEndTime = itemVM.LogEndTime;
                }
                else if (e.PropertyName == "LogCount")
                {
                    hasUnsavedData = true;
                    RaisePropertyChanged(() => LogCount);
                }
            }
        }

        #region Logging

        /// <summary>
        /// Only rows already in IncludedChannels start logging; channel selection is locked once
        /// log is set.
        /// </summary>
        private void StartLoggingCommand_Executed()
        {
            isLogging = true;
            log = new object();

            LogStartTime = DateTime.Now;

            foreach (ChannelLoggingItemViewModel vm in IncludedChannels)
            {
                vm.LogChannel.StartLogging(LogFileDirectory);
            }

            // Paired with ReleaseSystemIdleTimers in StopLoggingCommand_Executed.
            NativeMethods.KeepSystemActive();
        }

        private bool StartLoggingCommand_CanExecute()
        {
            // Needs at least one included row, no run in progress and no existing session, so a
            // stopped session must be cleared before a new one starts.
            return Channels.Any(ch => ch.IncludeInLog) && !isLogging && log == null;
        }

        /// <summary>
        /// log stays non-null here, which is what enables Clear and the exports afterwards.
        /// </summary>
        private void StopLoggingCommand_Executed()
        {
            isLogging = false;

            foreach (ChannelLoggingItemViewModel vm in IncludedChannels)
            {
                vm.LogChannel.StopLogging();
            }

            LogEndTime = DateTime.Now;

            NativeMethods.ReleaseSystemIdleTimers();
        }

        private bool StopLoggingCommand_CanExecute()
        {
            return isLogging && log != null;
        }

        /// <summary>
        /// Declining the prompt changes nothing. Otherwise each included row clears its log and is
        /// excluded, which removes it from IncludedChannels and disposes its LogChannel.
        /// </summary>
        private void ClearLogCommand_Executed()
        {
            if (hasUnsavedData)
            {
                MessageBoxResult result = MessageBox.Show("You have unsaved data in your logs. Are you sure you wish to clear your data?", "Unsaved data", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (result != MessageBoxResult.Yes)
                    return;
            }

            log = null;

            // The snapshot is required because excluding a row removes it from IncludedChannels
            // during the loop, and enumerating the live collection would throw.
            foreach (ChannelLoggingItemViewModel vm in IncludedChannels.ToList())
            {
                vm.LogChannel.ClearLog();
                vm.IncludeInLog = false;
            }

            LogStartTime = null;
            LogEndTime = null;
            hasUnsavedData = false;
        }

        private bool ClearLogCommand_CanExecute()
        {
            return !isLogging && log != null;
        }

        #endregion

        #region Channels

        private void AddRemoveChannelCommand_Executed()
        {
        }

        /// <summary>
        /// Also gates include-all and remove-all, so channel selection cannot change while a
        /// session exists.
        /// </summary>
        private bool AddRemoveChannelCommand_CanExecute()
        {
            return !isLogging && log == null;
        }

        #endregion

        #region Export

        /// <summary>
        /// Writes all included channels to one delimited file chosen by the user and records their
        /// log paths. Cancelling the dialog does nothing.
        /// </summary>
        public void ExportToCsvCommand_Executed()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.Filter = "CSV File (*.csv)|*.csv";
            dialog.FileName = GenerateDefaultLogFileName() + ".csv";

            if (dialog.ShowDialog() != true)
                return;

            string seperator = ",";
            // In a culture that writes 3.5 as 3,5, a comma delimiter would split that value into
            // two fields, so a semicolon is used instead.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                seperator = ";";

            DelimitedLogExport export = new DelimitedLogExport(dialog.FileName, seperator);
            foreach (ChannelLoggingItemViewModel vm in IncludedChannels)
                export.Channels.Add(vm.LogChannel);

            try
            {
                export.Export();

                // Appends each exported channel's log path, one per line. AppendText creates the
                // file when it is missing, but a missing LogFileDirectory throws
                // DirectoryNotFoundException, which the IOException handler catches. The unsaved
                // flag is cleared only when both steps succeed.
                using (StreamWriter w = File.AppendText(System.IO.Path.Combine(LogFileDirectory, "exported_logs.txt")))
                {
                    foreach (LogChannel ch in export.Channels)
                    {
                        w.WriteLine(ch.LogFilePath);
                    }
                }

                hasUnsavedData = false;
            }
            catch (IOException)
            {
                System.Windows.MessageBox.Show("There was an error saving the CSV file. Please make sure you " +
                    "can write to the selected file location", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.MessageBox.Show("There was an error saving the CSV file. Please make sure you " +
                    "can write to the selected file location", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public bool ExportToCsvCommand_CanExecute()
        {
            return !isLogging && log != null;
        }

        /// <summary>
        /// Follows the same path as the CSV export, then tries to open the saved workbook.
        /// </summary>
        public void ExportToExcelCommand_Executed()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.Filter = "Excel File (*.xlsx)|*.xlsx";
            dialog.FileName = GenerateDefaultLogFileName() + ".xlsx";


            if (dialog.ShowDialog() != true)
                return;

            ExcelLogExporter export = new ExcelLogExporter(dialog.FileName);
            foreach (ChannelLoggingItemViewModel vm in IncludedChannels)
                export.Channels.Add(vm.LogChannel);

            try
            {
                export.Export();

                using (StreamWriter w = File.AppendText(System.IO.Path.Combine(LogFileDirectory, "exported_logs.txt")))
                {
                    foreach (LogChannel ch in export.Channels)
                    {
                        w.WriteLine(ch.LogFilePath);
                    }
                }

                hasUnsavedData = false;
            }
            catch (IOException)
            {
                System.Windows.MessageBox.Show("There was an error saving the excel file. Please make sure you " +
                    "can write to the selected file location", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.MessageBox.Show("There was an error saving the excel file. Please make sure you " +
                    "can write to the selected file location", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            catch (InvalidOperationException ex)
            {
                // On a row-count failure, a warning is shown and control falls through to the
                // attempt to open the file. The path list is not written and the unsaved flag
                // stays set. Any other InvalidOperationException propagates.
                if (ex.Message.Contains("row count"))
                {
                    System.Windows.MessageBox.Show("The data exceeded the maximum spreadsheet row count. " +
                        "You may want to export to CSV to prevent data loss.", "Excel Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    throw;
                }
            }
            try
            {
                // Try and figure out if there is a program to open the excel file
                ProcessStartInfo processInfo = new ProcessStartInfo(dialog.FileName);
                // Verbs lists the verbs registered for the file's extension. When "open" is among
                // them, the file starts with its associated program; otherwise "openas" asks
                // Windows for the Open With choice.
                if (processInfo.Verbs.Any(v => String.Equals(v, "open", StringComparison.CurrentCultureIgnoreCase)))
                {
                    Process.Start(processInfo);
                }
                else
                {
                    processInfo.Verb = "openas";
                    Process.Start(processInfo);
                }
            }
            catch (Exception ex2)
            {
                // An opening failure is traced and reported, but the export itself has already
                // been saved.
                Trace.TraceError("Error opening exported Excel log: " + ex2);
                System.Windows.MessageBox.Show("There was an error trying to open your exported data. Please "
                + "make sure you have a program that can open .xlsx files.", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public bool ExportToExcelCommand_CanExecute()
        {
            return !isLogging && log != null;
        }

        #endregion

        private string GenerateDefaultLogFileName()
        {
            // The result is "USBH Log " plus year-month-day and hour-minute-second with no colons,
            // taken from the session start or, without one, from the current time.
            string name = string.Format("USBH Log {0:yyyy-MM-dd HHmmss}", LogStartTime ?? DateTime.Now);
            if (IncludedChannels.Count == 1)
            {
                var channel = IncludedChannels[0];
                // With exactly one channel, the name becomes that channel's log file name without
                // its extension, plus that row's own start time.
                name = string.Format("{0} {1:yyyy-MM-dd HHmmss}", Path.GetFileNameWithoutExtension(channel.LogChannel.LogFilePath), channel.LogStartTime ?? DateTime.Now);
            }

            return name;
        }

        /// <summary>
        /// One row per channel. It holds a LogChannel only while IncludeInLog is true.
        /// </summary>
        public class ChannelLoggingItemViewModel : ViewModelBase
        {
            private Channel channel;

            private LogChannel logChannel;
            private bool includeInLog;

            private DateTime? logStartTime;
            private DateTime? logEndTime;

            private int logCount;

            public ChannelLoggingItemViewModel(Channel channel) : base()
            {
                this.channel = channel;
            }

            public Channel Channel { get { return channel; } }

            public LogChannel LogChannel
            {
                get { return logChannel; }
                private set { Set(() => LogChannel, ref logChannel, value); }
            }
            public DateTime? LogStartTime
            {
                get { return logStartTime; }
                set { Set(() => LogStartTime, ref logStartTime, value); }
            }
            public DateTime? LogEndTime
            {
                get { return logEndTime; }
                set { Set(() => LogEndTime, ref logEndTime, value); }
            }

            public int LogCount
            {
                get { return logCount; }
                set { Set(() => LogCount, ref logCount, value); }
            }

            public bool IncludeInLog
            {
                get { return includeInLog; }
                set
                {
                    // Set returns true only on an actual change, so assigning true twice does not
                    // create a second LogChannel. Set raises IncludeInLog before the LogChannel is
                    // created or dropped.
                    if (Set(() => IncludeInLog, ref includeInLog, value))
                    {
                        if (value == true)
                        {
                            LogChannel = new LogChannel(channel);
                            LogChannel.PropertyChanged += LogChannel_PropertyChanged;
                        }
                        else
                        {
                            // The property is nulled first, which raises its change, and the
                            // detached instance is disposed afterwards.
                            var temp = LogChannel;
                            LogChannel = null;
                            if (temp != null)
                                temp.Dispose();
                        }
                    }
                }
            }

            /// <summary>
            /// Copies the LogChannel's values into the row's own properties. Their change events
            /// are what the outer ItemVM_PropertyChanged reacts to.
            /// </summary>
            private void LogChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "StartTime")
                {
                    LogStartTime = LogChannel.StartTime;
                }
                else if (e.PropertyName == "EndTime")
                {
                    LogEndTime = LogChannel.EndTime;
                }
                else if (e.PropertyName == "LoggedMeasurementsCount")
                {
                    LogCount = LogChannel.LoggedMeasurementsCount;
                }
            }
        }
    }

}
