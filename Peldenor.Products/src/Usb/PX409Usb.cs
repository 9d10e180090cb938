using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;

namespace Peldenor.Products.Usb
{
    /// <summary>
    /// Provides an interface to an Peldenor USB pressure transducer.
    /// </summary>
    public class PX409Usb
        : UsbDriverBase
    {
        private const string UserPrompt = ">";

        private string firmwareName;
        private string firmwareVersion;
        private string range;
        private string units;
        private int iirFilter;
        private int movingAverageFilter;

        public string FirmwareName { get { return firmwareName; } }

        public string FirmwareVersion { get { return firmwareVersion; } }

        public string Range { get { return range; } }

        public string Units { get { return units; } }

        public int IirFilter
        {
            get { return iirFilter; }
            set { WriteIirFilter(value); }
        }

        public int MovingAverageFilter
        {
            get { return movingAverageFilter; }
            set { WriteMovingAverageFilter(value); }
        }
        
        public static IEnumerable<PX409Usb> DetectDevices()
        {
            return DetectDevices<PX409Usb>("USB Pressure");
        }

        /// <summary>
        /// Reads the current pressure.
        /// </summary>
        public double ReadPressure()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("P");
            var line = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            // Peldenor language style on the "P" command!
            double reading;
            if (!double.TryParse(line.Split(new[] { ' ' }, 2)[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reading))
                throw UnexpectedResponseException("P", line);

            return reading;
        }

        /// <summary>
        /// Performs USB serial port setup for the pressure transducer.
        /// </summary>
        protected override void SetupSerialPort()
        {
            Port.BaudRate = 9600;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            Port.NewLine = "\r\n";
        }

        /// <summary>
        /// Sets up the pressure transducer.
        /// </summary>
        protected override void InitializeDevice()
        {
            // Base class initialization.
            base.InitializeDevice();

            // Read firmware name.
            Port.WriteLine("ENQ");
            firmwareName = Port.ReadLine();

            // Read firmware version.
            firmwareVersion = Port.ReadLine();

            // Read range and units.
            range = Port.ReadLine();
            
            // Read user prompt.
            Port.ReadTo(UserPrompt);

            // Parse units from the range line.
            // Response to the ENQ command is [R]Range[R]Lbs or [R]Range[R]kgf (for example).
            var fields = range.Split(new[] { ' ' }, 4);
            if (fields.Length == 4)
                units = fields[3].Trim();
            
            // Read IIR filter
            iirFilter = ReadIirFilter();

            // Read moving average filter
            movingAverageFilter = ReadMovingAverageFilter();
        }

        private static int ParseIirFilterReponse(string line)
        {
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

        /// <summary>
        /// Reads the current IIR filter setting.
        /// </summary>
        private int ReadIirFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            Port.WriteLine("IFILTER");
            var response = Port.ReadLine();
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
    }
}
