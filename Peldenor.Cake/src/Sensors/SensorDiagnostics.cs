/*
 * Provides the process-wide tracing channels for sensor code: a "Sensors" trace source and two
 * on/off switches, one for stream traces and one for GetMeasurement timing. Each is created once,
 * in a static field. The BooleanSwitch values are read from application configuration by switch
 * name and default to off.
 */
using System.Diagnostics;

namespace Peldenor.Cake.Sensors
{
    public static class SensorDiagnostics
    {
        /// <summary>
        /// Defaults to Information, so Verbose events are dropped unless configuration raises the
        /// level.
        /// </summary>
        private static TraceSource sensorSource = new TraceSource("Sensors", SourceLevels.Information);
        public static TraceSource SensorSource
        {
            get
            {
                return sensorSource;
            }
        }

        private static BooleanSwitch highSpeedStreamSwitch = new BooleanSwitch("High Speed Streaming", "Enables tracing for high speed sensor data streams");
        public static BooleanSwitch HighSpeedStreamSwitch
        {
            get
            {
                return highSpeedStreamSwitch;
            }
        }

        private static BooleanSwitch getMeasurementTiming = new BooleanSwitch("GetMeasurement Timing", "Enables tracing and timings for GetMeasurement calls");
        public static BooleanSwitch GetMeasurementTiming
        {
            get
            {
                return getMeasurementTiming;
            }
        }
    }
}
