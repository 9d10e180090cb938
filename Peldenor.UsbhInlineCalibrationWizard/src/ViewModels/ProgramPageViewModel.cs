/*
 * Writes the wizard's chosen sensor configuration to the selected inline device as soon as this
 * page becomes current. Setting IsCurrentPage to true calls ProgramSensor, which sets IsBusy and
 * starts the service's asynchronous write with a progress callback. A continuation then clears
 * IsBusy and posts a final success or error message. IsValid returns false while the write is in
 * progress. The continuation also asks WPF's command manager, through the application dispatcher,
 * to re-query command states.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Peldenor.Devices;
using Peldenor.UsbhInlineCalibrationWizard.Resources;
using Peldenor.UsbhInlineCalibrationWizard.Services;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
    public class ProgramPageViewModel : WizardPageViewModelBase
    {
        #region Class Members

        private readonly IUsbhInlineService inlineService;
        private int progressPercentage;
        private string progressMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Design-time constructor that throws outside design mode; it leaves inlineService null,
        /// so ProgramSensor does nothing on such an instance.
        /// </summary>
        internal ProgramPageViewModel()
        {
            if (!IsInDesignMode)
            {
                throw new InvalidOperationException("Must be in design mode to call this constructor.");
            }
        }

        public ProgramPageViewModel(IUsbhInlineService inlineService)
        {
            this.inlineService = inlineService;
            DisplayName = Strings.ProgramSensorPageTitle;
        }

        #endregion

        #region View Model Properties

        /// <summary>
        /// Subscribes to the is current page property to start programming when navigated to
        /// </summary>
        public override bool IsCurrentPage
        {
            get
            {
                return base.IsCurrentPage;
            }
            set
            {
                // Programming starts only when the page changes from not current to current;
                // setting true again while already current does not start a second write.
                if (base.IsCurrentPage != value)
                {
                    base.IsCurrentPage = value;

                    if (IsCurrentPage)
                    {
                        ProgramSensor();
                    }
                }
            }
        }

        #region Sensor Configuration

        public override InlineSensorConfiguration SensorConfiguration
        {
            get
            {
                return base.SensorConfiguration;
            }

            set
            {
                // object.Equals also covers null on either side, so assigning an equal
                // configuration, or null over null, leaves the base value untouched.
                if (!Equals(SensorConfiguration, value))
                {
                    base.SensorConfiguration = value;
                }
            }
        }

        #endregion

        #region Progress Percentage

        public int ProgressPercentage
        {
            get
            {
                return progressPercentage;
            }

            set
            {
                // MVVM Light's Set stores the value and raises a change notification only when the
                // new value differs from the stored one.
                Set(() => ProgressPercentage, ref progressPercentage, value);
            }
        }

        #endregion

        #region Progress Details

        public string ProgressMessage
        {
            get
            {
                return progressMessage;
            }

            set
            {
                Set(() => ProgressMessage, ref progressMessage, value);
            }
        }
        #endregion
        #endregion

        #region View Model Methods

        /// <summary>
        /// Returns the validation status of this page
        /// </summary>
        public override bool IsValid()
        {
            // IsBusy is true from the start of ProgramSensor until its continuation runs, so the
            // page stays invalid during the whole write.
            return !IsBusy;
        }

        /// <summary>
        /// tries to program the sensor config to the desired inline device.
        /// </summary>
        private void ProgramSensor()
        {
            // Null only on a design-time instance, where programming is skipped.
            if (inlineService != null)
            {
                IsBusy = true;
                inlineService.WriteInlineSensorConfiguration(SelectedInlineSensor,SensorConfiguration,
                                                             (p, s) =>
                                                             {
                                                                 // The service reports progress as a percentage and a
                                                                 // message; both are copied straight into the bound
                                                                 // properties.
                                                                 ProgressPercentage = p;
                                                                 ProgressMessage = s;

                                                                 // Blocks whichever thread invokes the callback for
                                                                 // 250 ms after each report, so every reported step
                                                                 // adds at least a quarter second to the write.
                                                                 System.Threading.Thread.Sleep(250);
                                                             }, true).ContinueWith(t =>
                                                                                       {
                                                                                           IsBusy = false;

                                                                                           // A faulted task exposes an AggregateException, and
                                                                                           // the shown message comes from its first inner
                                                                                           // exception, giving the text
                                                                                           // ProgrammingErrorMessage, then ": ", then that
                                                                                           // inner message.
                                                                                           if (t.Exception != null)
                                                                                           {
                                                                                               ProgressMessage = Strings.ProgrammingErrorMessage + ": " + t.Exception.InnerException.Message;
                                                                                           }
                                                                                           else
                                                                                           {
                                                                                               // Set to 100 here whatever the last callback
                                                                                               // reported, so the bar ends full after a successful
                                                                                               // write.
                                                                                               ProgressPercentage = 100;
                                                                                               ProgressMessage = Strings.SettingsSavedMessage;
                                                                                           }

                                                                                           // Posted to the UI dispatcher because the
                                                                                           // continuation may run on another thread, so command
                                                                                           // availability can be re-evaluated now that IsBusy
                                                                                           // is false.
                                                                                           Application.Current.Dispatcher.BeginInvoke(
                                                                                               new Action(()=>
                                                                                                          System.Windows.Input.CommandManager.InvalidateRequerySuggested()));
                                                                                       });
            }
        }
        #endregion
    }
}
