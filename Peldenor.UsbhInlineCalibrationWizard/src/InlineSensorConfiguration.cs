using System;

namespace Peldenor.UsbhInlineCalibrationWizard
{
    /// <summary>
    /// An inline sensor's configuration: its firmware, factory A/D calibration and applied gain, the
    /// user range and unit, and the user calibration, two points that map A/D counts to scale values.
    /// </summary>
    /// <remarks>
    /// At a gain of 128 the A/D reads FactoryHighCounts - FactoryZeroCounts counts over
    /// FactoryMillivolts, so an output of r mV/V at SensorAppliedVolts excitation reads
    /// FactoryZeroCounts + r * SensorAppliedVolts * (FactoryHighCounts - FactoryZeroCounts) / FactoryMillivolts * GainApplied / 128
    /// counts, the conversion 003's InlineUsbhDeviceWrapper makes. The counts are held; the
    /// ratiometric outputs are worked out from them at the gain applied.
    /// </remarks>
    public class InlineSensorConfiguration
    {
        #region Constants
        private const int FactoryGain = 128;
        // The highest gain is applied that keeps the counts estimated at the high scale below this.
        private const int MaximumEstimatedCounts = 67108864;
        // 90 % of the A/D's 2^23 counts, as InlineUsbhDeviceWrapper.SaturationAlarmCounts in 003.
        private const int SaturationAlarmCounts = 7549747;
        #endregion

        #region Properties
        public FirmwareDescription FirmwareDescription { get; set; }

        public double FactoryMillivolts { get; set; }

        public double SensorAppliedVolts { get; set; }

        public int FactoryZeroCounts { get; set; }

        public int FactoryHighCounts { get; set; }

        public int GainApplied { get; set; }

        public double UserSensorLowScale { get; set; }

        public double UserSensorHighScale { get; set; }

        public string UserSensorScaleUnitOfMeasure { get; set; }

        public int UserSensorLowOutputCounts { get; set; }

        public int UserSensorHighOutputCounts { get; set; }

        public double UserSensorLowOutputScaleValue { get; set; }

        public double UserSensorHighOutputScaleValue { get; set; }

        public double SensorOverloadAlarmValue { get; set; }

        public int MaxCommandCharacters { get; set; }

        public double UserSensorLowOutputRatiometric
        {
            get { return ConvertCountsToRatiometric(UserSensorLowOutputCounts); }
            set { UserSensorLowOutputCounts = ConvertRatiometricToCounts(value); }
        }

        public double UserSensorHighOutputRatiometric
        {
            get { return ConvertCountsToRatiometric(UserSensorHighOutputCounts); }
            set { UserSensorHighOutputCounts = ConvertRatiometricToCounts(value); }
        }

        /// <summary>
        /// The low calibration counts, as UZRAW writes them.
        /// </summary>
        public int Uzraw { get { return UserSensorLowOutputCounts; } }

        /// <summary>
        /// The high calibration counts, as UFSRAW writes them.
        /// </summary>
        public int Ufsraw { get { return UserSensorHighOutputCounts; } }

        /// <summary>
        /// The scale value at which the A/D saturates, on the user calibration line (OVRALRM).
        /// </summary>
        public double SaturationAlarmValue { get { return ScaleValueAt(SaturationAlarmCounts); } }

        private double CountsPerRatiometric
        {
            get { return (FactoryHighCounts - FactoryZeroCounts) / FactoryMillivolts * GainApplied / FactoryGain * SensorAppliedVolts; }
        }
        #endregion

        #region Methods
        public InlineSensorConfiguration Copy()
        {
            return (InlineSensorConfiguration)MemberwiseClone();
        }

        /// <summary>
        /// Converts A/D counts read at the gain applied to mV/V.
        /// </summary>
        public double ConvertCountsToRatiometric(int counts)
        {
            return (counts - FactoryZeroCounts) / CountsPerRatiometric;
        }

        /// <summary>
        /// Estimates the counts at a scale value from the two calibration points.
        /// </summary>
        public double EstimateCountsFromScale(double scale)
        {
            return UserSensorLowOutputCounts + (scale - UserSensorLowOutputScaleValue) * (UserSensorHighOutputCounts - UserSensorLowOutputCounts) / (UserSensorHighOutputScaleValue - UserSensorLowOutputScaleValue);
        }

        /// <summary>
        /// Chooses the gain as a field calibration steps it down, from 128 while the counts
        /// estimated at the high scale reach the limit, keeping the ratiometric outputs.
        /// </summary>
        public void RecalculateTargetGain()
        {
            var lowRatiometric = UserSensorLowOutputRatiometric;
            var highRatiometric = UserSensorHighOutputRatiometric;

            GainApplied = FactoryGain;
            UserSensorLowOutputRatiometric = lowRatiometric;
            UserSensorHighOutputRatiometric = highRatiometric;
            while (EstimateCountsFromScale(UserSensorHighScale) >= MaximumEstimatedCounts && GainApplied > 1)
            {
                GainApplied /= 2;
                UserSensorLowOutputRatiometric = lowRatiometric;
                UserSensorHighOutputRatiometric = highRatiometric;
            }
        }

        /// <summary>
        /// Fits the calibration counts to the sensor's commands, which take at most maxCharacters - 1
        /// characters: "UFSRAW " leaves maxCharacters - 8 for the high counts, so at 15 the lowest is
        /// -999999. A lower high point is moved along the calibration line to those counts.
        /// </summary>
        public void AdjustUserCalibrationForMaxCharacters(int maxCharacters)
        {
            var lowestCounts = 1 - (int)Math.Pow(10, maxCharacters - 9);

            if (UserSensorHighOutputCounts < lowestCounts)
            {
                UserSensorHighOutputScaleValue = ScaleValueAt(lowestCounts);
                UserSensorHighOutputCounts = lowestCounts;
            }
        }

        private int ConvertRatiometricToCounts(double ratiometric)
        {
            return (int)Math.Round(FactoryZeroCounts + ratiometric * CountsPerRatiometric);
        }

        private double ScaleValueAt(double counts)
        {
            return UserSensorLowOutputScaleValue + (counts - UserSensorLowOutputCounts) * (UserSensorHighOutputScaleValue - UserSensorLowOutputScaleValue) / (UserSensorHighOutputCounts - UserSensorLowOutputCounts);
        }
        #endregion
    }
}
