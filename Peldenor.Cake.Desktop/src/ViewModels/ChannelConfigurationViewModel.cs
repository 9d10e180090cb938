/*
 * Builds the view models behind a channel settings screen, one item per channel of a
 * ChannelManager, kept in step through the manager's collection-changed events. Each item reads
 * the channel's Configuration, offers the units of the channel's measurement family, and merges a
 * sensor's own sample rates with the shared polling intervals into one list of channel rates.
 * Choosing a rate either writes a polling interval to the channel or pushes a sample rate to the
 * sensor through its configuration view model's ApplySensorSettingsCommand, restoring the previous
 * rate when that command can still execute afterwards. Alarms are kept in two parallel lists, the
 * configuration's model list and the wrapper list bound to the screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Desktop.Properties;
using Peldenor.Cake.Measures;
using Peldenor.Cake.Sensors;
using Peldenor.Cake.Sensors.Usb;
using WinForms = System.Windows.Forms;
using WPF = System.Windows.Media;
using System.Collections.Generic;

namespace Peldenor.Cake.Desktop.ViewModels
{
    /// <summary>
    /// Top-level view model; holds one ChannelConfigurationItemViewModel per channel and tracks
    /// which one is selected.
    /// </summary>
    public class ChannelConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Per-channel view model; wraps a Channel and exposes its rates, units, scaling, source
        /// description and alarms for binding.
        /// </summary>
        public class ChannelConfigurationItemViewModel : ViewModelBase
        {
            private Channel channel;
            /// <summary>
            /// Built by DetermineMeasurementSource; stays null for channels that are not sensor
            /// channels.
            /// </summary>
            private string measurementSource;
            private string measurementSourceRange;
            /// <summary>
            /// Holds a TimeSpan polling interval, a PX409HighSpeedSampleRate sensor rate, or null,
            /// matching the object keys of ValidChannelRates.
            /// </summary>
            private object channelRate;

            /// <summary>
            /// Order matters: ValidUnits and Alarms must exist before the Determine methods fill
            /// them, and SensorConfigurationVM must exist before its type decides which rate list
            /// is built.
            /// </summary>
            public ChannelConfigurationItemViewModel(Channel channel)
            {
                this.channel = channel;

                // ProcessFactor and ProcessOffset only forward to the configuration, so
                // configuration changes whose names start with "Process" are re-raised here under
                // the same name to refresh bindings.
                this.channel.Configuration.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName.StartsWith("Process"))
                        {
                            RaisePropertyChanged(e.PropertyName);
                        }
                    };

                // Created once and only cleared and refilled later, so a view bound to this
                // instance keeps seeing the changes.
                ValidUnits = new ObservableCollection<KeyValuePair<EngineeringUnit, string>>();

                // Each existing model alarm gets a wrapper; the add and delete commands keep this
                // list and the configuration's list in step.
                Alarms = new ObservableCollection<AlarmViewModel>(channel.Configuration.Alarms.Select(
                    a => new AlarmViewModel(a)));

                // Null for channels that are not sensor channels; those skip all rate set-up
                // below, leaving ValidChannelRates and channelRate null.
                var sensorChannel = channel as SensorChannel;

                DetermineValidUnits();
                DetermineMeasurementSource();

                // Called even when sensorChannel is null; the type of the returned view model
                // selects the rate handling below.
                SensorConfigurationVM = new SensorConfigurationViewModelFactory().CreateConfigurationViewModel(sensorChannel);

                if (sensorChannel != null)
                {                    
                    // Set by any branch that builds its own rate list; when none does, the plain
                    // polling list is used.
                    var requiresCustomHandling = false;

                    // Only streaming sensors get the sensor-specific rate lists and the null
                    // "Sensor Sampling Rate" entry.
                    if (sensorChannel.Sensor is IStreamMeasurements)
                    {
                        // The null key stands for running at the sensor's own rate;
                        // validPollingRates uses TimeSpan? keys so this entry fits the same
                        // sequence.
                        ValidPollingRates = new[] { new KeyValuePair<TimeSpan?, string>(null, "Sensor Sampling Rate") }.Concat(validPollingRates);
                        // A null polling rate means the channel follows the sensor's sample rate,
                        // so the handler branches below fill channelRate from the sensor
                        // configuration in that case.
                        channelRate = sensorChannel.PollingRate;

                        // Determine additional (alternative) ways our valid rates can be handled
                        var lc411UsbhHandler = SensorConfigurationVM as LC411UsbhDeviceConfigurationViewModel;
                        if (lc411UsbhHandler != null)
                        {
                            var validRates = new Dictionary<object, string>();
                            // The sensor's list holds label as Key and rate as Value; it is
                            // reversed and the pair swapped, so the rate becomes the dictionary
                            // key that ChannelRate is set to and the label becomes the text shown.
                            foreach (var validRate in lc411UsbhHandler.Configuration.ValidSampleRateValues.AsEnumerable().Reverse())
                            {
                                validRates.Add(validRate.Value, validRate.Key);
                            }
                            // Polling intervals follow the sensor rates, giving one list where a
                            // TimeSpan key means polling and any other key means a sensor rate;
                            // Dictionary.Add throws if a key repeats.
                            foreach (var validRate in validPollingRates)
                            {
                                validRates.Add(validRate.Key, validRate.Value);
                            }

                            ValidChannelRates = validRates;

                            // Example: a channel with a null polling rate starts showing the
                            // sensor's current sample rate instead of an interval.
                            if (channelRate == null)
                            {
                                channelRate = lc411UsbhHandler.Configuration.SampleRate;
                            }

                            requiresCustomHandling = true;
                        }

                        // Same merge as above, for a sensor shown through the PX409 USB
                        // configuration view model.
                        var px409UsbhHandler = SensorConfigurationVM as PX409UsbhDeviceConfigurationViewModel;
                        if (px409UsbhHandler != null)
                        {
                            var validRates = new Dictionary<object, string>();
                            foreach (var validRate in px409UsbhHandler.Configuration.ValidSampleRateValues.AsEnumerable().Reverse())
                            {
                                validRates.Add(validRate.Value, validRate.Key);
                            }
                            foreach (var validRate in validPollingRates)
                            {
                                validRates.Add(validRate.Key, validRate.Value);
                            }

                            ValidChannelRates = validRates;

                            if (channelRate == null)
                            {
                                channelRate = px409UsbhHandler.Configuration.SampleRate;
                            }

                            requiresCustomHandling = true;
                        }

                        // Same merge, for the PX51 USB configuration view model.
                        var px51UsbhHandler = SensorConfigurationVM as PX51UsbhDeviceConfigurationViewModel;
                        if (px51UsbhHandler != null)
                        {
                            var validRates = new Dictionary<object, string>();
                            foreach (var validRate in px51UsbhHandler.Configuration.ValidSampleRateValues.AsEnumerable().Reverse())
                            {
                                validRates.Add(validRate.Value, validRate.Key);
                            }
                            foreach (var validRate in validPollingRates)
                            {
                                validRates.Add(validRate.Key, validRate.Value);
                            }

                            ValidChannelRates = validRates;

                            if (channelRate == null)
                            {
                                channelRate = px51UsbhHandler.Configuration.SampleRate;
                            }

                            requiresCustomHandling = true;
                        }

                        // Same merge, for the unaddressed PX409 RS485 configuration view model.
                        var px409RSUnaddressedHandler = SensorConfigurationVM as PX409RS485UnaddressedDeviceConfigurationViewModel;
                        if (px409RSUnaddressedHandler != null)
                        {
                            var validRates = new Dictionary<object, string>();
                            foreach (var validRate in px409RSUnaddressedHandler.Configuration.ValidSampleRateValues.AsEnumerable().Reverse())
                            {
                                validRates.Add(validRate.Value, validRate.Key);
                            }
                            foreach (var validRate in validPollingRates)
                            {
                                validRates.Add(validRate.Key, validRate.Value);
                            }

                            ValidChannelRates = validRates;

                            if (channelRate == null)
                            {
                                channelRate = px409RSUnaddressedHandler.Configuration.SampleRate;
                            }

                            requiresCustomHandling = true;
                        }

                        // Same merge, for the inline USB configuration view model, which also
                        // reports configuration replacement below.
                        var inlineUsbhHandler = SensorConfigurationVM as InlineUsbhDeviceConfigurationViewModel;
                        if (inlineUsbhHandler != null)
                        {
                            var validRates = new Dictionary<object, string>();
                            foreach (var validRate in inlineUsbhHandler.Configuration.ValidSampleRateValues.AsEnumerable().Reverse())
                            {
                                validRates.Add(validRate.Value, validRate.Key);
                            }
                            foreach (var validRate in validPollingRates)
                            {
                                validRates.Add(validRate.Key, validRate.Value);
                            }

                            ValidChannelRates = validRates;

                            if (channelRate == null)
                            {
                                channelRate = inlineUsbhHandler.Configuration.SampleRate;
                            }

                            // When this view model announces a new Configuration, units and source
                            // text are rebuilt and Channel is re-raised so bindings read through
                            // it again.
                            inlineUsbhHandler.PropertyChanged += (s, e) =>
                                {
                                    if (e.PropertyName == "Configuration")
                                    {
                                        DetermineValidUnits();
                                        DetermineMeasurementSource();
                                        RaisePropertyChanged(() => Channel);
                                    }
                                };

                            requiresCustomHandling = true;
                        }
                    }

                    // Checked outside the streaming test; this sensor gets a fixed list of fast
                    // polling intervals ahead of the shared ones.
                    if (SensorConfigurationVM is PlatinumDeviceConfigurationViewModel)
                    {
                        var validRates = new Dictionary<object, string>();
                        // Labels are the sample counts per second of each interval: 1000 ms / 50
                        // ms = 20, 1000 / 200 = 5.
                        validRates.Add(TimeSpan.FromMilliseconds(50), "20 samples per second");
                        validRates.Add(TimeSpan.FromMilliseconds(100), "10 samples per second");
                        validRates.Add(TimeSpan.FromMilliseconds(200), "5 samples per second");
                        validRates.Add(TimeSpan.FromMilliseconds(500), "2 samples per second");
                        foreach (var validRate in validPollingRates)
                        {
                            validRates.Add(validRate.Key, validRate.Value);
                        }

                        ValidChannelRates = validRates;

                        // Only runs when no branch above set a rate; both sources here are the
                        // channel's polling rate.
                        if (channelRate == null)
                        {
                            channelRate = sensorChannel.PollingRate;
                        }

                        requiresCustomHandling = true;
                    }

                    // Fallback for sensor channels matched by no branch above: only the shared
                    // polling intervals are offered.
                    if (!requiresCustomHandling)
                    {
                        var validRates = new Dictionary<object, string>();
                        foreach (var validRate in validPollingRates)
                        {
                            validRates.Add(validRate.Key, validRate.Value);
                        }

                        ValidChannelRates = validRates;
                        channelRate = sensorChannel.PollingRate;
                    }
                }

                // The delete command takes the alarm wrapper as its parameter and is enabled only
                // for alarms still in the configuration.
                AddAlarmCommand = new RelayCommand(AddAlarmCommand_Executed);
                DeleteAlarmCommand = new RelayCommand<AlarmViewModel>(
                    DeleteAlarmCommand_Executed, DeleteAlarmCommand_CanExecute);
            }

            public Channel Channel { get { return channel; } }

            public string MeasurementSource
            {
                get { return measurementSource; }
                set { Set(() => MeasurementSource, ref measurementSource, value); }
            }

            public string MeasurementSourceRange
            {
                get { return measurementSourceRange; }
                set { Set(() => MeasurementSourceRange, ref measurementSourceRange, value); }
            }

            /// <summary>
            /// Selecting a TimeSpan sets polling; selecting a PX409HighSpeedSampleRate sets the
            /// sensor's rate; other values, including the null "Sensor Sampling Rate" key, change
            /// nothing.
            /// </summary>
            public object ChannelRate
            {
                get
                {
                    return channelRate;
                }
                set
                {
                    // Kept so the earlier selection can be restored and so a change away from a
                    // sensor rate can be detected.
                    var oldValue = ChannelRate;
                    if (oldValue != value)
                    {
                        if (value is TimeSpan)
                        {
                            var sensorChannel = Channel as SensorChannel;
                            if (sensorChannel != null)
                            {
                                // The interval goes into the channel configuration, and the
                                // backing field is updated only when the channel is a sensor
                                // channel.
                                sensorChannel.Configuration.PollingRate = (TimeSpan)value;

                                Set(() => ChannelRate, ref channelRate, value);
                            }

                            // Moving from a sensor rate back to polling also resets the sensor's
                            // sample rate; only the handler matching SensorConfigurationVM's type
                            // runs its block.
                            if (oldValue is PX409HighSpeedSampleRate)
                            {
                                var lc411UsbhHandler = SensorConfigurationVM as LC411UsbhDeviceConfigurationViewModel;
                                if (lc411UsbhHandler != null)
                                {
                                    // Saved so the configuration can be put back if the command
                                    // does not report completion.
                                    var currentSampleRate = lc411UsbhHandler.Configuration.SampleRate;

                                    // The reset value is written into the configuration first,
                                    // because ApplySensorSettingsCommand sends what the
                                    // configuration holds.
                                    lc411UsbhHandler.Configuration.SampleRate = 0;
                                    lc411UsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                    // The command still reporting it can execute after running is
                                    // taken as not applied: the previous sample rate and the
                                    // previous selection are restored.
                                    if (lc411UsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                    {
                                        lc411UsbhHandler.Configuration.SampleRate = currentSampleRate;
                                        if (sensorChannel != null) { sensorChannel.PollingRate = null; }
                                        channelRate = oldValue; // needs to be updated to trigger UI update
                                        // Posted through the dispatcher so the notification is
                                        // raised after the current binding write has finished,
                                        // letting the bound control read the restored value.
                                        Application.Current.Dispatcher.BeginInvoke(
                                            new Action(
                                                () => RaisePropertyChanged(() => ChannelRate)));
                                        // Returning here skips the remaining handler checks for
                                        // this change.
                                        return;
                                    }
                                }

                                // Same reset and restore sequence for the PX409 USB view model.
                                var px409UsbhHandler = SensorConfigurationVM as PX409UsbhDeviceConfigurationViewModel;
                                if (px409UsbhHandler != null)
                                {
                                    var currentSampleRate = px409UsbhHandler.Configuration.SampleRate;

                                    px409UsbhHandler.Configuration.SampleRate = 0;
                                    px409UsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                    if (px409UsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                    {
                                        px409UsbhHandler.Configuration.SampleRate = currentSampleRate;
                                        if (sensorChannel != null) { sensorChannel.PollingRate = null; }
                                        channelRate = oldValue; // needs to be updated to trigger UI update
                                        Application.Current.Dispatcher.BeginInvoke(
                                            new Action(
                                                () => RaisePropertyChanged(() => ChannelRate)));
                                        return;
                                    }
                                }

                                // Same reset and restore sequence for the PX51 USB view model.
                                var px51UsbhHandler = SensorConfigurationVM as PX51UsbhDeviceConfigurationViewModel;
                                if (px51UsbhHandler != null)
                                {
                                    var currentSampleRate = px51UsbhHandler.Configuration.SampleRate;

                                    px51UsbhHandler.Configuration.SampleRate = 0;
                                    px51UsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                    if (px51UsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                    {
                                        px51UsbhHandler.Configuration.SampleRate = currentSampleRate;
                                        if (sensorChannel != null) { sensorChannel.PollingRate = null; }
                                        channelRate = oldValue; // needs to be updated to trigger UI update
                                        Application.Current.Dispatcher.BeginInvoke(
                                            new Action(
                                                () => RaisePropertyChanged(() => ChannelRate)));
                                        return;
                                    }
                                }

                                // Same reset and restore sequence for the inline USB view model.
                                var inlineUsbhHandler = SensorConfigurationVM as InlineUsbhDeviceConfigurationViewModel;
                                if (inlineUsbhHandler != null)
                                {
                                    var currentSampleRate = inlineUsbhHandler.Configuration.SampleRate;

                                    inlineUsbhHandler.Configuration.SampleRate = 0;
                                    inlineUsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                    if (inlineUsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                    {
                                        inlineUsbhHandler.Configuration.SampleRate = currentSampleRate;
                                        if (sensorChannel != null) { sensorChannel.PollingRate = null; }
                                        channelRate = oldValue; // needs to be updated to trigger UI update
                                        Application.Current.Dispatcher.BeginInvoke(
                                            new Action(
                                                () => RaisePropertyChanged(() => ChannelRate)));
                                        return;
                                    }
                                }

                                // Same sequence for the RS485 view model, except that its reset
                                // value is Sps320, the rate its wrapper's Initialize sets, not 0.
                                var px409RSUnaddressedHandler = SensorConfigurationVM as PX409RS485UnaddressedDeviceConfigurationViewModel;
                                if (px409RSUnaddressedHandler != null)
                                {
                                    var currentSampleRate = px409RSUnaddressedHandler.Configuration.SampleRate;

                                    px409RSUnaddressedHandler.Configuration.SampleRate = PX409HighSpeedSampleRate.Sps320;
                                    px409RSUnaddressedHandler.ApplySensorSettingsCommand.Execute(null);
                                    if (px409RSUnaddressedHandler.ApplySensorSettingsCommand.CanExecute(null))
                                    {
                                        px409RSUnaddressedHandler.Configuration.SampleRate = currentSampleRate;
                                        if (sensorChannel != null) { sensorChannel.PollingRate = null; }
                                        channelRate = oldValue; // needs to be updated to trigger UI update
                                        Application.Current.Dispatcher.BeginInvoke(
                                            new Action(
                                                () => RaisePropertyChanged(() => ChannelRate)));
                                        return;
                                    }
                                }
                            }
                        }
                        else if (value is PX409HighSpeedSampleRate)
                        {
                            // Choosing a sensor rate clears the channel's polling rate, which is
                            // the null state the constructor reads as following the sensor.
                            var sensorChannel = Channel as SensorChannel;
                            if (sensorChannel != null)
                            {
                                sensorChannel.PollingRate = null;

                                Set(() => ChannelRate, ref channelRate, value);
                            }

                            // The chosen rate is written to the sensor configuration and applied;
                            // on an unconfirmed apply both the configuration and the selection go
                            // back to their previous values.
                            var lc411UsbhHandler = SensorConfigurationVM as LC411UsbhDeviceConfigurationViewModel;
                            if (lc411UsbhHandler != null)
                            {
                                var currentSampleRate = lc411UsbhHandler.Configuration.SampleRate;

                                lc411UsbhHandler.Configuration.SampleRate = (PX409HighSpeedSampleRate)value;
                                lc411UsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                if (lc411UsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                {
                                    lc411UsbhHandler.Configuration.SampleRate = currentSampleRate;
                                    if (sensorChannel != null) { sensorChannel.PollingRate = oldValue as TimeSpan?; }
                                    channelRate = oldValue; // needs to be updated to trigger UI update
                                    Application.Current.Dispatcher.BeginInvoke(
                                        new Action(
                                            () => RaisePropertyChanged(() => ChannelRate)));
                                    return;
                                }
                            }
                                        
                            // Same apply and restore sequence for the PX409 USB view model.
                            var px409UsbhHandler = SensorConfigurationVM as PX409UsbhDeviceConfigurationViewModel;
                            if (px409UsbhHandler != null)
                            {
                                var currentSampleRate = px409UsbhHandler.Configuration.SampleRate;

                                px409UsbhHandler.Configuration.SampleRate = (PX409HighSpeedSampleRate)value;
                                px409UsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                if (px409UsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                {
                                    px409UsbhHandler.Configuration.SampleRate = currentSampleRate;
                                    if (sensorChannel != null) { sensorChannel.PollingRate = oldValue as TimeSpan?; }
                                    channelRate = oldValue; // needs to be updated to trigger UI update
                                    Application.Current.Dispatcher.BeginInvoke(
                                        new Action(
                                            () => RaisePropertyChanged(() => ChannelRate)));
                                    return;
                                }
                            }

                            // Same apply and restore sequence for the PX51 USB view model.
                            var px51UsbhHandler = SensorConfigurationVM as PX51UsbhDeviceConfigurationViewModel;
                            if (px51UsbhHandler != null)
                            {
                                var currentSampleRate = px51UsbhHandler.Configuration.SampleRate;

                                px51UsbhHandler.Configuration.SampleRate = (PX409HighSpeedSampleRate)value;
                                px51UsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                if (px51UsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                {
                                    px51UsbhHandler.Configuration.SampleRate = currentSampleRate;
                                    if (sensorChannel != null) { sensorChannel.PollingRate = oldValue as TimeSpan?; }
                                    channelRate = oldValue; // needs to be updated to trigger UI update
                                    Application.Current.Dispatcher.BeginInvoke(
                                        new Action(
                                            () => RaisePropertyChanged(() => ChannelRate)));
                                    return;
                                }
                            }

                            // Same apply and restore sequence for the inline USB view model.
                            var inlineUsbhHandler = SensorConfigurationVM as InlineUsbhDeviceConfigurationViewModel;
                            if (inlineUsbhHandler != null)
                            {
                                var currentSampleRate = inlineUsbhHandler.Configuration.SampleRate;

                                inlineUsbhHandler.Configuration.SampleRate = (PX409HighSpeedSampleRate)value;
                                inlineUsbhHandler.ApplySensorSettingsCommand.Execute(null);
                                if (inlineUsbhHandler.ApplySensorSettingsCommand.CanExecute(null))
                                {
                                    inlineUsbhHandler.Configuration.SampleRate = currentSampleRate;
                                    if (sensorChannel != null) { sensorChannel.PollingRate = oldValue as TimeSpan?; }
                                    channelRate = oldValue; // needs to be updated to trigger UI update
                                    Application.Current.Dispatcher.BeginInvoke(
                                        new Action(
                                            () => RaisePropertyChanged(() => ChannelRate)));
                                    return;
                                }
                            }

                            // Same apply and restore sequence for the RS485 view model.
                            var px409RSUnaddressedHandler = SensorConfigurationVM as PX409RS485UnaddressedDeviceConfigurationViewModel;
                            if (px409RSUnaddressedHandler != null)
                            {
                                var currentSampleRate = px409RSUnaddressedHandler.Configuration.SampleRate;

                                px409RSUnaddressedHandler.Configuration.SampleRate = (PX409HighSpeedSampleRate)value;
                                px409RSUnaddressedHandler.ApplySensorSettingsCommand.Execute(null);
                                if (px409RSUnaddressedHandler.ApplySensorSettingsCommand.CanExecute(null))
                                {
                                    px409RSUnaddressedHandler.Configuration.SampleRate = currentSampleRate;
                                    if (sensorChannel != null) { sensorChannel.PollingRate = oldValue as TimeSpan?; }
                                    channelRate = oldValue; // needs to be updated to trigger UI update
                                    Application.Current.Dispatcher.BeginInvoke(
                                        new Action(
                                            () => RaisePropertyChanged(() => ChannelRate)));
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The channel's conversion factor value, or a value of 1.0 if none currently exists.
            /// </summary>
            public double? ProcessFactor
            {
                // Example: an unset factor reads as 1.0, so with an unset offset read as 0.0 the
                // view shows a scaling that leaves values unchanged.
                get
                {
                    return (Channel.Configuration.ProcessFactor.HasValue)
                        ? Channel.Configuration.ProcessFactor.Value
                        : 1.0;
                }
                // Passed through unchanged, so clearing the field stores null rather than 1.0; the
                // forwarded "Process" notification refreshes the display.
                set
                {
                    Channel.Configuration.ProcessFactor = value;
                }
            }

            /// <summary>
            /// The channel's conversion offset value, or a value of 0.0 if none currently exists.
            /// </summary>
            public double? ProcessOffset
            {
                get
                {
                    return (Channel.Configuration.ProcessOffset.HasValue)
                        ? Channel.Configuration.ProcessOffset.Value
                        : 0.0;
                }
                // As with the factor, null is stored as given and only the getter substitutes 0.0.
                set
                {
                    Channel.Configuration.ProcessOffset = value;
                }
            }

            public ICommand AddAlarmCommand { get; private set; }
            public ICommand DeleteAlarmCommand { get; private set; }

            /// <summary>
            /// The sensor-specific settings view model from the factory; its concrete type drives
            /// both the constructor's rate lists and the ChannelRate setter.
            /// </summary>
            public ViewModelBase SensorConfigurationVM { get; private set; }

            public ObservableCollection<AlarmViewModel> Alarms { get; private set; }

            public ObservableCollection<KeyValuePair<EngineeringUnit, string>> ValidUnits { get; private set; }

            /// <summary>
            /// Only assigned for streaming sensors, with the null "Sensor Sampling Rate" entry
            /// first; otherwise it stays null.
            /// </summary>
            public IEnumerable<KeyValuePair<TimeSpan?, string>> ValidPollingRates { get; private set; }

            /// <summary>
            /// Keys are either TimeSpan intervals or sensor sample rates; the selected key is what
            /// ChannelRate receives.
            /// </summary>
            public IEnumerable<KeyValuePair<object, string>> ValidChannelRates { get; private set; }

            /// <summary>
            /// Shared static table, the same for every channel.
            /// </summary>
            public IEnumerable<KeyValuePair<TimeSpan, string>> ValidMaxDisplayUpdateRates
            {
                get { return validMaxDisplayUpdateRates; }
            }

            public IEnumerable<KeyValuePair<bool, string>> ValidAlarmTypes { get { return validAlarmTypes; } }

            /// <summary>
            /// Derives the measurement source and range for the channel.
            /// </summary>
            public void DetermineMeasurementSource()
            {
                // Called from the constructor and again whenever the inline USB view model
                // replaces its configuration; each capability interface the sensor implements adds
                // a part.
                var sensorChannel = channel as SensorChannel;
                if (sensorChannel != null)
                {
                    var firmwareMeasurementSensor = sensorChannel.Sensor as IFirmwareDescription;
                    if (firmwareMeasurementSensor != null)
                    {
                        // Example: firmware name "A" with version "2.1" gives "A (2.1)".
                        MeasurementSource = string.Format(
                            "{0} ({1})", firmwareMeasurementSensor.FirmwareName, firmwareMeasurementSensor.FirmwareVersion);
                    }

                    var serializableMeasurementsSensor = sensorChannel.Sensor as ISerializedSensor;
                    if (serializableMeasurementsSensor != null)
                    {
                        // Appends the serial number after whatever MeasurementSource already
                        // holds.
                        MeasurementSource = MeasurementSource + " - " + serializableMeasurementsSensor.SerialNumber;
                    }

                    var calibratedMeasurementsSensor = sensorChannel.Sensor as ICalibratedRange;
                    if (calibratedMeasurementsSensor != null)
                    {
                        // Example: low range 0, high range 100 and a unit give "0 to 100 "
                        // followed by that unit's abbreviation.
                        MeasurementSourceRange = string.Format(
                            "{0} to {1} {2}",
                            calibratedMeasurementsSensor.LowRange,
                            calibratedMeasurementsSensor.HighRange,
                            Measurement.GetAbbreviation(calibratedMeasurementsSensor.UnitOfMeasure));

                        // A pressure reference is appended only when the calibrated unit is one of
                        // the pressure units.
                        if (Measurement.PressureUnits.Contains(calibratedMeasurementsSensor.UnitOfMeasure))
                        {
                            // Pressure units carry a pressure reference
                            var pressureCalibratedMeasurementsSensor = calibratedMeasurementsSensor as ICalibratedPressureRange;
                            if (pressureCalibratedMeasurementsSensor != null)
                            {
                                MeasurementSourceRange = MeasurementSourceRange + " " + PressureMeasurement.GetAbbreviation(pressureCalibratedMeasurementsSensor.PressureReference);
                            }
                            else
                            {
                                // Sensors without ICalibratedPressureRange can still supply a
                                // reference through the inline USB wrapper, used only when it
                                // reports a pressure unit.
                                var inlineUsbhCalibratedMeasurementSensor = calibratedMeasurementsSensor as InlineUsbhDeviceWrapper;
                                if (inlineUsbhCalibratedMeasurementSensor != null && inlineUsbhCalibratedMeasurementSensor.UserSensorIsPressureUnit)
                                {
                                    MeasurementSourceRange = MeasurementSourceRange + " " + PressureMeasurement.GetAbbreviation(inlineUsbhCalibratedMeasurementSensor.PressureReference.Value);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Offers only units of the same family as the channel's unit, so a pressure channel
            /// can switch between pressure units but never to a temperature unit.
            /// </summary>
            public void DetermineValidUnits()
            {
                IEnumerable<EngineeringUnit> units = Enumerable.Empty<EngineeringUnit>();

                // Single-unit families are tested directly; the first matching test wins.
                if (channel.Configuration.ChannelUnit == EngineeringUnit.Ohms)
                {
                    units = new[] { EngineeringUnit.Ohms };
                }
                else if (Measurement.PressureUnits.Contains(channel.Configuration.ChannelUnit))
                {
                    units = Measurement.PressureUnits;
                }
                else if (Measurement.TemperatureUnits.Contains(channel.Configuration.ChannelUnit))
                {
                    units = Measurement.TemperatureUnits;
                }
                else if (Measurement.LoadUnits.Contains(channel.Configuration.ChannelUnit))
                {
                    units = Measurement.LoadUnits;
                }
                else if (Measurement.TorqueUnits.Contains(channel.Configuration.ChannelUnit))
                {
                    units = Measurement.TorqueUnits;
                }
                else if (channel.Configuration.ChannelUnit == EngineeringUnit.Volts)
                {
                    units = new[] { EngineeringUnit.Volts };
                }
                else if (channel.Configuration.ChannelUnit == EngineeringUnit.NotSet)
                {
                    units = new[] { EngineeringUnit.NotSet };
                }

                // A unit matched by no test leaves units empty, so ValidUnits ends up empty.
                PopulateValidUnits(units);
            }

            /// <summary>
            /// Clears and refills the existing collection instead of replacing it, so bindings to
            /// ValidUnits stay attached.
            /// </summary>
            private void PopulateValidUnits(IEnumerable<EngineeringUnit> units)
            {
                ValidUnits.Clear();
                foreach (var unit in units)
                {
                    ValidUnits.Add(new KeyValuePair<EngineeringUnit, string>(unit, Measurement.GetAbbreviation(unit)));
                }
            }

            private void AddAlarmCommand_Executed()
            {
                // The title counts the alarms already in the configuration: with two present the
                // new one is "Alarm3"; its unit follows the channel unit.
                var newAlarm = new ChannelAlarm
                    {
                        Title = "Alarm" + (channel.Configuration.Alarms.Count + 1),
                        ColorDescription = "Red",
                        AlarmUnit = Channel.Configuration.ChannelUnit,
                    };
                // The model alarm goes into the configuration and a wrapper into Alarms, keeping
                // both lists matched.
                channel.Configuration.Alarms.Add(newAlarm);
                Alarms.Add(new AlarmViewModel(newAlarm));
            }

            private bool DeleteAlarmCommand_CanExecute(AlarmViewModel alarm)
            {
                // Disabled for a null parameter or for an alarm no longer in the configuration.
                return (alarm != null) && Channel.Configuration.Alarms.Contains(alarm.Alarm);
            }

            private void DeleteAlarmCommand_Executed(AlarmViewModel alarm)
            {
                // Removes from both lists so the configuration and the screen stay in step.
                Channel.Configuration.Alarms.Remove(alarm.Alarm);
                Alarms.Remove(alarm);
            }

            /// <summary>
            /// Wraps one ChannelAlarm, exposing its colour, stored as text, as a WPF Color.
            /// </summary>
            public class AlarmViewModel : ViewModelBase
            {
                private ChannelAlarm alarm;
                public AlarmViewModel(ChannelAlarm alarm)
                {
                    this.alarm = alarm;
                    SelectAlarmColorCommand = new RelayCommand(SelectAlarmColorCommand_Executed);
                }

                public ChannelAlarm Alarm { get { return alarm; } }

                public Color Color
                {
                    get
                    {
                        // Parsed from the description every time; the new-alarm default "Red" is
                        // parsed as a named colour.
                        return (Color)ColorConverter.ConvertFromString(Alarm.ColorDescription);
                    }
                    set
                    {
                        // A WPF Color converts to "#AARRGGBB" text, which the getter parses back.
                        Alarm.ColorDescription = value.ToString();

                        RaisePropertyChanged(() => Color);
                    }
                }

                public ICommand SelectAlarmColorCommand { get; private set; }
                private void SelectAlarmColorCommand_Executed()
                {
                    // The current colour is converted channel by channel into a System.Drawing
                    // colour for the Windows Forms dialog, with the saved custom colours
                    // preloaded.
                    var dialog = new WinForms.ColorDialog
                        {
                            Color = System.Drawing.Color.FromArgb(Color.A, Color.R, Color.G, Color.B),
                            FullOpen = true,
                            SolidColorOnly = true,
                            CustomColors = Settings.Default.AlarmCustomColors,
                        };

                    // Colour and custom colours are stored only when the user confirms with OK.
                    if (dialog.ShowDialog(Application.Current.MainWindow) == WinForms.DialogResult.OK)
                    {
                        // Wrap the color setter in an INPC change..
                        Color = WPF.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);

                        // ..but store our custom colors at this point
                        Settings.Default.AlarmCustomColors = dialog.CustomColors;
                    }
                }
            }
        }

        /// <summary>
        /// Source of the channel list; its Channels collection must implement
        /// INotifyCollectionChanged, as the constructor casts to it.
        /// </summary>
        private ChannelManager channelManager;

        /// <summary>
        /// Shared polling intervals offered to every sensor channel; the nullable key lets a null
        /// "Sensor Sampling Rate" entry sit in the same list.
        /// </summary>
        private static Dictionary<TimeSpan?, string> validPollingRates = new Dictionary<TimeSpan?, string>
            {
                { TimeSpan.FromSeconds(1), "1s" },
                { TimeSpan.FromSeconds(3), "3s" },
                { TimeSpan.FromSeconds(5), "5s" },
                { TimeSpan.FromSeconds(10), "10s" },
                { TimeSpan.FromSeconds(15), "15s" },
                { TimeSpan.FromSeconds(30), "30s" },
                { TimeSpan.FromMinutes(1), "1min" },
                { TimeSpan.FromMinutes(3), "3min" },
                { TimeSpan.FromMinutes(5), "5min" },
                { TimeSpan.FromMinutes(10), "10min" },
                { TimeSpan.FromMinutes(15), "15min" },
                { TimeSpan.FromMinutes(30), "30min" },
            };

        /// <summary>
        /// Each interval is 1000 ms divided by the rate, truncated: 3 Hz gives 333 ms and 7 Hz
        /// gives 142 ms.
        /// </summary>
        private static Dictionary<TimeSpan, string> validMaxDisplayUpdateRates = new Dictionary<TimeSpan, string>
            {
                { TimeSpan.FromMilliseconds(1000), "1 Hz" },
                { TimeSpan.FromMilliseconds(500), "2 Hz" },
                { TimeSpan.FromMilliseconds(333), "3 Hz" },
                { TimeSpan.FromMilliseconds(250), "4 Hz" },
                { TimeSpan.FromMilliseconds(200), "5 Hz" },
                { TimeSpan.FromMilliseconds(166), "6 Hz" },
                { TimeSpan.FromMilliseconds(142), "7 Hz" },
                { TimeSpan.FromMilliseconds(125), "8 Hz" },
                { TimeSpan.FromMilliseconds(111), "9 Hz" },
                { TimeSpan.FromMilliseconds(100), "10 Hz" },
            };

        /// <summary>
        /// Maps the bool key to its label: true shows "Low" and false shows "High".
        /// </summary>
        private static Dictionary<bool, string> validAlarmTypes = new Dictionary<bool, string>
            {
                { true, "Low" },
                { false, "High" },
            };

        public ChannelConfigurationViewModel(ChannelManager channelManager)
        {
            this.channelManager = channelManager;

            // The list starts empty and is filled only from change events raised after this
            // constructor runs.
            Channels = new ObservableCollection<ChannelConfigurationItemViewModel>();

            ((System.Collections.Specialized.INotifyCollectionChanged)this.channelManager.Channels).CollectionChanged += Channels_CollectionChanged;
        }

        public ObservableCollection<ChannelConfigurationItemViewModel> Channels { get; private set; }

        private ChannelConfigurationItemViewModel selectedChannel;
        /// <summary>
        /// Set to the first channel added while nothing is selected.
        /// </summary>
        public ChannelConfigurationItemViewModel SelectedChannel
        {
            get
            {
                return selectedChannel;
            }
            set
            {
                Set(() => SelectedChannel, ref selectedChannel, value);
            }
        }

        /// <summary>
        /// Keeps Channels in step with the manager: removed channels lose their item view models
        /// and added channels get new ones.
        /// </summary>
        private void Channels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Removals are handled before additions, so an event carrying both old and new items
            // ends with only the new channel.
            if (e.OldItems != null)
            {
                foreach (var ch in e.OldItems.Cast<Channel>())
                {
                    // ToList takes a snapshot first, because removing from Channels while
                    // enumerating the Where query would invalidate it.
                    Channels.Where(vm => vm.Channel == ch).ToList().ForEach(vm => Channels.Remove(vm));
                }
            }

            if (e.NewItems != null)
            {
                foreach (var ch in e.NewItems.Cast<Channel>())
                {
                    var vm = new ChannelConfigurationItemViewModel(ch);
                    Channels.Add(vm);

                    // Only fills an empty selection, so later additions never move the user's
                    // current selection.
                    if (SelectedChannel == null)
                    {
                        SelectedChannel = vm;
                    }
                }
            }
        }
    }
}
