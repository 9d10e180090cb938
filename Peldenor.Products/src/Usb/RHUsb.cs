/*
 * Drives a humidity and temperature device over a serial text protocol at 9600 baud. Each read
 * writes a one-letter command, takes one reply line, consumes the ">" prompt, and parses the first
 * space-separated part of the reply as an invariant-culture double. InitializeDevice runs the base
 * setup and then stores the firmware name and revision from the two lines the ENQ command returns.
 * Reads throw unless IsInitialized is true.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO.Ports;

namespace Peldenor.Products.Usb
{
    public class RHUsb : UsbDriverBase
    {
        private const string UserPrompt = ">";

        private string firmwareName;
        private string firmwareVersion;

        public string FirmwareName
        {
            get { return firmwareName; }
        }

        public string FirmwareVersion
        {
            get { return firmwareVersion; }
        }

        public static IEnumerable<RHUsb> DetectDevices()
        {
            return DetectDevices<RHUsb>("RH-USB");
        }

        public double ReadRelativeHumidity()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("H");

            string response = Port.ReadLine();
            // Reading up to the prompt leaves the input empty for the next command, so its
            // ReadLine gets only its own reply.
            Port.ReadTo(UserPrompt);

            double result;
            // The reply must contain a space: "45.2 x" gives 45.2, while a bare "45.2" splits into
            // one part and throws even though it is a number.
            string[] bits = response.Split(new char[] { ' ' }, 2);
            if (bits.Length != 2 || !double.TryParse(bits[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw UnexpectedResponseException("H", response);
            }

            return result;
        }

        public double ReadTemperatureFahrenheit()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("F");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            double result;
            string[] bits = response.Split(new char[] { ' ' }, 2);
            if (bits.Length != 2 || !double.TryParse(bits[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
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
            string[] bits = response.Split(new char[] { ' ' }, 2);
            if (bits.Length != 2 || !double.TryParse(bits[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw UnexpectedResponseException("C", response);
            }

            return result;
        }

        protected override void SetupSerialPort()
        {
            Port.BaudRate = 9600;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            // NewLine "\r\n" ends each command with CR LF and is the delimiter ReadLine uses for
            // replies.
            Port.NewLine = "\r\n";
        }

        protected override void InitializeDevice()
        {
            base.InitializeDevice();

            Port.WriteLine("ENQ");

            // <firmware name>\r\n
            firmwareName = Port.ReadLine();

            // <firmware rev>\r\n
            firmwareVersion = Port.ReadLine();

            Port.ReadTo(UserPrompt);
        }
    }
}
