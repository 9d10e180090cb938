/*
 * Drives an infrared temperature device over a serial text protocol. Each exchange writes one
 * command line, reads one reply line, then reads up to the ">" prompt so that the next command
 * starts with no leftover input. InitializeDevice runs after the base setup, sends ENQ for the
 * firmware name and version, then caches emissivity and both filter settings in fields. The filter
 * and emissivity properties return those cached fields. Their setters send the new value and store
 * whatever the device echoes back, so the cache follows the device rather than the requested
 * value. Every device call throws unless IsInitialized is true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;

namespace Peldenor.Products.Usb
{
    public class IRUsb : UsbDriverBase
    {
        /// <summary>
        /// The device prints this prompt when it is ready for the next command, and every reply is
        /// consumed up to it.
        /// </summary>
        private const string UserPrompt = ">";

        private string firmwareName;
        private string firmwareVersion;

        /// <summary>
        /// These fields are cached from the device during InitializeDevice and after each
        /// successful write, so reading the properties does not touch the port.
        /// </summary>
        private int iirFilter;
        private int movingAverageFilter;
        private double emissivity;

        public string FirmwareName
        {
            get { return firmwareName; }
        }

        public string FirmwareVersion
        {
            get { return firmwareVersion; }
        }

        public int IirFilter
        {
            get { return iirFilter; }
            // The field changes only after the device reply parses; a failed parse throws and
            // leaves the old value in place.
            set { WriteIirFilter(value); }
        }

        public int MovingAverageFilter
        {
            get { return movingAverageFilter; }
            set { WriteMovingAverageFilter(value); }
        }

        public double Emissivity
        {
            get { return emissivity; }
            set { WriteEmissivity(value); }
        }

        /// <summary>
        /// Delegates to the generic base search, passing the string for this class.
        /// </summary>
        public static IEnumerable<IRUsb> DetectDevices()
        {
            return DetectDevices<IRUsb>("IR-USB");
        }

        public double ReadTemperatureFahrenheit()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("F");

            string response = Port.ReadLine();
            // Consumes the trailing prompt; without this read the ">" would stay in the input and
            // prefix the next reply line.
            Port.ReadTo(UserPrompt);

            double result;
            // The whole line must be a number in invariant format, so "72.5" gives 72.5, while any
            // extra text makes the parse fail and throws.
            if (!double.TryParse(response, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw UnexpectedResponseException("F", response);
            }

            return result;
        }

        public double ReadTemperatureCelsius()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("C");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            double result;
            if (!double.TryParse(response, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw UnexpectedResponseException("C", response);
            }

            return result;
        }

        public double ReadAmbientTemperatureFahrenheit()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("PA");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            double result;
            // Splits into at most two parts on a space or comma and parses the second, so
            // "70.1,68.4" gives 68.4. A reply with no separator, or with a second part such as
            // "68.4 x", throws.
            string[] bits = response.Split(new char[] { ' ', ',' }, 2);
            if (bits.Length != 2 || !double.TryParse(bits[1], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw UnexpectedResponseException("PA", response);
            }

            return result;
        }

        protected override void SetupSerialPort()
        {
            // NewLine "\r\n" makes WriteLine end each command with CR LF and makes ReadLine split
            // replies on it.
            Port.BaudRate = 9600;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            Port.NewLine = "\r\n";
        }

        protected override void InitializeDevice()
        {
            base.InitializeDevice();

            Port.WriteLine("ENQ");

            // <firmware name>\r\n
            firmwareName = Port.ReadLine();
            firmwareVersion = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            // These reads each consume their own prompt, so they must run after the ENQ exchange
            // has emptied the input.
            emissivity = ReadEmissivity();
            iirFilter = ReadIirFilter();
            movingAverageFilter = ReadMovingAverageFilter();
        }

        private static int ParseIirFilterReponse(string line)
        {
            // The value is the third space-separated part, so "a b 4" gives 4. "a 4" has only two
            // parts and throws, and "a b 4 5" leaves "4 5", which fails int.TryParse.
            string[] bits = line.Split(new char[] { ' ' }, 3);

            int result;
            if (bits.Length != 3 || !int.TryParse(bits[2], out result))
                throw UnexpectedResponseException("IFILTER", line);

            return result;
        }

        private static int ParseMovingAverageFilterReponse(string line)
        {
            string[] bits = line.Split(new char[] { ' ' }, 3);

            int result;
            if (bits.Length != 3 || !int.TryParse(bits[2], out result))
                throw UnexpectedResponseException("MFILTER", line);

            return result;
        }

        private static double ParseEmissivityResponse(string line)
        {
            string[] bits = line.Split(new char[] { ' ' }, 3);

            double result;
            // Uses the same three-part rule as the filter replies, with the third part parsed as
            // an invariant-culture double.
            if (bits.Length != 3 || !double.TryParse(bits[2], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                throw UnexpectedResponseException("E", line);

            return result;
        }

        private int ReadIirFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("IFILTER");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseIirFilterReponse(response);
        }

        private void WriteIirFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("IFILTER " + value.ToString());

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            iirFilter = ParseIirFilterReponse(response);
        }

        private int ReadMovingAverageFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("MFILTER");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseMovingAverageFilterReponse(response);
        }

        private void WriteMovingAverageFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("MFILTER " + value.ToString());

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            movingAverageFilter = ParseMovingAverageFilterReponse(response);
        }

        private double ReadEmissivity()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("E");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseEmissivityResponse(response);
        }

        private void WriteEmissivity(double value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            // The value is sent rounded to two decimals, so 0.987 goes out as "E 0.99" and 0.9 as
            // "E 0.90". The stored field is the value parsed from the device's reply.
            Port.WriteLine("E " + value.ToString("0.00", CultureInfo.InvariantCulture));

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            emissivity = ParseEmissivityResponse(response);
        }
    }
}
