/*
 * Keeps a grid of channel items in step with a ChannelManager. The constructor wraps the channels
 * the manager already holds, and collection-change events then remove and add items as channels
 * come and go. Each item listens to its own channel and raises a change of Value when the tare
 * changes, or when a new reading arrives and the display interval has passed. The item's commands
 * call the channel's tare and counter methods or reset its configured alarms.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Cake.Channels;

namespace Peldenor.Cake.Desktop.ViewModels
{
    /// <summary>
    /// The live readings grid: one item per channel of the ChannelManager, kept in step with it.
    /// </summary>
    public class ChannelGridViewModel : ViewModelBase
    {
        /// <summary>
        /// One channel of the grid with its tare, high/low and alarm commands.
        /// </summary>
        public class ChannelGridItemViewModel : ViewModelBase
        {
            private Channel channel;
            /// <summary>
            /// Starts at DateTime.MinValue, so the first reading always passes the display-rate
            /// check.
            /// </summary>
            private DateTime lastDisplayUpdate;

            public ChannelGridItemViewModel(Channel channel)
            {
                this.channel = channel;
                this.channel.PropertyChanged += Channel_PropertyChanged;

                // A click sets the tare and holding the button clears it, so each command runs
                // only in its own state of the channel's one toggle.
                SetTareCommand = new RelayCommand(() => Channel.ToggleTare(), () => Channel.TareMeasurement == null);
                ClearTareCommand = new RelayCommand(() => Channel.ToggleTare(), () => Channel.TareMeasurement != null);
                ClearHighLowCommand = new RelayCommand(() => Channel.ResetCounters());
                ClearAlarmsCommand = new RelayCommand(ClearAlarmsCommand_Executed);
                ClearOverloadAlarmsCommand = new RelayCommand(ClearOverloadAlarmsCommand_Executed);
            }

            public Channel Channel { get { return channel; } }

            /// <summary>
            /// The last reading less the tare, updated at most at the channel's display rate.
            /// </summary>
            public double? Value
            {
                get
                {
                    var last = Channel.LastMeasurement;
                    var tare = Channel.TareMeasurement;
                    // With a reading of 12.5 and a tare of 2.0 this gives 10.5; with no tare
                    // nothing is subtracted, and with no reading the result is null.
                    return last == null ? (double?)null : last.Value - (tare == null ? 0 : tare.Value);
                }
            }

            public ICommand SetTareCommand { get; private set; }
            public ICommand ClearTareCommand { get; private set; }
            public ICommand ClearHighLowCommand { get; private set; }
            public ICommand ClearAlarmsCommand { get; private set; }
            public ICommand ClearOverloadAlarmsCommand { get; private set; }

            private void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Tare changes skip the rate check so a new tare shows at once. Readings are
                // dropped until the interval has passed: with a 200 ms rate and readings every 50
                // ms, about one reading in four raises Value.
                if (e.PropertyName == "TareMeasurement" ||
                    (e.PropertyName == "LastMeasurement" && DateTime.Now - lastDisplayUpdate >= Channel.Configuration.MaxDisplayUpdateRate))
                {
                    // A tare change also sets this time, so the next reading must wait a full
                    // interval.
                    lastDisplayUpdate = DateTime.Now;
                    RaisePropertyChanged(() => Value);
                }
            }

            private void ClearAlarmsCommand_Executed()
            {
                // Resets every alarm in the channel's configuration; an empty list does nothing.
                foreach (var alarm in Channel.Configuration.Alarms)
                {
                    alarm.ResetAlarm();
                }
            }

            private void ClearOverloadAlarmsCommand_Executed()
            {
                // Only a SensorChannel has overload alarms, so for any other channel this command
                // does nothing; either alarm may be null and is then skipped.
                var sensorChannel = Channel as SensorChannel;
                if (sensorChannel != null)
                {
                    if (sensorChannel.Configuration.SensorOverloadAlarmHigh != null)
                        sensorChannel.Configuration.SensorOverloadAlarmHigh.ResetAlarm();
                    if (sensorChannel.Configuration.SensorOverloadAlarmLow != null)
                        sensorChannel.Configuration.SensorOverloadAlarmLow.ResetAlarm();
                }
            }
        }

        private ChannelManager channelManager;

        public ChannelGridViewModel(ChannelManager channelManager)
        {
            this.channelManager = channelManager;

            // Items follow the manager's order here, but items added later are always appended at
            // the end.
            Channels = new ObservableCollection<ChannelGridItemViewModel>(
                channelManager.Channels.Select(c => new ChannelGridItemViewModel(c)));

            this.channelManager.Channels.CollectionChanged += Channels_CollectionChanged;
        }

        public ObservableCollection<ChannelGridItemViewModel> Channels { get; private set; }

        private void Channels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are removed before new ones are added, so a replace event that carries
            // both lists swaps the item.
            if (e.OldItems != null)
            {
                foreach (var ch in e.OldItems.Cast<Channel>())
                {
                    // ToList copies the matches first, because removing from Channels while the
                    // Where query is enumerating it would throw. Every item that wraps the channel
                    // is removed.
                    Channels.Where(vm => vm.Channel == ch).ToList().ForEach(vm => Channels.Remove(vm));
                }
            }

            if (e.NewItems != null)
            {
                foreach (var ch in e.NewItems.Cast<Channel>())
                {
                    Channels.Add(new ChannelGridItemViewModel(ch));
                }
            }
        }
    }
}
