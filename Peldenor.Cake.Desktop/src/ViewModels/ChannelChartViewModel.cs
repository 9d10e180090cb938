/*
 * Drives a live OxyPlot line chart of channel measurements. It mirrors the channel manager's
 * channel list as per-channel item view models and lets the user choose which to include. On start
 * it builds one PlotModel with a time x-axis, one y-axis per unit title and one LineSeries per
 * included channel. Measurements arrive through each ChartChannel's MeasurementsAvailable event
 * and are appended under the item's dataLock, while a self-re-arming timer slides the x-axis
 * window to the newest data and queues a background redraw on the dispatcher. Stopping freezes
 * each series onto its full history, appends a NaN separator point and, for sensors without a
 * polling rate, spreads the latest run's timestamps evenly.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Peldenor.Cake.Channels;
using Peldenor.Cake.Measures;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using WinForms=System.Windows.Forms;
using System.Windows.Media;
using WPF=System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;
using Peldenor.Cake.Desktop.Properties;
namespace Peldenor.Cake.Desktop.ViewModels
{
    public class ChannelChartViewModel : ViewModelBase
    {
        /// <summary>
        /// Source of the channels; its Channels collection is watched from the constructor so that
        /// added and removed channels become or stop being chart items.
        /// </summary>
        private ChannelManager channelManager;
        private bool isCharting = false;
        private PlotModel plotModel;
        private DateTimeAxis xAxis;
        /// <summary>
        /// Set by the x-axis AxisChanged handler on a pan or zoom and overwritten by every later
        /// axis change, so any other kind of change clears it again; together with yAxisChanged it
        /// enables ResetAxesCommand.
        /// </summary>
        private bool xAxisChanged;
        /// <summary>
        /// Unlike xAxisChanged, this flag stays true once any y-axis is panned or zoomed, until
        /// ResetAxesCommand_Executed clears both flags.
        /// </summary>
        private bool yAxisChanged;
        /// <summary>
        /// One-shot System.Threading.Timer whose period is always Timeout.Infinite; each callback
        /// re-arms it only after its own work, so ticks never overlap and it runs on a thread-pool
        /// thread rather than the UI thread.
        /// </summary>
        private Timer updatePlotTimer;
        /// <summary>
        /// Width of the visible time window when CumulativeChart is off; UpdateChartWindow
        /// subtracts its TotalDays from the right edge to get the axis minimum.
        /// </summary>
        private TimeSpan chartWindowSize = TimeSpan.FromSeconds(10);
        private bool cumulativeChart = false;
        /// <summary>
        /// Marks that a redraw has been queued; InvalidatePlot redraws only while it is set and
        /// then clears it, so several queued dispatches between two renders collapse into one
        /// redraw.
        /// </summary>
        private bool alreadyEnqueued = false;
        /// <summary>
        /// Display labels mapped to window widths, exposed through ChartWindowSizes for a picker
        /// that sets ChartWindowSize.
        /// </summary>
        private static Dictionary<string, TimeSpan> chartWindowSizes = new Dictionary<string, TimeSpan>
        {
            { "1 seconds", TimeSpan.FromSeconds(1) },
            { "5 seconds", TimeSpan.FromSeconds(5) },
            { "10 seconds", TimeSpan.FromSeconds(10) },
            { "15 seconds", TimeSpan.FromSeconds(15) },
            { "30 seconds", TimeSpan.FromSeconds(30) },
            { "1 minute", TimeSpan.FromMinutes(1) },
            { "5 minutes", TimeSpan.FromMinutes(5) },
            { "10 minutes", TimeSpan.FromMinutes(10) },
            { "15 minutes", TimeSpan.FromMinutes(15) },
            { "30 minutes", TimeSpan.FromMinutes(30) }
        };
        /// <summary>
        /// Only Left and Right are offered as y-axis sides; Bottom is taken by the time axis.
        /// </summary>
        private static Dictionary<string, AxisPosition> validAxisPositions = new Dictionary<string, AxisPosition>()
        {
            { "Left", AxisPosition.Left },
            { "Right", AxisPosition.Right }
        };

        /// <summary>
        /// Shared by every view model instance and both color pickers below, so default colors
        /// continue in sequence across charts; once it reaches the 15 colors' length it wraps to 0,
        /// so the 16th channel gets Red again.
        /// </summary>
        private static int colorIndex = 0;
        private static Color[] defaultColors = new Color[]{
            Colors.Red, Colors.Blue, Colors.Black, Colors.Lime, 
            Colors.Fuchsia, Colors.Green, Colors.DarkOrange, Colors.Maroon, 
            Colors.Olive, Colors.CornflowerBlue, Colors.Purple, Colors.MidnightBlue, 
            Colors.DarkCyan, Colors.Brown, Colors.Gray};

        /// <summary>
        /// Wraps an OxyPlot Axis for binding. Each setter writes straight through to the axis and
        /// raises its change notification, but does not redraw the plot; the next timer tick or
        /// UpdateChartWindow call does that.
        /// </summary>
        public class AxisViewModel : ViewModelBase
        {
            private Axis axis;
            public AxisViewModel(Axis axis)
            {
                this.axis = axis;
            }
            /// <summary>
            /// Used by AddYAxisCommand, giving a linear axis with no title and no key until the
            /// user names it.
            /// </summary>
            public AxisViewModel()
            {
                axis = new LinearAxis();
            }
            public Axis Axis { get { return axis; } }
            /// <summary>
            /// Series find their axis through YAxisKey, and StartCharting_Executed sets that key to
            /// the unit title, so this setter keeps Key equal to Title; the equality check skips
            /// redundant notifications.
            /// </summary>
            public string Title
            {
                get
                {
                    return Axis.Title;
                }

                set
                {
                    if(Axis.Title != value)
                    {
                        Axis.Title = value;
                        Axis.Key = value;
                        RaisePropertyChanged(() => Title);
                    }
                }
            }
            /// <summary>
            /// Writing NaN leaves this bound to OxyPlot's automatic range, which CumulativeChart
            /// relies on for the x-axis.
            /// </summary>
            public double Minimum
            {
                get
                {
                    return Axis.Minimum;
                }

                set
                {
                    Axis.Minimum = value;
                    RaisePropertyChanged(() => Minimum);
                }
            }
            public double Maximum
            {
                get
                {
                    return Axis.Maximum;
                }

                set
                {
                    Axis.Maximum = value;
                    RaisePropertyChanged(() => Maximum);
                }
            }
            public AxisPosition Position
            {
                get
                {
                    return Axis.Position;
                }
                set
                {
                    Axis.Position = value;
                    RaisePropertyChanged(() => Position);
                }
            }
            /// <summary>
            /// StartCharting_Executed gives axes on the same side increasing tiers so they stack
            /// outward instead of overlapping.
            /// </summary>
            public int PositionTier
            {
                get
                {
                    return Axis.PositionTier;
                }
                set
                {
                    Axis.PositionTier = value;
                    RaisePropertyChanged(() => PositionTier);
                }
            }
        }

        /// <summary>
        /// Holds one channel's chart state: the inclusion flag, the ChartChannel subscription, the
        /// line color, the y-axis key, every received point and the LineSeries that shows them.
        /// </summary>
        public class ChannelChartItemViewModel : ViewModelBase
        {
            #region Fields
            private Cake.Channels.Channel channel;
            private ChartChannel chartChannel;
            private bool includeInChart = false;
            private LineSeries lineSeries;
            private Color lineColor = default(Color);
            private string yAxisKey;
            private bool markDataPoints;

            /// <summary>
            /// Maximum number of newest points handed to the series while charting; once charting
            /// stops, the series shows the whole DataPoints list instead.
            /// </summary>
            private int realtimeCapacity = 20000;

            /// <summary>
            /// Guards DataPoints and the ItemsSource swaps between the measurement event thread and
            /// UI or timer code; it is internal because ClearData_Executed locks it from outside.
            /// </summary>
            internal object dataLock = new object();
            #endregion
            /// <summary>
            /// Immutable adapter from a Measurement to an OxyPlot point; a null measurement yields
            /// (NaN, NaN), which this class uses as the separator between recorded runs and as the
            /// root point when no measurement exists yet.
            /// </summary>
            public class MeasurementDataPoint : IDataPointProvider
            {
                private readonly Measurement measurement;
                private readonly double timeValue;
                private readonly double value;

                /// <summary>
                /// Used by StopCharting when it rewrites timestamps; Measurement stays null for
                /// these points.
                /// </summary>
                public MeasurementDataPoint(double x, double y)
                {
                    this.measurement = null;
                    this.timeValue = x;
                    this.value = y;
                }
                public MeasurementDataPoint(Measurement measurement)
                {
                    this.measurement = measurement;
                    // X is in the same day-based units as the DateTimeAxis, which is why
                    // UpdateChartWindow can add ChartWindowSize.TotalDays to it directly.
                    this.timeValue = this.measurement == null ? double.NaN : DateTimeAxis.ToDouble(this.measurement.TimeTaken);
                    this.value = this.measurement == null ? double.NaN : this.measurement.Value;
                }

                public Measurement Measurement { get { return measurement; } }
                public DataPoint GetDataPoint() { return new DataPoint(timeValue, value); }

            }
            /// <summary>
            /// No ChartChannel exists until IncludeInChart becomes true, and no LineSeries until
            /// charting starts.
            /// </summary>
            public ChannelChartItemViewModel(Cake.Channels.Channel channel)
            {
                this.channel = channel;
                DataPoints = new List<IDataPointProvider>();

                SelectLineColorCommand = new RelayCommand(SelectLineColorCommand_Executed);
            }

            #region Commands

            public ICommand SelectLineColorCommand { get; private set; }
            #endregion

            #region Properties
            public Cake.Channels.Channel Channel { get { return channel; } }
            public ChartChannel ChartChannel { get { return chartChannel; } set { Set(() => ChartChannel, ref chartChannel, value); } }
            /// <summary>
            /// Assigning a new series requires ChartChannel to be set already, since the title is
            /// read from its configuration. The series color is then copied back into LineColor;
            /// StartCharting_Executed builds the series from LineColor, so the copied value usually
            /// equals the current one and Set raises nothing.
            /// </summary>
            public LineSeries LineSeries
            {
                get
                {
                    return lineSeries;
                }
                set
                {
                    if (Set(() => LineSeries, ref lineSeries, value))
                    {
                        LineSeries.Title = ChartChannel.Configuration.Title;
                        LineSeries.MarkerStroke = LineSeries.Color;
                        LineSeries.MarkerStrokeThickness = 1;
                        LineSeries.YAxisKey = YAxisKey;

                        LineColor = new Color
                        {
                            A = LineSeries.Color.A,
                            R = LineSeries.Color.R,
                            G = LineSeries.Color.G,
                            B = LineSeries.Color.B
                        };
                    }
                }
            }
            /// <summary>
            /// Before a series exists only the field changes; afterwards the color is pushed into
            /// the series and the plot is redrawn without refreshing data.
            /// </summary>
            public Color LineColor
            {
                get
                {
                    return lineColor;
                }
                set
                {
                    if (Set(() => LineColor, ref lineColor, value))
                    {
                        if(LineSeries != null)
                        {
                            LineSeries.Color = OxyColor.FromArgb(LineColor.A, LineColor.R, LineColor.G, LineColor.B);
                            LineSeries.PlotModel.InvalidatePlot(false);
                        }
                    }
                }
            }
            /// <summary>
            /// The setter dereferences LineSeries, so a series must be assigned first, as
            /// StartCharting_Executed does before setting this key.
            /// </summary>
            public string YAxisKey
            {
                get
                {
                    return yAxisKey;
                }
                set
                {
                    if(Set(() => YAxisKey, ref yAxisKey, value))
                    {
                        LineSeries.YAxisKey = yAxisKey;
                        if(LineSeries.PlotModel != null)
                        {
                            LineSeries.PlotModel.InvalidatePlot(false);
                        }
                    }
                }
            }
            /// <summary>
            /// A changed capacity is applied at once by republishing a trimmed snapshot under the
            /// lock, rather than waiting for the next batch of measurements.
            /// </summary>
            public int RealtimeCapacity
            {
                get
                {
                    return realtimeCapacity;
                }
                set
                {
                    if(Set(() => RealtimeCapacity, ref realtimeCapacity, value))
                    {
                        if (LineSeries != null)
                        {
                            lock (dataLock)
                            {
                                LineSeries.ItemsSource = RealtimeDataPoints.ToList();
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Applied here only while not charting, because AddDataPoints rewrites marker settings
            /// on every batch; StopCharting applies them again when charting ends.
            /// </summary>
            public bool MarkDataPoints
            {
                get
                {
                    return markDataPoints;
                }
                set
                {
                    if(Set(() => MarkDataPoints, ref markDataPoints, value)
                        && !ChartChannel.IsCharting
                        && LineSeries != null)
                    {
                        LineSeries.MarkerType = value ? MarkerType.Square : MarkerType.None;
                        LineSeries.MarkerStroke = OxyColors.Black;
                        LineSeries.MarkerSize = 3;
                        LineSeries.PlotModel.InvalidatePlot(false);
                    }
                }
            }

            /// <summary>
            /// Lazy view of the newest points. For example, with a capacity of 20000 and 25000
            /// stored points it skips 5000 and takes the last 20000. Callers materialize it with
            /// ToList under dataLock.
            /// </summary>
            public IEnumerable<IDataPointProvider> RealtimeDataPoints
            {
                get
                {
                    if (DataPoints.Count < realtimeCapacity)
                    {
                        return DataPoints;
                    }
                    else
                    {
                        return DataPoints.Skip(DataPoints.Count - realtimeCapacity).Take(realtimeCapacity);
                    }
                }
            }
            /// <summary>
            /// Keeps every received point, including NaN separators and root points; only
            /// RealtimeDataPoints is trimmed.
            /// </summary>
            public List<IDataPointProvider> DataPoints { get; private set; }
            /// <summary>
            /// The parent's ItemVM_PropertyChanged reacts to this property's change notification to
            /// keep IncludedChannels in step, so the flag must change through this setter.
            /// </summary>
            public bool IncludeInChart
            {
                get
                {
                    return includeInChart;
                }
                set
                {
                    if (Set(() => IncludeInChart, ref includeInChart, value))
                    {
                        if (value == true)
                        {
                            // Include the channel in the chart
                            ChartChannel = new ChartChannel(Channel);
                            ChartChannel.MeasurementsAvailable += ChartChannel_MeasurementsAvailable;

                            // There is no existing line color, so assign the next default line color
                            if (LineColor == default(Color))
                            {
                                LineColor = GetNextDefaultColor();
                            }
                        }
                        else
                        {
                            // Remove channel from the chart, and stop listening to updates

                            // Note - ChartChannel is accessed by ChartChannel_MeasurementsAvailable
                            // so we need to ensure it is still available for any threads still 
                            // working on this event if its event fires.
                            var tmpChannel = ChartChannel;
                            ChartChannel = null;

                            if (tmpChannel != null)
                            {
                                tmpChannel.MeasurementsAvailable -= ChartChannel_MeasurementsAvailable;
                            }
                        }
                    }
                }
            }
            #endregion

            #region Methods
            /// <summary>
            /// Requires ChartChannel and LineSeries to be set. On a first start the last known
            /// measurement is added as a root point so the line has an anchor. The final assignment
            /// also covers restarts, switching the series from the full history shown after
            /// StopCharting back to the trimmed realtime window.
            /// </summary>
            public void StartCharting()
            {
                ChartChannel.StartCharting();
                // Root the plot by adding an initial point
                // taken from the last measurement of the channel.
                if(!DataPoints.Any())
                {
                    AddDataPoints(new List<IDataPointProvider>{new MeasurementDataPoint(ChartChannel.LastMeasurement)});
                }

                lock (dataLock)
                {
                    LineSeries.ItemsSource = RealtimeDataPoints.ToList();
                }
            }
            /// <summary>
            /// The timestamp spreading only covers points after the last NaN separator, which is
            /// the run just recorded. Without a separator, FindLastIndex gives -1 and the run
            /// starts at index 0. For example, with a separator at index 9, 15 points in total, and
            /// a run running from t0 to t0+10s, sizeInterp is 5 and delta is 2s, so the points
            /// become t0, t0+2s, t0+4s, t0+6s and t0+8s.
            /// </summary>
            public void StopCharting()
            {
                ChartChannel.StopCharting();

                var sensorChannel = Channel as SensorChannel;
                // Interpolate the data for the sensors to display a plot over the entire time range
                if (DataPoints.Any() && sensorChannel != null)
                {
                    // This only applies to sensors without a polling rate.
                    if(!sensorChannel.Configuration.PollingRate.HasValue)
                    {
                        // Reopen the last 'connection' for the sensor
                        int lastIndex = DataPoints.FindLastIndex(d => Double.IsNaN(d.GetDataPoint().X));
                        int startIndex = lastIndex + 1;

                        if (startIndex < DataPoints.Count)
                        {
                            int sizeInterp = DataPoints.Count - startIndex;

                            DateTime sampleTime = DateTimeAxis.ToDateTime(DataPoints[startIndex].GetDataPoint().X);
                            TimeSpan span = DateTimeAxis.ToDateTime(DataPoints.Last().GetDataPoint().X).Subtract(sampleTime);
                            TimeSpan delta = TimeSpan.FromTicks(span.Ticks / sizeInterp);

                            while (startIndex < DataPoints.Count)
                            {
                                DataPoints[startIndex] = new MeasurementDataPoint(DateTimeAxis.ToDouble(sampleTime), DataPoints[startIndex].GetDataPoint().Y);
                                sampleTime += delta;
                                ++startIndex;
                            }
                        }
                    }
                }

                // Add a NaN tracking point so the recorded runs remain separate lines
                AddDataPoints(new List<IDataPointProvider> { new MeasurementDataPoint(null) });

                LineSeries.ItemsSource = DataPoints;
                
                // Restores markers the user asked for, which AddDataPoints just removed.
                if(MarkDataPoints)
                {
                    LineSeries.MarkerSize = 3;
                    LineSeries.MarkerStroke = OxyPlot.OxyColors.Black;
                    LineSeries.MarkerType = MarkerType.Square;
                }
            }

            /// <summary>
            /// Runs on whatever thread raises the event; the conversion happens outside the lock
            /// and only the append is serialized.
            /// </summary>
            private void ChartChannel_MeasurementsAvailable(object sender, MeasurementsAvailableEventArgs e)
            {
                var points = e.Measurements.Select(m => new MeasurementDataPoint(m)).Cast<IDataPointProvider>().ToList();
                AddDataPoints(points);
            }
            /// <summary>
            /// A single stored point is drawn as a circle marker because a lone point draws no
            /// visible line; from two points on, markers are removed. ItemsSource is replaced with
            /// a copied list, so rendering enumerates a snapshot rather than the list this lock
            /// protects.
            /// </summary>
            public void AddDataPoints(List<IDataPointProvider> data)
            {
                lock (dataLock)
                {
                    DataPoints.AddRange(data);
                    // Make root point a marker
                    if (DataPoints.Count == 1)
                    {
                        LineSeries.MarkerType = MarkerType.Circle;
                        LineSeries.MarkerFill = LineSeries.Color;
                        LineSeries.MarkerSize = 3;
                    }
                    else
                    {
                        // Markers only valid for n = 1 data points
                        LineSeries.MarkerType = MarkerType.None;
                        LineSeries.MarkerFill = new OxyColor();
                        LineSeries.MarkerSize = 0;
                    }
                    LineSeries.ItemsSource = RealtimeDataPoints.ToList();
                }
            }
            /// <summary>
            /// The dialog opens on the current color with custom colors from Settings; on OK both
            /// the new line color and any edited custom colors are written back.
            /// </summary>
            private void SelectLineColorCommand_Executed()
            {
                WinForms.ColorDialog dlg = new WinForms.ColorDialog();
                dlg.Color = System.Drawing.Color.FromArgb(LineColor.A, LineColor.R, LineColor.G, LineColor.B);
                dlg.FullOpen = true;
                dlg.SolidColorOnly = true;
                dlg.CustomColors = Settings.Default.ChartingCustomColors;

                if (dlg.ShowDialog(Application.Current.MainWindow) == WinForms.DialogResult.OK)
                {
                    LineColor = Color.FromArgb(dlg.Color.A, dlg.Color.R, dlg.Color.G, dlg.Color.B);
                    Settings.Default.ChartingCustomColors = dlg.CustomColors;
                }
            }
            #endregion
        }

        /// <summary>
        /// The commands' CanExecute predicates read state that changes on other threads and through
        /// axis events, which is why the axis handlers call
        /// CommandManager.InvalidateRequerySuggested.
        /// </summary>
        public ChannelChartViewModel(ChannelManager channelManager)
        {
            this.channelManager = channelManager;

            Channels = new ObservableCollection<ChannelChartItemViewModel>();
            IncludedChannels = new ObservableCollection<ChannelChartItemViewModel>();
            YAxes = new ObservableCollection<AxisViewModel>();
            YAxes.CollectionChanged += YAxes_CollectionChanged;

            // These three commands share one predicate, so the set of channels can only change
            // while no PlotModel exists, that is, before the first start or after ResetChart.
            AddRemoveChannelCommand = new RelayCommand(() => { }, AddRemoveChannelCommand_CanExecute);

            IncludeAllChannelsInChartCommand = new RelayCommand(() =>
            {
                Channels.ToList().ForEach(ch => ch.IncludeInChart = true);
            }, AddRemoveChannelCommand_CanExecute);

            RemoveAllChannelsFromChartCommand = new RelayCommand(() =>
            {
                Channels.ToList().ForEach(ch => ch.IncludeInChart = false);
            }, AddRemoveChannelCommand_CanExecute);

            // At least one channel must be included, since StartCharting_Executed builds series
            // only from IncludedChannels.
            StartChartingCommand = new RelayCommand(StartCharting_Executed, () =>
            {
                return Channels.Any(ch => ch.IncludeInChart == true) && IsCharting == false;
            });

            StopChartingCommand = new RelayCommand(StopCharting_Executed, () =>
            {
                return IsCharting == true;
            });

            // Enabled only after the user has panned or zoomed an axis.
            ResetAxesCommand = new RelayCommand(ResetAxesCommand_Executed, () =>
            {
                return PlotModel != null && (xAxisChanged || yAxisChanged);
            });

            AddYAxisCommand = new RelayCommand(AddYAxisCommand_Executed);

            // At least one y-axis must always remain.
            DeleteYAxisCommand = new RelayCommand<AxisViewModel>(DeleteYAxisCommand_Executed, (axis) =>
            {
                return axis != null && YAxes.Count > 1;
            });

            SaveChartImageCommand = new RelayCommand(SaveChartImage_Executed, () =>
                {
                    return PlotModel != null;
                });

            SaveChartDataCommand = new RelayCommand(SaveChartData_Executed, () =>
                {
                    return false;
                });

            // Enabled only when some included channel holds data.
            ClearDataCommand = new RelayCommand(ClearData_Executed, () =>
            {
                return Channels.Any(ch => ch.IncludeInChart == true && ch.DataPoints.Any());
            });

            ResetChartCommand = new RelayCommand(ResetChart_Executed, () =>
            {
                return PlotModel != null;
            });

            this.channelManager.Channels.CollectionChanged += Channels_CollectionChanged;
        }

        /// <summary>
        /// Removals are handled before additions, so a Replace change both drops the old item and
        /// adds a new one. Removed items are unsubscribed and taken out of both collections.
        /// </summary>
        void Channels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.OldItems != null)
            {
                foreach (var ch in e.OldItems.Cast<Channel>())
                {
                    // Cleanup the items that were removed
                    Channels.Where(vm => vm.Channel == ch).ToList().ForEach(vm =>
                    {
                        vm.PropertyChanged -= ItemVM_PropertyChanged;
                        Channels.Remove(vm);
                        IncludedChannels.Remove(vm);
                    });
                }
            }

            if(e.NewItems != null)
            {
                foreach (var ch in e.NewItems.Cast<Channel>())
                {
                    ChannelChartItemViewModel vm = new ChannelChartItemViewModel(ch);
                    vm.PropertyChanged += ItemVM_PropertyChanged;
                    Channels.Add(vm);
                }
            }
        }

        /// <summary>
        /// IncludedChannels keeps the order in which channels were switched on, and
        /// StartCharting_Executed relies on that order to assign axis sides, tiers and default
        /// colors.
        /// </summary>
        void ItemVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var itemVm = sender as ChannelChartItemViewModel;
            if(itemVm != null)
            {
                if(e.PropertyName == "IncludeInChart")
                {
                    if(itemVm.IncludeInChart)
                        IncludedChannels.Add(itemVm);
                    else
                        IncludedChannels.Remove(itemVm);
                }
            }
        }

        public ObservableCollection<ChannelChartItemViewModel> Channels { get; private set; }
        public ObservableCollection<ChannelChartItemViewModel> IncludedChannels { get; private set; }
        public ObservableCollection<AxisViewModel> YAxes { get; private set; }
        public bool IsCharting
        {
            get
            {
                return isCharting;
            }

            set
            {
                Set(() => IsCharting, ref isCharting, value);
            }
        }

        public PlotModel PlotModel
        {
            get
            {
                return plotModel;
            }
            private set
            {
                Set(() => PlotModel, ref plotModel, value);
            }
        }

        public Dictionary<string, TimeSpan> ChartWindowSizes { get { return chartWindowSizes; } }
        public Dictionary<string, AxisPosition> ValidAxisPositions { get { return validAxisPositions; } }

        /// <summary>
        /// A new width discards any user zoom or pan on the time axis before the window is
        /// recomputed.
        /// </summary>
        public TimeSpan ChartWindowSize
        {
            get
            {
                return chartWindowSize;
            }

            set
            {
                if (Set(() => ChartWindowSize, ref chartWindowSize, value))
                {
                    if (xAxis != null)
                    {
                        xAxis.Reset();
                    }
                    UpdateChartWindow();
                }
            }
        }

        /// <summary>
        /// Turning cumulative on sets both x bounds to NaN so the axis fits all data; turning it
        /// off lets UpdateChartWindow restore the sliding window.
        /// </summary>
        public bool CumulativeChart
        {
            get
            {
                return cumulativeChart;
            }

            set
            {
                if(Set(() => CumulativeChart, ref cumulativeChart, value))
                {
                    if (PlotModel != null)
                    {
                        if (CumulativeChart)
                        {
                            xAxis.Minimum = double.NaN;
                            xAxis.Maximum = double.NaN;
                        }
                        xAxis.Reset();
                        UpdateChartWindow();
                    }
                }
            }
        }

        /// <summary>
        /// Null before a chart exists or before OxyPlot has computed an actual range;
        /// SaveChartImage_Executed puts these values in the exported title.
        /// </summary>
        public DateTime? ChartWindowStart
        {
            get
            {
                if (xAxis == null || double.IsNaN(xAxis.ActualMinimum))
                {
                    return null;
                }
                return DateTimeAxis.ToDateTime(xAxis.ActualMinimum);
            }
        }

        public DateTime? ChartWindowEnd
        {
            get
            {
                if (xAxis == null || double.IsNaN(xAxis.ActualMaximum))
                {
                    return null;
                }
                return DateTimeAxis.ToDateTime(xAxis.ActualMaximum);
            }
        }
        #region Commands

        public ICommand AddRemoveChannelCommand { get; private set; }
        public ICommand IncludeAllChannelsInChartCommand { get; private set; }
        public ICommand RemoveAllChannelsFromChartCommand { get; private set; }
        public ICommand StartChartingCommand { get; private set; }
        public ICommand StopChartingCommand { get; private set; }
        public ICommand ResetAxesCommand { get; private set; }
        public ICommand AddYAxisCommand { get; private set; }
        public ICommand DeleteYAxisCommand { get; private set; }
        public ICommand SaveChartImageCommand { get; private set; }
        public ICommand SaveChartDataCommand { get; private set; }
        public ICommand ClearDataCommand { get; private set; }
        public ICommand ResetChartCommand { get; private set; }
        #endregion

        private bool AddRemoveChannelCommand_CanExecute()
        {
            return isCharting == false && PlotModel == null;
        }
        /// <summary>
        /// Axes are matched by unit title. For included channels with units V, A, V in that order,
        /// V gets a Left axis at tier 0, A a Right axis at tier 0 (which moves the next new axis to
        /// tier 1), and the second V reuses the first axis. The lookup sees axes created earlier in
        /// this loop because YAxes.Add triggers YAxes_CollectionChanged, which adds them to
        /// PlotModel now that it exists.
        /// </summary>
        private void StartCharting_Executed()
        {
            IsCharting = true;

            // Starting a new chart
            if (PlotModel == null)
            {
                PlotModel = new PlotModel();
                PlotModel.Legends.Add(new Legend());
                PlotModel.IsLegendVisible = false;

                xAxis = new OxyPlot.Axes.DateTimeAxis { Position = OxyPlot.Axes.AxisPosition.Bottom, IntervalType = OxyPlot.Axes.DateTimeIntervalType.Auto };
                xAxis.AxisChanged += (s, e) =>
                {
                    xAxisChanged = e.ChangeType == AxisChangeTypes.Pan || e.ChangeType == AxisChangeTypes.Zoom;
                    CommandManager.InvalidateRequerySuggested();
                };
                xAxis.Key = "time";
                UpdateChartWindow();

                this.PlotModel.Axes.Add(xAxis);

                // Axes created before the PlotModel existed were not added by
                // YAxes_CollectionChanged, so they are added here.
                YAxes.Select(a => a.Axis).ToList().ForEach(a =>
                    this.PlotModel.Axes.Add(a));

                bool left = false;
                int tierCounter = 0;
                foreach (var item in IncludedChannels)
                {
                    var yTitle = item.Channel.ChannelUnitAbbreviation;
                    var yAxis = PlotModel.Axes.FirstOrDefault(a => a.Title == yTitle) as OxyPlot.Axes.LinearAxis;
                  
                    if (yAxis == null)
                    {
                        // The flag named left is used as it stands: while it is false a new axis
                        // goes on the Left side, and while it is true on the Right.
                        yAxis = new LinearAxis { Position = left ? AxisPosition.Right : AxisPosition.Left, Title = yTitle };
                        yAxis.Key = yTitle;
                        yAxis.PositionTier = tierCounter;

                        YAxes.Add(new AxisViewModel(yAxis));

                        left = !left;
                        if (left == false)
                        {
                            tierCounter += 1;
                        }
                    }

                    // Uses the same wraparound as GetNextDefaultColor for items that still have no
                    // color.
                    if (item.LineColor == default(Color))
                    {
                        if (colorIndex >= defaultColors.Length) colorIndex = 0;
                        item.LineColor = defaultColors[colorIndex++];
                    }
                    // The series must be set before YAxisKey, whose setter dereferences
                    // LineSeries.
                    item.LineSeries = new LineSeries { Color = OxyColor.FromArgb(item.LineColor.A, item.LineColor.R, item.LineColor.G, item.LineColor.B), StrokeThickness = 1 };

                    // For example, 3 decimal places give "0.000"; a negative setting is clamped to
                    // 0 and gives "0.".
                    string fmt = "0." + new string('0', Math.Max(0, item.Channel.Configuration.NumberOfDecimalPlaces));

                    // In OxyPlot's tracker format for line series, {0} is the series title, {2}
                    // the x value and {4} the y value.
                    item.LineSeries.TrackerFormatString = "{0}\r\n" + yTitle + ": {4:" + fmt + "}\r\n" + "Time: {2:d} {2:hh:mm:ss.fff tt}\r\n";
                    item.YAxisKey = yTitle;
                    item.LineSeries.XAxisKey = "time";
                    this.PlotModel.Series.Add(item.LineSeries);

                    item.StartCharting();
                }
            }
            // Chart previously stopped and we are starting it again with all channels included
            else
            {
                foreach (var item in IncludedChannels)
                {
                    item.StartCharting();
                }
            }

            UpdateChartWindow();
            
            // First tick after 100 ms; the callback sets every later interval itself.
            updatePlotTimer = new Timer(UpdatePlotTimer_Callback, null, 100, Timeout.Infinite);
            
            NativeMethods.KeepSystemActive();
        }
        /// <summary>
        /// IsCharting is cleared first, so a callback already running does not re-arm the timer,
        /// and the pending tick is then cancelled. The full redraw shows the history each item
        /// exposed in StopCharting.
        /// </summary>
        private void StopCharting_Executed()
        {
            IsCharting = false;
            foreach (var item in IncludedChannels)
            {
                item.StopCharting();
            }
            updatePlotTimer.Change(Timeout.Infinite, Timeout.Infinite);
            UpdatePlotTimer_Callback(null);
            PlotModel.InvalidatePlot(true);
            NativeMethods.ReleaseSystemIdleTimers();
        }

        /// <summary>
        /// Both a 1920x1080 PNG and a 1440x810 SVG are rendered to temporary files before the save
        /// dialog opens. The PlotModel is temporarily given a visible legend, a title, larger fonts
        /// and suffixed series titles, and these are undone after rendering; the axis fonts are set
        /// back to 12 rather than to their earlier values.
        /// </summary>
        private void SaveChartImage_Executed()
        {
            string tempImagePath = System.IO.Path.GetTempFileName();
            string tempSVGPath = System.IO.Path.GetTempFileName();
            try
            {
                // Temporarily enable the legend for the exported image
                double legendFontSize = PlotModel.Legends[0].LegendFontSize;
                PlotModel.IsLegendVisible = true;
                PlotModel.Title = String.Format("USBH Application - {0:F} to {1:F}", ChartWindowStart, ChartWindowEnd);
                // Increase the font size so it's more legible
                PlotModel.Legends[0].LegendFontSize = 18;
                PlotModel.Axes.ToList().ForEach(a => a.FontSize = 15);

                foreach (ChannelChartItemViewModel item in IncludedChannels)
                {
                    var series = item.LineSeries;
                    // For example, a series titled "Tank" on the axis keyed "kPa" becomes "Tank -
                    // kPa"; the loop after the exports cuts it back at the last " - ".
                    series.Title += " - " + item.YAxisKey;
                }
                using (FileStream fs = File.Create(tempImagePath))
                {
                    // Whiten only the exported image
                    OxyColor background = PlotModel.Background;
                    // The original background is restored immediately after rendering, so only the
                    // exported image is white.
                    PlotModel.Background = OxyColors.White;
                    BitmapSource bitmap = new OxyPlot.Wpf.PngExporter { Width = 1920, Height = 1080, Resolution = 96 }.ExportToBitmap(PlotModel);
                    PlotModel.Background = background;
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    encoder.Save(fs);
                }

                    // Restore the font size
                    PlotModel.Legends[0].LegendFontSize = legendFontSize;
                    PlotModel.Axes.ToList().ForEach(a => a.FontSize = 12);
                
                using(FileStream fs = File.Create(tempSVGPath))
                {
                    // We do not want to render onto screen so a native render context must
                    // be used, which can operate on IRenderContexts
                    var renderContext = new OxyPlot.Wpf.CanvasRenderContext(null);
                    renderContext.RendersToScreen = false;
                    
                    // Export the PlotModel onto the stream using the native render context (Scalable Vector Graphic)
                    OxyPlot.SvgExporter.Export(PlotModel, fs, 
                        1440, 810,
                        true, // is document
                        renderContext);
           
                    renderContext.CleanUp();
                }

                PlotModel.IsLegendVisible = false;
                PlotModel.Title = string.Empty;

                foreach (ChannelChartItemViewModel item in IncludedChannels)
                {
                    var series = item.LineSeries;
                    int index = series.Title.LastIndexOf(" - ");
                    series.Title = series.Title.Remove(index, series.Title.Length - index);
                }
                // The chosen extension is compared case-insensitively; any extension other than
                // .png or .svg copies nothing.
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "PNG Image (*.png)|*.png|Vector Graphic (*.svg)|*.svg";
                dlg.FileName = GenerateDefaultImageFileName();
                if (dlg.ShowDialog(Application.Current.MainWindow) == true)
                {
                    try
                    {
                        if (Path.GetExtension(dlg.FileName).ToUpperInvariant() == ".PNG")
                        {
                            File.Copy(tempImagePath, dlg.FileName, true);
                        }
                        else if (Path.GetExtension(dlg.FileName).ToUpperInvariant() == ".SVG")
                        {
                            File.Copy(tempSVGPath, dlg.FileName, true);
                        }
                    }
                    catch (IOException)
                    {
                        MessageBox.Show("There was an error saving the image file. Please make sure you " +
                            "can write to the selected file location", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        MessageBox.Show("There was an error saving the image file. Please make sure you " +
                            "can write to the selected file location", "File Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            finally
            {
                // Clean up the temporary files that we created on disk
                try
                {
                    File.Delete(tempImagePath);
                    File.Delete(tempSVGPath);
                }
                catch
                {
                    // Ignore any errors because the file may be currently being used
                    // by a file manager and cannot be deleted
                }
            }
        }
        /// <summary>
        /// With exactly one included channel, its title replaces the generic prefix. The timestamp
        /// uses a 24-hour hour and no colons, which are not valid in Windows file names.
        /// </summary>
        private string GenerateDefaultImageFileName()
        {
            string defaultName = string.Format("USBH Chart {0:yyyy-MM-dd HHmmss}", DateTime.Now);
            if (IncludedChannels.Count == 1)
            {
                var item = IncludedChannels[0];
                defaultName = string.Format("{0} {1:yyyy-MM-dd HHmmss}", item.Channel.Configuration.Title, DateTime.Now);
            }
            return defaultName;
        }

        private void SaveChartData_Executed()
        {
        }
        /// <summary>
        /// Both the stored history and the series' own point list are cleared under each item's
        /// lock. While charting, each line is re-seeded with its last measurement so it restarts
        /// with a root marker.
        /// </summary>
        private void ClearData_Executed()
        {
            if (MessageBox.Show("This will discard all graph data.", "Clear All Graph Data?", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                foreach (ChannelChartItemViewModel item in IncludedChannels)
                {
                    lock (item.dataLock)
                    {
                        item.DataPoints.Clear();
                        item.LineSeries.Points.Clear();
                    }
                }

                if (IsCharting)
                {
                    foreach(var item in IncludedChannels)
                    {
                        item.AddDataPoints(new List<IDataPointProvider> { new ChannelChartItemViewModel.MeasurementDataPoint(item.ChartChannel.LastMeasurement) });
                    }
                }

                UpdateChartWindow();
            }
        }
        /// <summary>
        /// The charting stop and the timer cancellation come first, so no callback touches the
        /// PlotModel while it is torn down. YAxes is cleared after PlotModel becomes null, so
        /// YAxes_CollectionChanged does nothing. Line colors stay on the items, and the add and
        /// remove commands become available again.
        /// </summary>
        private void ResetChart_Executed()
        {
            if (MessageBox.Show("This will discard all graph data, settings, and channels.", "Reset Graph Settings?", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                if (IsCharting)
                {
                    StopCharting_Executed();
                }
                updatePlotTimer.Change(Timeout.Infinite, Timeout.Infinite);

                if (PlotModel != null)
                {
                    PlotModel.Series.Clear();
                    PlotModel.Axes.Clear();
                    PlotModel.PlotView.InvalidatePlot(true);
                    PlotModel = null;
                }
                YAxes.Clear();
                
                IncludedChannels.Clear();
                foreach (ChannelChartItemViewModel item in Channels)
                {
                    item.IncludeInChart = false;
                    item.DataPoints.Clear();
                }
                IsCharting = false;
            }
        }
        /// <summary>
        /// Only redraws while a view is attached. The next interval depends on the points currently
        /// displayed: for example, two channels at the 20000 cap sum to 40000, above 30000, so the
        /// timer waits 250 ms instead of 50 ms.
        /// </summary>
        private void UpdatePlotTimer_Callback(object state)
        {
            if (IsCharting)
            {
                if (PlotModel.PlotView != null)
                {
                    UpdateChartWindow();
                }
                var numPoints = IncludedChannels.Sum(c => Math.Min(c.DataPoints.Count, c.RealtimeCapacity));
                int nextTime = numPoints > 30000 ? 250 : 50;
                updatePlotTimer.Change(nextTime, Timeout.Infinite);
            }
        }

        /// <summary>
        /// The sliding window is used unless cumulative mode is on and some channel has more than
        /// one point. The right edge is the maximum over channels. For example, with a 10 s window
        /// and a single point at time t, the edge is t + 5 s and the minimum t - 5 s, centring that
        /// point. A channel ending in its NaN separator uses the point before it. A channel with no
        /// points uses the current time.
        /// </summary>
        private void UpdateChartWindow()
        {
            if (PlotModel != null)
            {
                if (IncludedChannels.Any())
                {
                    // Prevent empty series from infecting the maximum value with NaN which cause no data to be shown
                    // Only do this if cumulative isn't enabled, since we can just use NaN on both max and min
                    if (!(IncludedChannels.Any(ch => ch.DataPoints.Count > 1) && CumulativeChart))
                    {
                        xAxis.Maximum = IncludedChannels.Select(ch =>
                            {
                                double value;
                                if (ch.DataPoints.Count > 1) // More than just the tracking NaN point
                                {
                                    value = ch.LineSeries.ItemsSource.Cast<IDataPointProvider>().Last().GetDataPoint().X;
                                }
                                else if (ch.DataPoints.Count == 1) // Just one point at the start, offset the center of window by half the chart window size
                                {
                                    value = ch.LineSeries.ItemsSource.Cast<IDataPointProvider>().Last().GetDataPoint().X + ChartWindowSize.TotalDays/2.0;
                                }
                                else  // No points plotted at all, position with respect to current time
                                {
                                    value = DateTimeAxis.ToDouble(DateTime.Now);
                                }

                                // If the latest point was NaN (tracking point), use the previous point to get the right hand side of the data
                                if(Double.IsNaN(value) && ch.DataPoints.Count> 1)
                                {
                                    // Skip the trailing NaN point
                                    value = ch.LineSeries.ItemsSource.Cast<IDataPointProvider>().Reverse().Skip(1).First().GetDataPoint().X;
                                }
                                return value;
                            }).Max();
                        xAxis.Minimum = xAxis.Maximum - ChartWindowSize.TotalDays;
                    }
                    else if (CumulativeChart)
                    {
                        xAxis.Minimum = Double.NaN;
                        xAxis.Maximum = Double.NaN;
                    }
                }
                // Coalesce pending plot refreshes into a single background dispatch
                alreadyEnqueued = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(InvalidatePlot), DispatcherPriority.Background);
                RaisePropertyChanged(() => ChartWindowStart);
                RaisePropertyChanged(() => ChartWindowEnd);
            }
        }
        private void InvalidatePlot()
        {
            if (alreadyEnqueued)
            {
                if (PlotModel != null)
                {
                    PlotModel.InvalidatePlot(true);
                }
                alreadyEnqueued = false;
            }
        }

        /// <summary>
        /// A zoom or pan on any y-axis sets the flag, and later changes never clear it.
        /// </summary>
        private void YAxis_AxisChanged(object sender, AxisChangedEventArgs e)
        {
            yAxisChanged = yAxisChanged || (e.ChangeType == AxisChangeTypes.Zoom || e.ChangeType == AxisChangeTypes.Pan);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Kept in step only while a PlotModel exists. Each axis added is hooked to
        /// YAxis_AxisChanged and each axis removed is unhooked, and the window is recomputed
        /// afterwards.
        /// </summary>
        private void YAxes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (PlotModel != null)
            {
                if (e.OldItems != null)
                {
                    foreach (var axis in e.OldItems.Cast<AxisViewModel>())
                    {
                        axis.Axis.AxisChanged -= YAxis_AxisChanged;
                        PlotModel.Axes.Remove(axis.Axis);
                    }
                }

                if (e.NewItems != null)
                {
                    foreach (var axis in e.NewItems.Cast<AxisViewModel>())
                    {
                        axis.Axis.AxisChanged += YAxis_AxisChanged;
                        PlotModel.Axes.Add(axis.Axis);
                    }
                }
                UpdateChartWindow();
            }
        }
        /// <summary>
        /// Every axis drops the user's zoom and pan, and UpdateChartWindow then reapplies the
        /// sliding-window limits to the time axis.
        /// </summary>
        private void ResetAxesCommand_Executed()
        {
            foreach (var axis in PlotModel.Axes)
            {
                axis.Reset();
            }

            yAxisChanged = false;
            xAxisChanged = false;
            CommandManager.InvalidateRequerySuggested();
            UpdateChartWindow();
        }
        private void AddYAxisCommand_Executed()
        {
            AxisViewModel newAxis = new AxisViewModel();
            YAxes.Add(newAxis);
        }
        private void DeleteYAxisCommand_Executed(AxisViewModel axis)
        {
            YAxes.Remove(axis);
        }
        /// <summary>
        /// Used when a channel is first included. For example, after 15 calls colorIndex equals the
        /// array length, so the 16th call resets it and returns Red.
        /// </summary>
        private static Color GetNextDefaultColor()
        {
            if (colorIndex >= defaultColors.Length)
            {
                colorIndex = 0;
            }
            return defaultColors[colorIndex++];
        }

    }
}
