/*
 * Runs the wizard page where the user sets a sensor's two calibration points: for each, an output
 * in mV/V (or in mV divided by an excitation voltage) and the scale value it should read. Edits
 * flow from the bound properties into SensorConfiguration, which stores each output as A/D counts
 * at its gain, while lowOutputValue and highOutputValue keep the numbers as shown. In field
 * calibration the read commands take live counts through IUsbhInlineService, stepping the sensor's
 * gain down from 128 until the high scale fits, then write back the gain the sensor had stored.
 * IsValid gates the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Peldenor.Devices;
using Peldenor.UsbhInlineCalibrationWizard.Resources;
using Peldenor.UsbhInlineCalibrationWizard.Services;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
    public class OutputPageViewModel : WizardPageViewModelBase
    {
        #region Class Members

        #region Absolute Units - Note only one item in the list since we don't support KPA!

        /// <summary>
        /// Units whose values are absolute millivolts. Choosing one sets IsAbsoluteOutput, and
        /// entries are then divided by ExcitationVolts to get mV/V.
        /// </summary>
        private static readonly List<string> absoluteOutputUnits = new List<string>
        {
            "mV"
        };

        #endregion

        #region Unit of Measure Fields

        /// <summary>
        /// Copies the absolute units and adds mV/V, so the list offered is mV, then mV/V.
        /// </summary>
        private static readonly List<string> availableOutputUnitsOfMeasure = 
            new List<string>(absoluteOutputUnits) { "mV/V" };

        #endregion

        private readonly IUsbhInlineService inlineService;

        /// <summary>
        /// Starts true, so the page opens in field calibration with the prompt to press the read
        /// buttons.
        /// </summary>
        private bool isFieldCalibration = true;
        /// <summary>
        /// The outputs as displayed, in the selected unit. The configuration holds them as whole
        /// counts, so reading them back can differ by that rounding.
        /// </summary>
        private double lowOutputValue;
        private double highOutputValue;
        private string selectedOutputUnitOfMeasure;
        private bool isAbsoluteOutput;
        private double excitationVolts;
        private bool showDiagnosticInformation;
        private string calibrationNote;

        #endregion

        #region Constructors

        /// <summary>
        /// Only for the designer. At run time the service is required, so this constructor throws.
        /// </summary>
        public OutputPageViewModel()
        {
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                throw new InvalidOperationException("This constructor can only be called in design mode");
            }

            SensorConfiguration = new InlineSensorConfiguration();
        }

        /// <summary>
        /// The placeholder configuration has all counts zero, so IsValid fails until a real one is
        /// assigned or a reading is taken. It is assigned through base, which skips the override,
        /// so no unit is selected yet.
        /// </summary>
        public OutputPageViewModel(IUsbhInlineService inlineService)
        {
            this.inlineService = inlineService;

            DisplayName = Strings.EnterOutputPageTitle;
            NextButtonLabel = Strings.SaveButtonLabel;

            base.SensorConfiguration = new InlineSensorConfiguration();
        }


        #endregion

        #region View Model Properties

        #region Units of Measure

        public IEnumerable<string> AvailableOutputUnitsOfMeasure
        {
            get
            {
                return availableOutputUnitsOfMeasure;
            }
        }

        #endregion

        #region Sensor Configuration

        public override InlineSensorConfiguration SensorConfiguration
        {
            get
            {
                return base.SensorConfiguration;
            }

            set
            {
                // InlineSensorConfiguration does not override Equals, so this compares references,
                // and a Copy counts as new. The unit resets to mV/V through the fields, which
                // avoids the conversions the property setters would run.
                if (!Equals(SensorConfiguration, value))
                {
                    base.SensorConfiguration = value;
                    selectedOutputUnitOfMeasure = "mV/V";
                    isAbsoluteOutput = false;
                }

                // On every assignment the display values are reloaded from the stored counts as
                // mV/V at the configuration's own gain.
                lowOutputValue = SensorConfiguration.UserSensorLowOutputRatiometric;
                highOutputValue = SensorConfiguration.UserSensorHighOutputRatiometric;

                // These are the high counts AdjustUserCalibrationForMaxCharacters sets at 15
                // command characters (1 - 10^6), so the point was moved. The note is set here but
                // not cleared.
                if (SensorConfiguration.UserSensorHighOutputCounts == -999999)
                {
                    CalibrationNote = "Your calibration points appear to have been adjusted due to firmware limitations.";
                }

                // A null name tells bindings that every property changed.
                RaisePropertyChanged(null);
            }
        }

        #endregion

        #region Low Output

        public double LowOutputValue
        {
            get
            {
                return lowOutputValue;
            }

            set
            {
                // Set returns false for an unchanged value, so entering the same number again
                // writes nothing.
                if (Set(() => LowOutputValue, ref lowOutputValue, value))
                {
                    var ratiometricValue = LowOutputValue;

                    if (IsAbsoluteOutput)
                    {
                        // Example: 10 mV at 5 V excitation gives 2 mV/V.
                        ratiometricValue = LowOutputValue / ExcitationVolts;
                    }

                    // Stored as whole counts at the current gain. RecalculateTargetGain then
                    // restarts from gain 128 and halves while the high-scale estimate reaches its
                    // limit, re-deriving both counts so their mV/V values are kept.
                    SensorConfiguration.UserSensorLowOutputRatiometric = ratiometricValue;
                    SensorConfiguration.RecalculateTargetGain();
                    // Only SensorConfiguration is raised here, because Set has already raised
                    // LowOutputValue, which keeps the typed number.
                    RaisePropertyChanged(() => SensorConfiguration);
                }
            }
        }

        #endregion

        #region High Output

        public double HighOutputValue
        {
            get
            {
                return highOutputValue;
            }

            set
            {
                if (Set(() => HighOutputValue, ref highOutputValue, value))
                {
                    var ratiometricValue = HighOutputValue;

                    if (IsAbsoluteOutput)
                    {
                        ratiometricValue = HighOutputValue / ExcitationVolts;
                    }

                    SensorConfiguration.UserSensorHighOutputRatiometric = ratiometricValue;
                    SensorConfiguration.RecalculateTargetGain();
                    RaisePropertyChanged(() => SensorConfiguration);
                }
            }
        }

        #endregion

        #region Low Scale Reading

        public double LowOutputScaleValue
        {
            get
            {
                return SensorConfiguration.UserSensorLowOutputScaleValue;
            }

            set
            {
                // Exact comparison. Scale values are stored as given, with no rounding.
                if(SensorConfiguration.UserSensorLowOutputScaleValue != value)
                {
                    SensorConfiguration.UserSensorLowOutputScaleValue = value;
                    // The scale values set the slope of the line EstimateCountsFromScale follows,
                    // so a new one can change the gain needed at the high scale.
                    SensorConfiguration.RecalculateTargetGain();
                    RaisePropertyChanged(() => SensorConfiguration);

                    // The old error is cleared first. An out-of-range value is still stored, and
                    // only the error, which IsValid reads through Error, holds the page back.
                    ClearError(() => LowOutputScaleValue);

                    if (LowOutputScaleValue < 0)
                    {
                        AddError(() => LowOutputScaleValue, "Scale values must be greater or equal to 0.");
                    }                    
                }
            }
        }

        #endregion

        #region High Scale Reading

        public double HighOutputScaleValue
        {
            get
            {
                return SensorConfiguration.UserSensorHighOutputScaleValue;
            }

            set
            {
                if(SensorConfiguration.UserSensorHighOutputScaleValue != value)
                {
                    SensorConfiguration.UserSensorHighOutputScaleValue = value;
                    SensorConfiguration.RecalculateTargetGain();
                    RaisePropertyChanged(() => SensorConfiguration);

                    ClearError(() => HighOutputScaleValue);

                    // Only this setter compares the two scale values, so the check runs when the
                    // high value is edited.
                    if (HighOutputScaleValue < 0)
                    {
                        AddError(() => HighOutputScaleValue, "Scale values must be greater or equal to 0.");
                    }
                    else if (HighOutputScaleValue <= LowOutputScaleValue)
                    {
                        AddError(() => HighOutputScaleValue, "High scale value must be greater or equal to the low scale value.");
                    }
                }
            }
        }

        #endregion        

        #region Selected Unit Of Measure

        public string SelectedOutputUnitOfMeasure
        {
            get
            {
                return selectedOutputUnitOfMeasure;
            }

            set
            {
                if (Set(() => SelectedOutputUnitOfMeasure, ref selectedOutputUnitOfMeasure, value))
                {
                    // Goes through the IsAbsoluteOutput property so the stored counts are
                    // recomputed for the new unit.
                    IsAbsoluteOutput = absoluteOutputUnits.Contains(SelectedOutputUnitOfMeasure);
                }
            }
        }

        #endregion

        #region IsAbsoluteOutput

        public bool IsAbsoluteOutput
        {
            get
            {
                return isAbsoluteOutput;
            }

            set
            {
                if (Set(() => IsAbsoluteOutput, ref isAbsoluteOutput, value))
                {
                    // The displayed numbers are not converted; they are reinterpreted in the new
                    // unit. With 2 shown and 5 V excitation, switching to mV stores 0.4 mV/V. The
                    // gain is not recalculated here.
                    if (IsAbsoluteOutput)
                    {
                        SensorConfiguration.UserSensorLowOutputRatiometric = LowOutputValue / ExcitationVolts;
                        SensorConfiguration.UserSensorHighOutputRatiometric = HighOutputValue / ExcitationVolts;
                    }
                    else
                    {
                        SensorConfiguration.UserSensorLowOutputRatiometric = LowOutputValue;
                        SensorConfiguration.UserSensorHighOutputRatiometric = HighOutputValue;
                    }

                    RaisePropertyChanged(() => SensorConfiguration);
                }
            }
        }

        #endregion

        #region Excitation Volts

        public double ExcitationVolts
        {
            get
            {
                return excitationVolts;
            }
            set
            {
                // In mV/V mode the excitation is not used, so a change rewrites the counts only
                // while IsAbsoluteOutput is true.
                if (Set(() => ExcitationVolts, ref excitationVolts, value) && IsAbsoluteOutput)
                {
                    SensorConfiguration.UserSensorLowOutputRatiometric = LowOutputValue / ExcitationVolts;
                    SensorConfiguration.UserSensorHighOutputRatiometric = HighOutputValue / ExcitationVolts;

                    RaisePropertyChanged(() => SensorConfiguration);
                }
            }
        }

        #endregion

        #region IsFieldCalibration

        public bool IsFieldCalibration
        {
            get
            {
                return isFieldCalibration;
            }

            set
            {
                if (Set(() => IsFieldCalibration, ref isFieldCalibration, value))
                {
                    // Both are derived from isFieldCalibration, so they are raised here when it
                    // changes.
                    RaisePropertyChanged(() => IsDataFromDatasheet);
                    RaisePropertyChanged(() => Prompt);

                    if (IsFieldCalibration)
                    {
                        // Forcing mV/V goes through IsAbsoluteOutput, which reinterprets the
                        // displayed values as mV/V and rewrites the counts.
                        SelectedOutputUnitOfMeasure = "mV/V";
                    }
                }
            }
        }

        public bool IsDataFromDatasheet
        {
            get
            {
                return !isFieldCalibration;
            }

            set
            {
                // Goes through IsFieldCalibration so its notifications and its unit change still
                // happen.
                IsFieldCalibration = !value;
            }
        }

        #endregion

        #region Calibration Note

        public string CalibrationNote
        {
            get
            {
                return calibrationNote;
            }

            set
            {
               Set(() => CalibrationNote, ref calibrationNote, value);
            }
        }
        #endregion

        #region Prompt

        public string Prompt
        {
            get
            {
                if(IsFieldCalibration)
                {
                    return Strings.PressReadButtonPrompt;
                }

                return Strings.EnterOutputPrompt;
            }
        }

        #endregion

        #region ShowDiagnosticInformation

        public bool ShowDiagnosticInformation
        {
            get
            {
                return showDiagnosticInformation;
            }

            set
            {
                Set(() => ShowDiagnosticInformation, ref showDiagnosticInformation, value);
            }
        }

        #endregion

        #region Commands

        #region ReadLowOutputCommand

        private RelayCommand readLowOutputCommand;

        public RelayCommand ReadLowOutputCommand
        {
            get
            {
                // Disabled while IsBusy is set. Each read sets it for its whole run.
                return readLowOutputCommand ??
                    (readLowOutputCommand = new RelayCommand(ExecuteReadLowOutputCommand, () => !IsBusy));
            }
        }
        #endregion

        #region ReadHighOutputCommand

        private RelayCommand readHighOutputCommand;

        public RelayCommand ReadHighOutputCommand
        {
            get
            {
                return readHighOutputCommand ??
                    (readHighOutputCommand = new RelayCommand(ExecuteReadHighOutputCommand, () => !IsBusy));
            }
        }
        #endregion

        #region ToggleDiagnosticCommand

        private RelayCommand toggleDiagnosticCommand;

        public RelayCommand ToggleDiagnosticCommand
        {
            get
            {
                // Flips the flag that shows or hides the diagnostic details.
                return toggleDiagnosticCommand ??
                    (toggleDiagnosticCommand = new RelayCommand(()=>ShowDiagnosticInformation = !ShowDiagnosticInformation));
            }
        }
        
        #endregion
        #endregion

        #endregion

        #region View Model Methods

        #region Validation

        /// <summary>
        /// returns the validation status of the page
        /// </summary>
        public override bool IsValid()
        {
            // Fails while any validation error is pending, and also when both counts are zero, as
            // in the configuration the constructor creates.
            return SensorConfiguration != null && string.IsNullOrEmpty(Error) &&
                (SensorConfiguration.UserSensorLowOutputCounts != 0 ||
                SensorConfiguration.UserSensorHighOutputCounts != 0);
        }
        #endregion 

        #region ExecuteReadLowOutputCommand

        private void ExecuteReadLowOutputCommand()
        {
            // The same limit as InlineSensorConfiguration.MaximumEstimatedCounts. The loop below
            // keeps the highest gain whose high-scale estimate stays under it.
            const int magicValue = 67108864;
            
            // Stays null until the device read succeeds, so the finally block writes back a gain
            // only after one has been read.
            InlineSensorConfiguration sensorConfigurationBeforeRead = null;

            try
            {
                IsBusy = true;

                //store the high setting since it is already programmed.
                var highRatiometric = SensorConfiguration.ConvertCountsToRatiometric(
                    SensorConfiguration.UserSensorHighOutputCounts);


                //read the saved configuration
                sensorConfigurationBeforeRead = inlineService.ReadInlineSensorConfiguration(
                    SelectedInlineSensor);

                //changes to make before setting calibration points
                var modifiedConfig =
                    sensorConfigurationBeforeRead.Copy();
                // The copy starts from the device's stored configuration, so the device's factory
                // constants drive the count conversions. Only the gain and the page's two scale
                // values are replaced. highRatiometric was taken beforehand at the page's own
                // gain, because counts only have meaning at the gain they belong to.
                modifiedConfig.GainApplied = 128;
                modifiedConfig.UserSensorLowOutputScaleValue =
                    SensorConfiguration.UserSensorLowOutputScaleValue;
                modifiedConfig.UserSensorHighOutputScaleValue =
                    SensorConfiguration.UserSensorHighOutputScaleValue;

                //write the default gain
                //this way we get a clean signal with no filtering
                inlineService.WriteGainApplied(SelectedInlineSensor,
                    modifiedConfig.GainApplied);

                //read the counts
                modifiedConfig.UserSensorLowOutputCounts =
                    inlineService.ReadCounts(SelectedInlineSensor);

                // The high point is carried over as mV/V and becomes counts at gain 128. Example:
                // 1,000,000 factory counts over 10 mV at 5 V give 500,000 counts per mV/V, so 2
                // mV/V is FactoryZeroCounts + 1,000,000.
                modifiedConfig.UserSensorHighOutputRatiometric = highRatiometric;

                // Uses the page's UserSensorHighScale on the line through the two points, in the
                // same way as RecalculateTargetGain.
                var counts = modifiedConfig.EstimateCountsFromScale(SensorConfiguration.UserSensorHighScale);
                // Example, with FactoryZeroCounts near zero: an estimate of 80,000,000 at gain 128
                // halves the gain to 64. Both points' offsets about halve, and a new estimate near
                // 40,000,000 ends the loop. Gain 1 stops it in any case.
                while (counts >= magicValue && modifiedConfig.GainApplied > 1)
                {
                    // Each step writes the gain to the sensor and reads again, so the low point is
                    // a live measurement at the final gain.
                    modifiedConfig.GainApplied /= 2;
                    inlineService.WriteGainApplied(SelectedInlineSensor,
                        modifiedConfig.GainApplied);

                    //read the counts
                    modifiedConfig.UserSensorLowOutputCounts =
                        inlineService.ReadCounts(SelectedInlineSensor);
                    modifiedConfig.UserSensorHighOutputRatiometric = highRatiometric;
                    counts = modifiedConfig.EstimateCountsFromScale(SensorConfiguration.UserSensorHighScale);
                }
                
                //set the calibration points
                SensorConfiguration.GainApplied = modifiedConfig.GainApplied;
                // Only the gain and the two counts are copied back. The page configuration's other
                // values, such as its factory constants, stay as they were.
                SensorConfiguration.UserSensorLowOutputCounts = modifiedConfig.UserSensorLowOutputCounts;
                SensorConfiguration.UserSensorHighOutputCounts = modifiedConfig.UserSensorHighOutputCounts;

                // Converted with the page configuration's own constants at the gain just set.
                var newRatiometric = SensorConfiguration.ConvertCountsToRatiometric(
                    SensorConfiguration.UserSensorLowOutputCounts);

                if (IsAbsoluteOutput)
                {
                    // Written to the field, not LowOutputValue, so the setter does not turn the
                    // reading back into counts and run RecalculateTargetGain. The change is raised
                    // by hand below.
                    lowOutputValue = newRatiometric * ExcitationVolts;
                }
                else
                {
                    lowOutputValue = newRatiometric;
                }

                RaisePropertyChanged(() => LowOutputValue);
                RaisePropertyChanged(() => SensorConfiguration);
            }
            catch (UnauthorizedAccessException)
            {
                // Only this exception is shown to the user. Any other exception leaves the method
                // once the finally block has run.
                MessageBox.Show(Strings.ReadingOutputAccessErrorMessage,
                                Strings.ReadingOutputAccessErrorPopupTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
            finally
            {
                //restore the gain applied
                try
                {
                    // The sensor gets back the gain it had stored before the read. The gain chosen
                    // above stays only in SensorConfiguration.
                    if (sensorConfigurationBeforeRead != null)
                    {
                        inlineService.WriteGainApplied(SelectedInlineSensor,
                                                                     sensorConfigurationBeforeRead.GainApplied);
                    }
                }
                catch (Exception)
                {
                }

                // Still reached when restoring the gain fails, because that failure is swallowed,
                // so the read commands become available again.
                IsBusy = false;
            }
        }

        private void ExecuteReadHighOutputCommand()
        {
            // Same limit and flow as the low read, with the roles swapped: the low point is kept
            // as mV/V and the high point is measured.
            const int magicValue = 67108864;
            
            // Null until the device read succeeds, which gates the gain restore below.
            InlineSensorConfiguration sensorConfigurationBeforeRead = null;

            try
            {
                IsBusy = true;

                //store the low setting since it is already programmed.
                var lowRatiometric = SensorConfiguration.UserSensorLowOutputRatiometric;


                //read the saved configuration
                sensorConfigurationBeforeRead = inlineService.ReadInlineSensorConfiguration(
                    SelectedInlineSensor);

                //changes to make before setting calibration points
                var modifiedConfig =
                    sensorConfigurationBeforeRead.Copy();
                // The copy carries the device's factory constants, so the conversions below use
                // them rather than the page's.
                modifiedConfig.GainApplied = 128;
                modifiedConfig.UserSensorLowOutputScaleValue =
                    SensorConfiguration.UserSensorLowOutputScaleValue;
                modifiedConfig.UserSensorHighOutputScaleValue =
                    SensorConfiguration.UserSensorHighOutputScaleValue;

                //write the default gain
                //this way we get a clean signal with no filtering
                inlineService.WriteGainApplied(SelectedInlineSensor,
                    modifiedConfig.GainApplied);

                
                // The low point becomes counts at gain 128 from its mV/V value, so both points
                // share the gain at which the high reading is taken.
                modifiedConfig.UserSensorLowOutputRatiometric = lowRatiometric;

                //read the counts
                modifiedConfig.UserSensorHighOutputCounts =
                    inlineService.ReadCounts(SelectedInlineSensor);

                // The estimate here rests on a live high reading, so each halving below reads the
                // sensor again.
                var counts = modifiedConfig.EstimateCountsFromScale(SensorConfiguration.UserSensorHighScale);
                while (counts >= magicValue && modifiedConfig.GainApplied > 1)
                {
                    modifiedConfig.GainApplied /= 2;
                    inlineService.WriteGainApplied(SelectedInlineSensor,
                        modifiedConfig.GainApplied);

                    // Re-applied at each gain so the low counts scale with it. An offset of
                    // 1,000,000 counts at 128 becomes 500,000 at 64.
                    modifiedConfig.UserSensorLowOutputRatiometric = lowRatiometric;

                    //read the counts
                    modifiedConfig.UserSensorHighOutputCounts =
                        inlineService.ReadCounts(SelectedInlineSensor);
                    counts = modifiedConfig.EstimateCountsFromScale(SensorConfiguration.UserSensorHighScale);
                }
                
                //set the calibration points
                SensorConfiguration.GainApplied = modifiedConfig.GainApplied;
                // Same copy-back as the low read: the gain and both counts, nothing else.
                SensorConfiguration.UserSensorLowOutputCounts = modifiedConfig.UserSensorLowOutputCounts;
                SensorConfiguration.UserSensorHighOutputCounts = modifiedConfig.UserSensorHighOutputCounts;

                // Converted at the gain just copied back, so the shown value matches the stored
                // high counts.
                var newRatiometric = SensorConfiguration.ConvertCountsToRatiometric(
                    SensorConfiguration.UserSensorHighOutputCounts);

                if (IsAbsoluteOutput)
                {
                    // Written to the field for the same reason as in the low read: the setter
                    // would rewrite the counts and the gain.
                    highOutputValue = newRatiometric * ExcitationVolts;
                }
                else
                {
                    highOutputValue = newRatiometric;
                }

                // Raised by hand because the backing field was set directly.
                RaisePropertyChanged(() => HighOutputValue);
                RaisePropertyChanged(() => SensorConfiguration);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show(Strings.ReadingOutputAccessErrorMessage,
                                Strings.ReadingOutputAccessErrorPopupTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
            finally
            {
                //restore the gain applied
                try
                {
                    // Puts back the stored gain even after a failed read of counts.
                    if (sensorConfigurationBeforeRead != null)
                    {
                        inlineService.WriteGainApplied(SelectedInlineSensor,
                                                                     sensorConfigurationBeforeRead.GainApplied);
                    }
                }
                catch(Exception)
                {
                }

                // Cleared last so the read commands become available again after the restore
                // attempt.
                IsBusy = false;
            }
        }
        #endregion 
        #endregion
    }
}
