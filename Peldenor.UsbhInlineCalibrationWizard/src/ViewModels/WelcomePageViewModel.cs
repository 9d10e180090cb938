/*
 * Drives the wizard's first page: finding inline sensors, choosing one and loading its
 * configuration. Construction starts detection on a background task. When the result lands in
 * DetectedInlineSensors, its setter refreshes the welcome text and preselects a sensor: the one
 * whose serial number is the first command-line argument, otherwise the first one found. It then
 * starts reading that sensor's configuration. A later change through the overridden
 * SelectedInlineSensor starts a fresh read. Both background tasks set the shared IsBusy flag,
 * which disables DetectSensorsCommand while they run, and IsValid reports true only once a sensor
 * is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Peldenor.UsbhInlineCalibrationWizard.Services;
using Peldenor.UsbhInlineCalibrationWizard.Resources;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
    public class WelcomePageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Supplied by the constructor and called from the background tasks for detection and
        /// configuration reads.
        /// </summary>
        IUsbhInlineService inlineService;

        public WelcomePageViewModel(IUsbhInlineService inlineService)
        {
            DisplayName = Strings.WelcomePageTitle;

            this.inlineService = inlineService;
            // This only queues the detection task, so the sensor list and the preselection arrive
            // later through the DetectedInlineSensors setter.
            ExecuteDetectSensorsCommand();
        }

        /// <summary>
        /// Until detection has produced a list, only the selection prompt is shown. Otherwise a
        /// count-specific format and a prompt are joined by a newline and formatted with the count
        /// as argument 0. A count of 1 picks the single-sensor format, 0 picks the no-sensor format
        /// with the attach prompt, and 3 keeps the plural format with the select prompt.
        /// </summary>
        public String WelcomeMessage
        {
            get
            {
                if (DetectedInlineSensors == null)
                {
                    return Strings.SelectSensorPrompt;
                }
                else
                {
                    String formatSensorsReadString = Strings.SensorsDetectedFormat;
                    String sensorPromptString = Strings.SelectSensorPrompt;

                    if (DetectedInlineSensors.Count == 1)
                    {
                        formatSensorsReadString = Strings.OneSensorDetectedFormat;
                    }
                    else if (DetectedInlineSensors.Count == 0)
                    {
                        formatSensorsReadString = Strings.NoSensorsDetectedFormat;
                        sensorPromptString = Strings.AttachSensorPrompt;
                    }
                    return String.Format(formatSensorsReadString + Environment.NewLine + sensorPromptString,
                        DetectedInlineSensors.Count);
                }
            }
        }

        public List<DetectedSensorInfo> DetectedInlineSensors
        {
            get { return detectedInlineSensors; }
            set
            {
                // Set returns false when the same list is assigned again, so that assignment
                // triggers neither the message refresh nor a new selection.
                if (Set(() => DetectedInlineSensors, ref detectedInlineSensors, value))
                {
                    RaisePropertyChanged(() => WelcomeMessage);

                    if (DetectedInlineSensors != null)
                    {
                        // Index 0 is the program path, so args[1] is the first real argument,
                        // matched against serial numbers. If it names no detected sensor, the
                        // selection becomes null and no read starts.
                        String[] args = Environment.GetCommandLineArgs();

                        DetectedSensorInfo sensor = null;

                        if (args.Length > 1)
                        {
                            sensor = DetectedInlineSensors.FirstOrDefault(s => s.SerialNumber == args[1]);
                        }
                        else
                        {
                            sensor = DetectedInlineSensors.FirstOrDefault();
                        }

                        // Assigning through base skips the override below, so the configuration
                        // read is started only once, right here.
                        base.SelectedInlineSensor = sensor;

                        if (SelectedInlineSensor != null)
                        {
                            // No scheduler is passed, and this code runs inside the detection
                            // task, so the continuation is not on the UI thread. The message box
                            // is therefore posted to the dispatcher, while the selection and
                            // configuration are reset directly.
                            ReadSelectedSensorConfiguration().ContinueWith(
                                (tt) =>
                                {
                                    if (tt.Exception != null)
                                    {
                                        // The faulted task's AggregateException wraps the
                                        // service's exception, and that inner message is what the
                                        // user sees.
                                        String message = tt.Exception.InnerException.Message;
                                        base.SelectedInlineSensor = null;
                                        SensorConfiguration = null;
                                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                        {
                                            MessageBox.Show(Application.Current.MainWindow,
                                                Strings.ReadingSetupErrorMessage + ":" + Environment.NewLine + message,
                                                Strings.ReadingSetupErrorMessageTitle, MessageBoxButton.OK,
                                                MessageBoxImage.Stop, MessageBoxResult.OK);
                                        }));
                                    }
                                    else
                                    {
                                        SensorConfiguration = tt.Result;
                                    }
                                });
                        }
                    }
                }
            }
        }
        private List<DetectedSensorInfo> detectedInlineSensors;

        /// <summary>
        /// The equality guard keeps a repeat assignment of the same sensor from starting another
        /// read. A non-null sensor starts a configuration read, and clearing the selection also
        /// clears the configuration.
        /// </summary>
        public override DetectedSensorInfo SelectedInlineSensor
        {
            get { return base.SelectedInlineSensor; }
            set
            {
                if (!object.Equals(base.SelectedInlineSensor, value))
                {
                    base.SelectedInlineSensor = value;

                    if (SelectedInlineSensor != null)
                    {
                        // This continuation runs on the synchronization context of the thread that
                        // set the property, so it shows the message box and resets state directly.
                        // A failure clears the selection through this same setter, which also
                        // clears the configuration.
                        ReadSelectedSensorConfiguration().ContinueWith(
                            (tt) =>
                            {
                                if (tt.Exception != null)
                                {
                                    MessageBox.Show(Application.Current.MainWindow,
                                        Strings.ReadingSetupErrorMessage + ":" + Environment.NewLine +
                                        tt.Exception.InnerException.Message,
                                        Strings.ReadingSetupErrorMessageTitle, MessageBoxButton.OK,
                                        MessageBoxImage.Stop, MessageBoxResult.OK);
                                    SelectedInlineSensor = null;
                                    SensorConfiguration = null;
                                }
                                else
                                {
                                    SensorConfiguration = tt.Result;
                                }
                            }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                    else
                    {
                        SensorConfiguration = null;
                    }
                }
            }
        }

        public RelayCommand DetectSensorsCommand
        {
            // Created on first read. Its CanExecute is !IsBusy, and the InvalidateRequerySuggested
            // calls in the tasks make WPF ask it again when IsBusy changes.
            get { return detectSensorsCommand ?? (detectSensorsCommand = new RelayCommand(ExecuteDetectSensorsCommand, CanExecuteDetectSensorsCommand)); }
        }

        private RelayCommand detectSensorsCommand;

        /// <summary>
        /// A failed configuration read clears the selection, so the page becomes invalid again
        /// after an error.
        /// </summary>
        public override bool IsValid()
        {
            return SelectedInlineSensor != null;
        }

        private Boolean CanExecuteDetectSensorsCommand()
        {
            return !IsBusy;
        }

        private void ExecuteDetectSensorsCommand()
        {
            // Checked here and again inside the task, because IsBusy may change between queuing
            // the task and running it.
            if (CanExecuteDetectSensorsCommand())
            {
                DetectInlineSensorTask().ContinueWith(
                    (tt) =>
                    {
                        // This runs only when the task faulted (see the option below), so
                        // Exception is set. The detection error is shown in a box titled with the
                        // page name.
                        String message = tt.Exception.InnerException.Message;
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            MessageBox.Show(Application.Current.MainWindow, message, DisplayName,
                                MessageBoxButton.OK, MessageBoxImage.Stop, MessageBoxResult.OK);
                        }));
                    }, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        private Task DetectInlineSensorTask()
        {
            return Task.Factory.StartNew(
                () =>
                {
                    if (CanExecuteDetectSensorsCommand())
                    {
                        // IsBusy is set on the worker thread, and the requery is posted to the
                        // application dispatcher so WPF raises it on the UI thread.
                        IsBusy = true;

                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            CommandManager.InvalidateRequerySuggested();
                        }));

                        try
                        {
                            // ToList runs detection to completion on this worker thread. The
                            // setter then selects a sensor and may start a configuration read from
                            // here.
                            DetectedInlineSensors = inlineService.DetectSensors().ToList();
                        }
                        finally
                        {
                            // The finally block clears IsBusy even when detection throws. The
                            // exception then faults the task and reaches the continuation in
                            // ExecuteDetectSensorsCommand.
                            IsBusy = false;

                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                CommandManager.InvalidateRequerySuggested();
                            }));
                        }
                    }
                });
        }

        private Task<InlineSensorConfiguration> ReadSelectedSensorConfiguration()
        {
            return Task.Factory.StartNew(
                () =>
                {
                    // Unlike detection, there is no CanExecute check here: a read always starts
                    // and marks the page busy, which disables DetectSensorsCommand until the read
                    // ends.
                    IsBusy = true;

                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));

                    try
                    {
                        // SelectedInlineSensor is read when the task runs, not when it was queued.
                        // An exception here faults the returned task, and each caller's
                        // continuation turns it into a message.
                        return inlineService.ReadInlineSensorConfiguration(this.SelectedInlineSensor);
                    }
                    finally
                    {
                        IsBusy = false;
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            CommandManager.InvalidateRequerySuggested();
                        }));
                    }
                });
        }
    }
}
