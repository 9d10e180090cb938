using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

using Peldenor.Devices.IO.Ftd2xx;

namespace Peldenor.Devices.Products.UtcUsb
{
    public class UtcUsbProtocol : StreamProtocolBase
    {
        protected const string UserPrompt = ">";

        private CultureInfo culture = CultureInfo.InvariantCulture;

        private List<string> validThermocoupleTypes = new List<string> { "B", "C", "E", "K", "J", "N", "R", "S", "T" };

        public UtcUsbProtocol(Stream stream)
            : base(stream)
        { }

        public IEnumerable<string> ValidThermocoupleTypes { get { return validThermocoupleTypes; } }

        protected CultureInfo Culture { get { return culture; } }

        public virtual void WriteString(string value)
        {
            Stream.WriteString(value, Encoding.ASCII);
        }

        public virtual string ReadTo(string value)
        {
            return Stream.ReadTo(value, Encoding.ASCII);
        }

        #region ENQ

        /// <summary>
        /// Sends a query for the firmware information.
        /// </summary>
        /// <returns>An ENQ response object.</returns>
        /// <remarks>This command can be sent at any time and should always result in the same response.</remarks>
        public EnqResponse ReadEnq()
        {
            WriteLine("ENQ");
            var firmwareName = ReadLine();
            var firmwareRevision = ReadLine();
            ReadToUserPrompt();
            return new EnqResponse
            {
                FirmwareName = firmwareName,
                FirmwareRevision = firmwareRevision
            };
        }

        public class EnqResponse
        {
            /// <summary>
            /// Gets or sets the firmware name (e.g. UTCUSB2).
            /// </summary>
            public string FirmwareName { get; set; }

            /// <summary>
            /// Gets or sets the firmware revision (e.g. 090618).
            /// </summary>
            public string FirmwareRevision { get; set; }
        }

        #endregion

        #region C

        /// <summary>
        /// Sends a query for the temperature in degrees Celsius.
        /// </summary>
        /// <returns>A temperature in degrees Celsius as a double precision number.</returns>
        public double ReadTemperatureInCelsius()
        {
            WriteLine("C");
            var result = ReadLine();
            ReadToUserPrompt();
            return double.Parse(result.Split(new char[] { ' ' }, 2)[0], Culture);
        }

        #endregion

        #region F

        /// <summary>
        /// Sends a query for the temperature in degrees Fahrenheit.
        /// </summary>
        /// <returns>A temperature in degrees Fahrenheit as a double precision number.</returns>
        public double ReadTemperatureInFahrenheit()
        {
            WriteLine("F");
            var result = ReadLine();
            ReadToUserPrompt();
            return double.Parse(result.Split(new char[] { ' ' }, 2)[0], Culture);
        }

        #endregion

        #region PA

        /// <summary>
        /// Sends a query for the process and ambient temperatures.
        /// </summary>
        /// <returns>An object containing the process temperature (°F) and the ambient temperature (°F).</returns>
        public PAResponse ReadProcessAndAmbient()
        {
            WriteLine("PA");
            var result = ReadLine();
            ReadToUserPrompt();
            var parts = result.Split(new char[] { ',' }, 2);
            var processTemperature = double.Parse(parts[0], Culture);
            var ambientTemperature = double.Parse(parts[1], Culture);
            return new PAResponse(processTemperature, ambientTemperature);
        }

        public class PAResponse
        {
            public PAResponse(double process, double ambient)
            {
                ProcessTemperature = process;
                AmbientTemperature = ambient;
            }

            /// <summary>
            /// Gets the process temperature in degrees Fahrenheit.
            /// </summary>
            public double ProcessTemperature { get; private set; }

            /// <summary>
            /// Gets the ambient temperature in degrees Fahrenheit.
            /// </summary>
            public double AmbientTemperature { get; private set; }
        }

        #endregion

        #region IFILTER

        /// <summary>
        /// Queries the cross-point value for the infinite impulse response filter.
        /// </summary>
        /// <returns>The value of the cross point between 0 (fast) and 99 (filtered).</returns>
        public int ReadIirFilterValue()
        {
            WriteLine("IFILTER");
            var result = ReadLine();
            ReadToUserPrompt();
            var parts = result.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(parts[2], Culture);
        }

        /// <summary>
        /// Sets the cross-point value for the infinite impulse response filter.
        /// </summary>
        /// <param name="value">The cross-point value between 0 (fast) and 99 (filtered).</param>
        /// <returns>The cross-point value.</returns>
        public int WriteIirFilterValue(int value)
        {
            var data = string.Format(Culture, "IFILTER {0}", value);
            WriteLine(data);
            var result = ReadLine();
            ReadToUserPrompt();
            var parts = result.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(parts[2], Culture);
        }

        #endregion

        #region MFILTER

        /// <summary>
        /// Queries the number of samples that will be averaged to produce the moving average.
        /// </summary>
        /// <returns>The number of samples that are being averaged to produce the moving average.</returns>
        public int ReadMovingAverageFilterValue()
        {
            WriteLine("MFILTER");
            var result = ReadLine();
            ReadToUserPrompt();
            var parts = result.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(parts[2], Culture);
        }

        /// <summary>
        /// Sets the number of samples that will be averaged to produce the moving average.
        /// </summary>
        /// <param name="value">The number of samples that will be averaged between 0 (none) and 99.</param>
        /// <returns>The number of samples that are being averaged to produce the moving average.</returns>
        public int WriteMovingAverageFilterValue(int value)
        {
            var data = string.Format(Culture, "MFILTER {0}", value);
            WriteLine(data);
            var result = ReadLine();
            ReadToUserPrompt();
            var parts = result.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(parts[2], Culture);
        }

        #endregion

        #region TCTYPE

        /// <summary>
        /// Queries the type of thermocouple being used.
        /// </summary>
        /// <returns>A string containing the type of thermocouple being used (B, R, S, J, T, K, E, N, or C).</returns>
        public string ReadTCType()
        {
            WriteLine("TCTYPE");
            var result = ReadLine();
            ReadToUserPrompt();
            var parts = result.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "TC")
            {
                throw new DeviceException("Unexpected response.");
            }
            return parts[2];
        }

        /// <summary>
        /// Sets the type of thermocouple being used.
        /// </summary>
        /// <returns>A string containing the type of thermocouple being used (B, R, S, J, T, K, E, N, or C).</returns>
        public string WriteTCType(string value)
        {
            if (ValidThermocoupleTypes.Contains(value) == false)
            {
                throw new ArgumentException("Invalid thermocouple type");
            }
            var data = string.Format(Culture, "TCTYPE {0}", value);
            WriteLine(data);
            var result = ReadLine();
            ReadToUserPrompt();
            var parts = result.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "TC")
            {
                throw new DeviceException("Unexpected response.");
            }
            return parts[2];
        }

        #endregion

        protected void WriteLine(string value)
        {
            WriteString(value + "\r\n");
        }
        protected string ReadLine()
        {
            return ReadTo("\r\n");
        }

        protected string ReadToUserPrompt()
        {
            return ReadTo(UserPrompt);
        }
    }
}
