/*
 * Lets the user choose a scale unit, plus a pressure reference letter for pressure units, and edit
 * low and high scale values on the shared InlineSensorConfiguration. Assigning a configuration
 * parses its stored unit string back into the two selections. Changing either selection rebuilds
 * that string through UpdateConfigurationUnits. The scale setters check the range and round before
 * writing through, and IsValid combines the recorded errors with these fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Peldenor.UsbhInlineCalibrationWizard.Resources;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
    public class ScalePageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the ScalePageViewModel class.
        /// </summary>
        public ScalePageViewModel()
        {
            DisplayName = Strings.EnterScalePageTitle;

            // In design mode a blank configuration is supplied so the bound properties have
            // something to read.
            if (IsInDesignModeStatic)
            {
                SensorConfiguration = new InlineSensorConfiguration();
            }
        }

        public override InlineSensorConfiguration SensorConfiguration
        {
            get { return base.SensorConfiguration; }
            set
            {
                // Reassigning the same configuration does nothing, so the selections are not
                // re-parsed needlessly.
                if (!object.Equals(base.SensorConfiguration, value)) 
                {
                    base.SensorConfiguration = value;
                    string uom = SensorConfiguration == null ? null : SensorConfiguration.UserSensorScaleUnitOfMeasure;

                    if (!string.IsNullOrWhiteSpace(uom))
                    {
                        // Stored millibar strings use "mb", so "mb G" is rewritten as "mbar G" to
                        // match the "mbar" list entry.
                        string match = uom.StartsWith("mb ", StringComparison.InvariantCultureIgnoreCase) ? "mbar" + uom.Substring(2) : uom;
                        // Picks the entry whose name is the longest prefix of the stored string:
                        // for "N-m" both "N" and "N-m" match, and the longer "N-m" wins.
                        var index = availableUnitsOfMeasure.FindIndex(u => match.StartsWith(u.DisplayName, StringComparison.InvariantCultureIgnoreCase)
                            && !availableUnitsOfMeasure.Any(o => o.DisplayName.Length > u.DisplayName.Length && match.StartsWith(o.DisplayName, StringComparison.InvariantCultureIgnoreCase)));

                        if (index >= 0)
                        {
                            SelectedUnitOfMeasure = availableUnitsOfMeasure[index].DisplayName;
                            // The reference is the last character of the stored string, e.g. "psi
                            // A" gives "A". IsPressureUnit was already updated by the
                            // SelectedUnitOfMeasure setter on the line above.
                            SelectedPressureReference = IsPressureUnit ? uom.Substring(uom.Length - 1) : string.Empty;
                        }
                    }

                    // A null name notifies every property, so all bindings refresh against the new
                    // configuration.
                    RaisePropertyChanged(null);
                }
            }
        }

        public double UserSensorLowScale
        {
            get { return SensorConfiguration.UserSensorLowScale; }
            set
            {
                double newValue = value;
                this.ClearError(() => UserSensorLowScale);

                // Zero skips range checking and rounding, which also keeps Math.Log10 from being
                // called on zero.
                if (newValue != 0)
                {
                    int min = 0;
                    // The upper bound depends on the command length, e.g. MaxCommandCharacters 13
                    // gives 10^6 - 1 = 999999.
                    int max = (int)((1 * Math.Pow(10, SensorConfiguration.MaxCommandCharacters - 7)) - 1);
                    this.ClearError(() => UserSensorLowScale);

                    if (newValue < min || newValue > max)
                    {
                        this.AddError(() => UserSensorLowScale, string.Format("Low scale must be between {0} and {1}", min, max));
                    }
                    else
                    {
                        // Counts integer digits so the value keeps about six significant digits:
                        // 123.456789 has 3 digits, gets 3 decimals and becomes 123.457. Values
                        // below 1 get more than 6 decimals, e.g. 0.05 gives digitCount -1 and 7
                        // decimals.
                        int digitCount = (int)Math.Floor(Math.Log10(newValue) + 1);
                        int decimalPlaces = 6 - digitCount;

                        if (decimalPlaces < 0)
                        {
                            decimalPlaces = 0;
                        }

                        newValue = Math.Round(newValue, decimalPlaces);
                    }
                }

                // The value is written even when out of range; the recorded error then makes
                // IsValid fail.
                SensorConfiguration.UserSensorLowScale = newValue;
                RaisePropertyChanged(() => UserSensorLowScale);
            }
        }

        public double UserSensorHighScale
        {
            get { return SensorConfiguration.UserSensorHighScale; }
            set
            {
                double newValue = value;
                this.ClearError(() => UserSensorHighScale);

                // Same rules as UserSensorLowScale: zero is stored as is, and other values are
                // range-checked and rounded.
                if (newValue != 0)
                {
                    int min = 0;
                    int max = (int)((1 * Math.Pow(10, SensorConfiguration.MaxCommandCharacters - 7)) - 1);
                    this.ClearError(() => UserSensorHighScale);

                    if (newValue < min || newValue > max)
                    {
                        this.AddError(() => UserSensorHighScale, string.Format("High scale must be between {0} and {1}, inclusive", min, max));
                    }
                    else
                    {
                        int digitCount = (int)Math.Floor(Math.Log10(newValue) + 1);
                        int decimalPlaces = 6 - digitCount;

                        if (decimalPlaces < 0)
                        {
                            decimalPlaces = 0;
                        }

                        newValue = Math.Round(newValue, decimalPlaces);
                    }
                }

                SensorConfiguration.UserSensorHighScale = newValue;
                RaisePropertyChanged(() => UserSensorHighScale);
            }
        }

        public IEnumerable<ScaleUnitViewModel> AvailableUnitsOfMeasure
        {
            get { return availableUnitsOfMeasure; }
        }

        public IEnumerable<KeyValuePair<string, string>> AvailablePressureReferences
        {
            get { return availablePressureReferences; }
        }

        public string SelectedUnitOfMeasure 
        {
            get { return selectedUnitOfMeasure; }
            set 
            { 
                if(Set(() => SelectedUnitOfMeasure, ref selectedUnitOfMeasure, value))
                {
                    // Must be set before UpdateConfigurationUnits, which branches on it. Matching
                    // is by exact display name against the pressure list.
                    IsPressureUnit = pressureUnits.Any(p => p.DisplayName.Equals(value));
                    UpdateConfigurationUnits();
                }
            }
        }

        private string selectedUnitOfMeasure;

        public string SelectedPressureReference 
        {
            get { return selectedPressureReference; }
            set
            {
                if (Set(() => SelectedPressureReference, ref selectedPressureReference, value))
                {
                    UpdateConfigurationUnits();
                }
            }
        }

        private string selectedPressureReference;

        public bool IsPressureUnit 
        {
            get { return isPressureUnit; }
            set
            {
                Set(() => IsPressureUnit, ref isPressureUnit, value);
            }
        }

        private bool isPressureUnit;

        /// <summary>
        /// Valid needs a configuration, no recorded errors, distinct low and high scales, a stored
        /// unit string, and a reference whenever the unit is pressure.
        /// </summary>
        public override bool IsValid()
        {
            return SensorConfiguration != null
                && string.IsNullOrEmpty(this.Error)
                && SensorConfiguration.UserSensorLowScale != SensorConfiguration.UserSensorHighScale
                && !string.IsNullOrWhiteSpace(SensorConfiguration.UserSensorScaleUnitOfMeasure)
                && (!IsPressureUnit || !string.IsNullOrWhiteSpace(SelectedPressureReference));
        }

        /// <summary>
        /// Builds the stored unit string: "psi" with "A" gives "psi A", "mbar" with "D" gives "mb
        /// D", and "in-H2O" with "G" is stored bare. A pressure unit without a reference stores
        /// null, so IsValid fails until one is chosen.
        /// </summary>
        private void UpdateConfigurationUnits()
        {
            if (IsPressureUnit)
            {
                if (!string.IsNullOrWhiteSpace(SelectedPressureReference))
                {
                    if (this.SelectedUnitOfMeasure == "in-H2O" && this.SelectedPressureReference == "G")
                    {
                        SensorConfiguration.UserSensorScaleUnitOfMeasure = SelectedUnitOfMeasure;
                    }
                    else if (this.SelectedUnitOfMeasure == "mbar")
                    {
                        SensorConfiguration.UserSensorScaleUnitOfMeasure = "mb " + SelectedPressureReference;
                    }
                    else
                    {
                        SensorConfiguration.UserSensorScaleUnitOfMeasure = SelectedUnitOfMeasure + " " + SelectedPressureReference;
                    }
                }
                else
                {
                    SensorConfiguration.UserSensorScaleUnitOfMeasure = null;
                }
            }
            else
            {
                SensorConfiguration.UserSensorScaleUnitOfMeasure = SelectedUnitOfMeasure;
            }
        }

        /// <summary>
        /// Also consulted by SelectedUnitOfMeasure to decide whether a chosen name is a pressure
        /// unit. The first entry is a group header.
        /// </summary>
        private static List<ScaleUnitViewModel> pressureUnits = new List<ScaleUnitViewModel>()
        {
            // All text must be unique.
            new ScaleUnitViewModel("Pressure", true),
            new ScaleUnitViewModel("psi"),
            new ScaleUnitViewModel("in-H2O"),
            new ScaleUnitViewModel("in-Hg"),
            new ScaleUnitViewModel("hPa"),
            new ScaleUnitViewModel("bar"),
            new ScaleUnitViewModel("mbar"),
            new ScaleUnitViewModel("Torr"),
            new ScaleUnitViewModel("ft-H2O"),
            new ScaleUnitViewModel("kPa"),
            new ScaleUnitViewModel("mmHg")
        };

        private static List<ScaleUnitViewModel> loadUnits = new List<ScaleUnitViewModel>()
        {
            new ScaleUnitViewModel("Load", true),
            new ScaleUnitViewModel("lb"),
            new ScaleUnitViewModel("oz"),
            new ScaleUnitViewModel("N"),
            new ScaleUnitViewModel("kN"),
            new ScaleUnitViewModel("g"),
            new ScaleUnitViewModel("kg"),
            new ScaleUnitViewModel("MT")
        };
        
        private static List<ScaleUnitViewModel> torqueUnits = new List<ScaleUnitViewModel>()
        {
            new ScaleUnitViewModel("Torque", true),
            new ScaleUnitViewModel("in-lb"),
            new ScaleUnitViewModel("in-oz"),
            new ScaleUnitViewModel("N-m")
        };

        /// <summary>
        /// Static initializers run in textual order, so the three group lists exist before this
        /// line. Ordering by !IsHeader puts each header first, then its units alphabetically, with
        /// the groups in pressure, load, torque order.
        /// </summary>
        private static List<ScaleUnitViewModel> availableUnitsOfMeasure = new List<ScaleUnitViewModel>(
            pressureUnits.OrderBy(p => !p.IsHeader).ThenBy(p => p.DisplayName)
            .Concat(loadUnits.OrderBy(p => !p.IsHeader).ThenBy(p => p.DisplayName))
            .Concat(torqueUnits.OrderBy(p => !p.IsHeader).ThenBy(p => p.DisplayName)));

        /// <summary>
        /// Keys are the letters appended to pressure unit strings and read back from their last
        /// character; values are the display text.
        /// </summary>
        private static Dictionary<String, String> availablePressureReferences = new Dictionary<String, String>()
        {
            { "A", Strings.PressureAbsolute },
            { "D", Strings.PressureDifferential },
            { "G", Strings.PressureGauge },
            { "V", Strings.PressureVacuum }
        };
    }
}
