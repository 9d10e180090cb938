/*
 * Drives a thermocouple device over a serial port using line-based commands. Each command method
 * checks IsInitialized, writes one line, reads the reply line and then discards input up to the
 * ">" prompt, which keeps the next reply aligned with its command. InitializeDevice runs base
 * initialization, reads the two ENQ reply lines, and then caches the thermocouple type, IIR filter
 * and moving average filter. Property setters send the new value and cache the value parsed from
 * the device's reply, not the requested value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;

namespace Peldenor.Products.Usb
{
    /// <summary>
    /// Provides an interface to an Peldenor USB thermocouple conditioner.
    /// </summary>
    public class UtcUsb
        : UsbDriverBase
    {
        /// <summary>
        /// ReadTo on this prompt removes everything up to and including it, so stray text after a
        /// reply cannot leak into the next command's ReadLine.
        /// </summary>
        private const string UserPrompt = ">";

        /// <summary>
        /// The response to ENQ (after parsing).
        /// </summary>
        private string firmwareName;

        /// <summary>
        /// The response to ENQ (after parsing).
        /// </summary>
        private string firmwareVersion;

        /// <summary>
        /// Holds only a device-reported value, set during initialization or by WriteIirFilter after
        /// a successful parse.
        /// </summary>
        private int iirFilter;

        private int movingAverageFilter;

        /// <summary>
        /// Holds the type as parsed from the last TCTYPE reply.
        /// </summary>
        private ThermocoupleType tcType;

        public string FirmwareName { get { return firmwareName; } }

        public string FirmwareVersion { get { return firmwareVersion; } }

        public int IirFilter
        {
            get { return iirFilter; }
            // A reply that fails to parse throws before the assignment in WriteIirFilter, so the
            // cached value stays at its previous setting.
            set { WriteIirFilter(value); }
        }

        public int MovingAverageFilter
        {
            get { return movingAverageFilter; }
            set { WriteMovingAverageFilter(value); }
        }

        public ThermocoupleType TCType
        {
            get { return tcType; }
            set { WriteTCType(value); }
        }

        public static IEnumerable<UtcUsb> DetectDevices()
        {
            // Detection is delegated to the generic base helper, passing this device's identifying
            // text.
            return DetectDevices<UtcUsb>("USB Thermocouple");
        }

        /// <summary>
        /// Reads the current temperature.
        /// </summary>
        public double ReadTemperatureFahrenheit()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("F");
            var line = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            double temperature;
            // The whole reply line must be a number. With invariant culture and AllowThousands,
            // "1,234.5" parses to 1234.5, while any trailing text makes TryParse fail and raises
            // UnexpectedResponseException for "F".
            if (!double.TryParse(line, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temperature))
                throw UnexpectedResponseException("F", line);

            return temperature;
        }

        /// <summary>
        /// Reads the current temperature.
        /// </summary>
        public double ReadTemperatureCelsius()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("C");
            var line = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            double temperature;
            // This uses the same parsing rule as the Fahrenheit read, so only the command letter
            // differs.
            if (!double.TryParse(line, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temperature))
                throw UnexpectedResponseException("C", line);

            return temperature;
        }

        /// <summary>
        /// Reads the ambient temperature.
        /// </summary>
        public double ReadAmbientTemperatureFahrenheit()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("PA");
            var line = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            // The limit of 2 splits only at the first space or comma, so the rest of the line
            // stays whole. For example, "A,1,234.5" gives fields[1] = "1,234.5", which then parses
            // to 1234.5.
            var fields = line.Split(new[] { ' ', ',' }, 2);

            double temperature;
            if (fields.Length != 2 || !double.TryParse(fields[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temperature))
                throw UnexpectedResponseException("PA", line);

            return temperature;
        }

        /// <summary>
        /// Performs USB serial port setup for the thermocouple conditioner.
        /// </summary>
        protected override void SetupSerialPort()
        {
            // The settings are 38400 baud, 8 data bits, no parity, one stop bit and no handshake.
            // NewLine "\r\n" is what WriteLine appends and where ReadLine stops.
            Port.BaudRate = 38400;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            Port.NewLine = "\r\n";
        }

        /// <summary>
        /// Sets up the thermocouple conditioner.
        /// </summary>
        protected override void InitializeDevice()
        {
            // Base class initialization.
            base.InitializeDevice();

            // Read firmware name.
            Port.WriteLine("ENQ");
            // ENQ answers with two lines followed by the prompt. Both lines must be read before
            // ReadTo, or the prompt search would swallow the version text.
            firmwareName = Port.ReadLine();

            // Read firmware version.
            firmwareVersion = Port.ReadLine();

            // Read user prompt.
            Port.ReadTo(UserPrompt);

            // Read thermocouple type.
            tcType = ReadTCType();

            // Read IIR filter
            iirFilter = ReadIirFilter();

            // Read moving average filter
            movingAverageFilter = ReadMovingAverageFilter();
        }

        private static int ParseIirFilterReponse(string line)
        {
            // The value is the third space-separated field. For "a b 16" this gives fields[2] =
            // "16", which parses to 16. With a limit of 3, "a b 16 x" keeps "16 x" together and
            // the parse fails.
            var fields = line.Split(new[] { ' ' }, 3);

            int value;
            if (fields.Length != 3 || !int.TryParse(fields[2], out value))
                throw UnexpectedResponseException("IFILTER", line);

            return value;
        }

        private static int ParseMovingAverageFilterReponse(string line)
        {
            var fields = line.Split(new[] { ' ' }, 3);

            int value;
            if (fields.Length != 3 || !int.TryParse(fields[2], out value))
                throw UnexpectedResponseException("MFILTER", line);

            return value;
        }

        private static ThermocoupleType ParseTCTypeReponse(string line)
        {
            var fields = line.Split(new[] { ' ' }, 3);

            try
            {
                // This throw is inside the try, so a reply with the wrong field count and a reply
                // with an unknown name both surface as UnexpectedResponseException for "TCType".
                if (fields.Length != 3)
                    throw UnexpectedResponseException("TCType", line);

                // Enum.Parse is case-sensitive and matches member names such as "K". It also
                // accepts a numeric string, so "3" maps to K by declaration order.
                return (ThermocoupleType)Enum.Parse(typeof(ThermocoupleType), fields[2]);
            }
            catch (ArgumentException)
            {
                throw UnexpectedResponseException("TCType", line);
            }
        }

        /// <summary>
        /// Reads the current IIR filter setting.
        /// </summary>
        private int ReadIirFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("IFILTER");
            var response = Port.ReadLine();
            // Draining to the prompt before parsing keeps the port in sync even when
            // ParseIirFilterReponse then throws.
            Port.ReadTo(UserPrompt);

            return ParseIirFilterReponse(response);
        }

        /// <summary>
        /// Sets the IIR filter.
        /// </summary>
        private void WriteIirFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("IFILTER " + value);
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            // The cached value comes from the device's echoed setting, so a value the device
            // adjusts is stored as adjusted.
            iirFilter = ParseIirFilterReponse(response);
        }

        /// <summary>
        /// Reads the Moving Average filter.
        /// </summary>
        private int ReadMovingAverageFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("MFILTER");
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseMovingAverageFilterReponse(response);
        }

        /// <summary>
        /// Sets the Movign Average filter.
        /// </summary>
        private void WriteMovingAverageFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("MFILTER " + value);
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            movingAverageFilter = ParseMovingAverageFilterReponse(response);
        }

        /// <summary>
        /// Reads the current thermocouple type.
        /// </summary>
        private ThermocoupleType ReadTCType()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("TCTYPE");
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseTCTypeReponse(response);
        }

        /// <summary>
        /// Sets the type of thermocouple being used.
        /// </summary>
        private void WriteTCType(ThermocoupleType type)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            // ToString gives the member name, so ThermocoupleType.K sends "TCTYPE K". The reply is
            // parsed in the same way as ReadTCType.
            Port.WriteLine("TCTYPE " + type.ToString());
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            tcType = ParseTCTypeReponse(response);
        }

        /// <summary>
        /// Enumerates the valid thermocouple types.
        /// </summary>
        public enum ThermocoupleType
        {
            /// <summary>
            /// Member names are sent and parsed as protocol text, so renaming a member changes what
            /// the device receives. Their order sets the numeric values that Enum.Parse accepts.
            /// </summary>
            B,
            C,
            E,
            K,
            J,
            N,
            R,
            S,
            T
        }
    }
}
