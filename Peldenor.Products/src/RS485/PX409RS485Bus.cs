using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;


namespace Peldenor.Products.RS485
{
    /// <summary>
    /// A serial (RS485) bus to which PX409 devices are attached.
    /// </summary>
    public class PX409RS485Bus : SerialDeviceBase
    {
        static TraceSource ts = new TraceSource("Peldenor.Products");

        static readonly string SOFString = "#";
        static readonly string WriteNewline = "\r";
        static readonly string ReadNewline = "\r\n";
        static readonly string EndOfResponse = ReadNewline + ">";

        CultureInfo formatInfo = CultureInfo.InvariantCulture;

        ManualResetEvent stopStreamingRequestEvent = new ManualResetEvent(false);
        ManualResetEvent stoppedStreamingEvent = new ManualResetEvent(true);

        object busLock = new object();

        List<PX409RS485Multidrop> multidropDevicesOnBus = new List<PX409RS485Multidrop>();

        Thread streamingThread;

        PX409RS485Standalone standaloneDeviceOnBus;

        ReadOnlyCollection<PX409RS485Multidrop> multidropDevicesOnBusReadOnly;

        /// <summary>
        /// Raised when the device has new measurements available.
        /// </summary>
        /// <remarks>
        /// For this event to be raised the device must be streaming. 
        /// See <see cref="PX409RS485Bus.StartStreaming"/>.
        /// </remarks>
        public event EventHandler<ReadingsReceivedEventArgs> ReadingsReceived;

        public PX409RS485Standalone StandaloneDeviceOnBus
        {
            get
            {
                return standaloneDeviceOnBus;
            }
        }

        public ReadOnlyCollection<PX409RS485Multidrop> MultidropDevicesOnBus
        {
            get
            {
                if (multidropDevicesOnBusReadOnly == null) multidropDevicesOnBusReadOnly = new ReadOnlyCollection<PX409RS485Multidrop>(multidropDevicesOnBus);
                return multidropDevicesOnBusReadOnly;
            }
        }

        public bool IsStreaming
        {
            get
            {
                return !stoppedStreamingEvent.WaitOne(0);
            }
        }

        protected bool StreamingCancelRequested
        {
            get
            {
                return stopStreamingRequestEvent.WaitOne(0);
            }
        }


        /// <summary>
        /// Returns <c>true</c> for valid RS485 unit addresses (1 to 127 inclusive) and false otherwise.
        /// </summary>
        public static bool IsValidUnitAddress(int address)
        {
            return (address >= 1 && address <= 127);
        }

        public void DetectDevicesOnBus()
        {
            standaloneDeviceOnBus = FindStandaloneDevice();
            multidropDevicesOnBus = FindMultidropDevices().ToList();
            multidropDevicesOnBusReadOnly = new ReadOnlyCollection<PX409RS485Multidrop>(multidropDevicesOnBus);
        }

        /// <summary>
        /// Reads the serial number of the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public string ReadSerialNumber()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "SNR";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                if (tokens.Length != 3) throw UnexpectedResponseException(command, resp);
                return tokens[2];
            }
        }


        /// <summary>
        /// Reads the serial number of the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public string ReadSerialNumber(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}SNR", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                if (tokens.Length != 3) throw UnexpectedResponseException(command, resp);
                return tokens[2];
            }
        }

        /// <summary>
        /// Reads the RS485 bus address of the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadUnitAddress()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "UADR";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int newValue;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out newValue)) throw UnexpectedResponseException(command, resp);
                return newValue;
            }
        }

        /// <summary>
        /// Writes the RS485 bus address of the standalone device that's on the bus.
        /// </summary>
        /// <param name="newAddress">The new address of the standalone device.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="newAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        ///     <item><description>The device already exists on the bus at <paramref name="newAddress">address</paramref>.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteUnitAddress(int newAddress)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(newAddress)) throw InvalidUnitAddressException("newAddress");
            if ((StandaloneDeviceOnBus != null && StandaloneDeviceOnBus.UnitAddress == newAddress)
                || MultidropDevicesOnBus.Any(d => d.UnitAddress == newAddress))
                throw new InvalidOperationException("There is already a unit at that address.");

            lock (busLock)
            {

                string command = string.Format(formatInfo, "{0}UADR {1:000}", SOFString, newAddress);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int newValue;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out newValue)) throw UnexpectedResponseException(command, resp);
                return newValue;
            }
        }

        /// <summary>
        /// Writes the RS485 bus address of the multidrop device at <paramref name="unitAddress"/> that's on the bus.
        /// </summary>
        /// <param name="unitAddress">The address of the device.</param>.
        /// <param name="newAddress">The new address of the multidrop device.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Either the <paramref name="newAddress"/> or the <paramref name="unitAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        ///     <item><description>The device already exists on the bus at <paramref name="newAddress">address</paramref>.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteUnitAddress(int unitAddress, int newAddress)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(unitAddress)) throw InvalidUnitAddressException("unitAddress");
            if (!IsValidUnitAddress(newAddress)) throw InvalidUnitAddressException("newAddress");
            if ((StandaloneDeviceOnBus != null && StandaloneDeviceOnBus.UnitAddress == newAddress)
                || MultidropDevicesOnBus.Any(d => d.UnitAddress == newAddress))
                throw new InvalidOperationException("There is already a unit at that address.");

            lock (busLock)
            {

                string command = string.Format(formatInfo, "{0}{1:000}UADR {2:000}", SOFString, unitAddress, newAddress);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int newValue;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out newValue)) throw UnexpectedResponseException(command, resp);
                return newValue;
            }
        }

        /// <summary>
        /// Reads the IIR filter value of the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadIirFilterValue()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "IFILTER";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Reads the IIR filter value of the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadIirFilterValue(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}IFILTER", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the IIR filter value of the standalone device that's on the bus.
        /// </summary>
        /// <param name="newValue">The new filter value.</param>
        /// <exception cref="InvalidOperationException">There was no standalone device to be written.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteIirFilterValue(int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}IFILTER {1}", SOFString, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the IIR filter value of the multidrop device at <paramref name="unitAddress"/> that's on the bus.
        /// </summary>
        /// <param name="unitAddress">The address of the device.</param>.
        /// <param name="newValue">The new filter value.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="unitAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteIirFilterValue(int unitAddress, int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(unitAddress)) throw InvalidUnitAddressException("unitAddress");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}IFILTER {2}", SOFString, unitAddress, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Reads the moving average filter value of the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadMovingAverageFilterValue()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "MFILTER";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Reads the moving average filter value of the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadMovingAverageFilterValue(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}MFILTER", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the moving average filter value of the standalone device that's on the bus.
        /// </summary>
        /// <param name="newValue">The new filter value.</param>
        /// <exception cref="InvalidOperationException">There was no standalone device to be written.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteMovingAverageFilterValue(int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}MFILTER {1}", SOFString, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the moving average filter value of the multidrop device at <paramref name="unitAddress"/> that's on the bus.
        /// </summary>
        /// <param name="unitAddress">The address of the device.</param>.
        /// <param name="newValue">The new filter value.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="unitAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteMovingAverageFilterValue(int unitAddress, int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(unitAddress)) throw InvalidUnitAddressException("unitAddress");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}MFILTER {2}", SOFString, unitAddress, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }


        /// <summary>
        /// Reads the boxcar filter value of the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadBoxcarFilterValue()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "AVG";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Reads the boxcar filter value of the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadBoxcarFilterValue(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}AVG", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the boxcar filter value of the standalone device that's on the bus.
        /// </summary>
        /// <param name="newValue">The new filter value.</param>
        /// <exception cref="InvalidOperationException">There was no standalone device to be written.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteBoxcarFilterValue(int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}AVG {1}", SOFString, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the boxcar filter value of the multidrop device at <paramref name="unitAddress"/> that's on the bus.
        /// </summary>
        /// <param name="unitAddress">The address of the device.</param>.
        /// <param name="newValue">The new filter value.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="unitAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteBoxcarFilterValue(int unitAddress, int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(unitAddress)) throw InvalidUnitAddressException("unitAddress");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}AVG {2}", SOFString, unitAddress, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }


        /// <summary>
        /// Reads the sample rate value of the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadSampleRateValue()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "RATE";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int value;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out value)) throw UnexpectedResponseException(command, resp);
                return value;
            }
        }

        /// <summary>
        /// Reads the sample rate value of the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int ReadSampleRateValue(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}RATE", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int value;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out value)) throw UnexpectedResponseException(command, resp);
                return value;
            }
        }

        /// <summary>
        /// Writes the sample rate value of the standalone device that's on the bus.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <exception cref="InvalidOperationException">There was no standalone device to be written.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteSampleRateValue(int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                int timeout = this.Port.ReadTimeout;
                try
                {
                    this.Port.ReadTimeout = 7000;
                    string command = string.Format(formatInfo, "{0}RATE {1}", SOFString, newValue);
                    Port.Write(command + WriteNewline);
                    string resp = Port.ReadTo(EndOfResponse);
                    var tokens = resp.Split(new[] { ' ' }, 3);
                    int value;
                    if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out value)) throw UnexpectedResponseException(command, resp);
                    return value;
                }
                finally
                {
                    this.Port.ReadTimeout = timeout;
                }
            }
        }

        /// <summary>
        /// Writes the sample rate value of the multidrop device at <paramref name="unitAddress"/> that's on the bus.
        /// </summary>
        /// <param name="unitAddress">The address of the device.</param>.
        /// <param name="newValue">The new value.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="unitAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteSampleRateValue(int unitAddress, int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(unitAddress)) throw InvalidUnitAddressException("unitAddress");

            lock (busLock)
            {
                int timeout = this.Port.ReadTimeout;
                try
                {
                    this.Port.ReadTimeout = 7000;
                    string command = string.Format(formatInfo, "{0}{1:000}RATE {2}", SOFString, unitAddress, newValue);
                    Port.Write(command + WriteNewline);
                    string resp = Port.ReadTo(EndOfResponse);
                    var tokens = resp.Split(new[] { ' ' }, 3);
                    int value;
                    if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out value)) throw UnexpectedResponseException(command, resp);
                    return value;
                }
                finally
                {
                    this.Port.ReadTimeout = timeout;
                }
            }
        }


        /// <summary>
        /// Reads the state of the analog output (0-10VDC) from the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        /// <returns>
        /// A value of <c>1</c> if the analog output is enabled,
        /// A value of <c>0</c> if the analog output is disabled,
        /// </returns>
        public int ReadAnalogOutputStateValue()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "ANAEN";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Reads the state of the analog output (0-10VDC) from the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        /// <returns> 
        /// A value of <c>1</c> if the analog output is enabled,
        /// A value of <c>0</c> if the analog output is disabled,
        /// </returns>
        public int ReadAnalogOutputStateValue(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}ANAEN", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the analog output (0-10VDC) state to the standalone device that's on the bus.
        /// </summary>
        /// <param name="newValue">
        /// A value of <c>1</c> enables the analog output.
        /// A value of <c>0</c> disables the analog output.
        /// </param>
        /// <exception cref="InvalidOperationException">There was no standalone device to be written.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteAnalogOutputStateValue(int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}ANAEN {1}", SOFString, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the analog output (0-10VDC) state to the multidrop device at <paramref name="unitAddress"/> that's on the bus.
        /// </summary>
        /// <param name="unitAddress">The address of the device.</param>.
        /// <param name="newValue">
        /// A value of <c>1</c> enables the analog output.
        /// A value of <c>0</c> disables the analog output.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="unitAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteAnalogOutputStateValue(int unitAddress, int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(unitAddress)) throw InvalidUnitAddressException("unitAddress");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}ANAEN {2}", SOFString, unitAddress, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Reads the state of the termination resistor (100Ω) from the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        /// <returns>
        /// A value of <c>1</c> if the termination resistor is enabled,
        /// A value of <c>0</c> if the termination resistor is disabled.
        /// </returns>
        public int ReadTerminationResistorStateValue()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "TERM";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Reads the state of the termination resistor (100Ω) from the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        /// <returns> 
        /// A value of <c>1</c> if the termination resistor is enabled,
        /// A value of <c>0</c> if the termination resistor is disabled.
        /// </returns>
        public int ReadTerminationResistorStateValue(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}TERM", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the termination resistor (100Ω) state on the standalone device that's on the bus.
        /// </summary>
        /// <param name="newValue">
        /// A value of <c>1</c> enables the termination resistor.
        /// A value of <c>0</c> disables the termination resistor.
        /// </param>
        /// <exception cref="InvalidOperationException">There was no standalone device to be written.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteTerminationResistorStateValue(int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}TERM {1}", SOFString, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }

        /// <summary>
        /// Writes the termination resistor (100Ω) state to the multidrop device at <paramref name="unitAddress"/> that's on the bus.
        /// </summary>
        /// <param name="unitAddress">The address of the device.</param>.
        /// <param name="newValue">
        /// A value of <c>1</c> enables the termination resistor.
        /// A value of <c>0</c> disables the termination resistor.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="unitAddress"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at the current address.</description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public int WriteTerminationResistorStateValue(int unitAddress, int newValue)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(unitAddress)) throw InvalidUnitAddressException("unitAddress");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}TERM {2}", SOFString, unitAddress, newValue);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 3);
                int filter;
                if (tokens.Length != 3 || !int.TryParse(tokens[2], NumberStyles.Integer, formatInfo, out filter)) throw UnexpectedResponseException(command, resp);
                return filter;
            }
        }


        /// <summary>
        /// Reads the pressure, in the configured units, from the standalone device on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public double ReadPressure()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "P";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                double value;
                if (!double.TryParse(resp.Split(new[] { ' ' }, 2)[0].Substring(1), NumberStyles.Float, formatInfo, out value)) throw UnexpectedResponseException(command, resp);
                return value;
            }

        }

        /// <summary>
        /// Reads the pressure, in the configured units, from the multidrop device at <paramref name="address" /> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public double ReadPressure(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format("{0}{1:000}P", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                double value;
                if (!double.TryParse(resp.Split(new[] { ' ' }, 2)[0].Substring(4), NumberStyles.Float, formatInfo, out value)) throw UnexpectedResponseException(command, resp);
                return value;
            }

        }

        /// <summary>
        /// Reads the full precision pressure, in the configured units, from the standalone device on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public float ReadFullPrecisionPressure()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "B";
                Port.Write(command + WriteNewline);
                byte[] dataBuffer = new byte[4];
                // skip the preamble character
                Port.BaseStream.ReadByte();
                int result = Port.BaseStream.Read(dataBuffer, 0, 4);// read 4 bytes
                int totalBytesRead = result;
                while (result != 0 && totalBytesRead < 4)
                {
                    result = Port.BaseStream.Read(dataBuffer, totalBytesRead, 4 - totalBytesRead);
                    totalBytesRead += result;
                }
                Port.ReadTo(EndOfResponse); // read trailing bytes and prompt off
                if (totalBytesRead != 4) throw UnexpectedResponseException(command, "Not enough data bytes in B command response.");
                if (!BitConverter.IsLittleEndian) Array.Reverse(dataBuffer);
                float value = BitConverter.ToSingle(dataBuffer, 0);

                return value;
            }

        }

        /// <summary>
        /// Reads the full precision pressure, in the configured units, from the multidrop device at <paramref name="address" /> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public float ReadFullPrecisionPressure(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format("{0}{1:000}B", SOFString, address);
                Port.Write(command + WriteNewline);
                byte[] dataBuffer = new byte[4];
                // skip the preamble character and the echoed RS485 address characters
                Port.BaseStream.ReadByte();
                for (int i = 0; i < 3; i++) Port.BaseStream.ReadByte();
                int result = Port.BaseStream.Read(dataBuffer, 0, 4);// read 4 bytes
                int totalBytesRead = result;
                while (result != 0 && totalBytesRead < 4)
                {
                    result = Port.BaseStream.Read(dataBuffer, totalBytesRead, 4 - totalBytesRead);
                    totalBytesRead += result;
                }
                Port.ReadTo(EndOfResponse); // read trailing bytes and prompt off
                if (totalBytesRead != 4) throw UnexpectedResponseException(command, "Not enough data bytes in B command response.");
                if (!BitConverter.IsLittleEndian) Array.Reverse(dataBuffer);
                float value = BitConverter.ToSingle(dataBuffer, 0);

                return value;
            }

        }

        /// <summary>
        /// Reads the units string from the standalone device that's on the bus.
        /// </summary>
        /// <exception cref="InvalidOperationException">There was no standalone device to be read.</exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public string ReadUnits()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "P";
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 2);
                if (tokens.Length != 2) throw UnexpectedResponseException(command, resp);
                return tokens[1];
            }
        }

        /// <summary>
        /// Reads the units string from the multidrop device at <paramref name="address"/> that's on the bus.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="address"/> is out of the allowable range, 1 to 127 inclusive.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <list type="bullet">
        ///     <item><description>There is no device to be read at <paramref name="address"/></description></item>
        ///     <item><description>The device is currently busy streaming.</description></item>
        ///     <item><description>The device is not initialized.</description></item>
        /// </list>
        /// </exception>
        /// <exception cref="TimeoutException">The operation timed out.</exception>
        public string ReadUnits(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format("{0}{1:000}P", SOFString, address);
                Port.Write(command + WriteNewline);
                string resp = Port.ReadTo(EndOfResponse);
                var tokens = resp.Split(new[] { ' ' }, 2);
                if (tokens.Length != 2) throw UnexpectedResponseException(command, resp);
                return tokens[1];
            }

        }

        #region Start Stop Streaming support

        /// <summary>
        /// Starts streaming the post-configured pressure readings
        /// from a standalone unit.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// There is no single standalone device on the bus.
        /// </exception>
        /// <exception cref="TimeoutException">
        /// The operation timed out.
        /// </exception>
        public void StartStreaming()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (StandaloneDeviceOnBus == null) throw new InvalidOperationException("Bus must have a standalone device to stream");
            if (IsStreaming) return;

            stoppedStreamingEvent.Reset();
            stopStreamingRequestEvent.Reset();

            streamingThread = new Thread(new ThreadStart(this.StreamingLoop));
            streamingThread.IsBackground = true;
            streamingThread.Name = "PX459-485 (" + this.StandaloneDeviceOnBus.SerialNumber + ") streaming";
            streamingThread.Start();


        }


        /// <summary>
        /// Stops streaming from a standalone unit.
        /// </summary>
        public void StopStreaming()
        {
            stopStreamingRequestEvent.Set();

            if (streamingThread != null)
                streamingThread.Join(TimeSpan.FromSeconds(5));

            if (IsInitialized)
                Port.ReadExisting(); //discard data in read buffer
        }

        #endregion

        internal PX409RS485Multidrop ChangeStandaloneToMultidrop()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            PX409RS485Standalone standalone = StandaloneDeviceOnBus;
            if (standalone == null) throw new InvalidOperationException("No standalone unit is on the bus.");

            string command = SOFString + "RSMODE 1";
            Port.Write(command + WriteNewline);
            string resp = Port.ReadTo(EndOfResponse);
            string[] respParts = resp.Split(new[] { ' ' }, 3);
            if (respParts.Length != 3 || !respParts[0].EndsWith("RSMODE") || respParts[2] != "1")
                throw UnexpectedResponseException(command, resp);

            PX409RS485Multidrop multidrop = new PX409RS485Multidrop(this, standalone.UnitAddress, standalone.SerialNumber);
            standaloneDeviceOnBus = null;
            multidropDevicesOnBus.Add(multidrop);
            return multidrop;
        }

        internal PX409RS485Standalone ChangeMultidropToStandalone(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            PX409RS485Multidrop multidrop = multidropDevicesOnBus.FirstOrDefault(d => d.UnitAddress == address);
            if (multidrop == null) throw new InvalidOperationException("No multidrop unit is at the given address.");


            string command = string.Format("{0}{1:000}RSMODE 0", SOFString, address);
            Port.Write(command + WriteNewline);
            string resp = Port.ReadTo(EndOfResponse);
            string[] respParts = resp.Split(new[] { ' ' }, 3);
            if (respParts.Length != 3 || !respParts[0].EndsWith("RSMODE") || respParts[2] != "0")
                throw UnexpectedResponseException(command, resp);

            PX409RS485Standalone standalone = new PX409RS485Standalone(this, multidrop.SerialNumber);
            multidropDevicesOnBus.Remove(multidrop);
            standaloneDeviceOnBus = standalone;
            return standalone;
        }

        internal EnqResponse ReadEnqResponse()
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();

            lock (busLock)
            {
                string command = SOFString + "ENQ";
                Port.Write(command + WriteNewline);
                return new EnqResponse()
                {
                    FirmwareName = Port.ReadLine().Substring(1),
                    FirmwareRevision = Port.ReadLine(),
                    Range = Port.ReadTo(EndOfResponse)
                };
            }
        }

        internal EnqResponse ReadEnqResponse(int address)
        {
            if (!IsInitialized) throw MustBeInitializedException();
            if (IsStreaming) throw MustNotBeStreamingException();
            if (!IsValidUnitAddress(address)) throw InvalidUnitAddressException("address");

            lock (busLock)
            {
                string command = string.Format(formatInfo, "{0}{1:000}ENQ", SOFString, address);
                Port.Write(command + WriteNewline);
                return new EnqResponse()
                {
                    FirmwareName = Port.ReadLine().Substring(4),
                    FirmwareRevision = Port.ReadLine(),
                    Range = Port.ReadTo(EndOfResponse)
                };
            }
        }

        #region Helpers

        protected static ArgumentOutOfRangeException InvalidUnitAddressException(string paramName)
        {
            return new ArgumentOutOfRangeException(paramName, "The given unit address is out of the allowable range, 1 to 127 inclusive.");
        }

        protected static InvalidOperationException MustNotBeStreamingException()
        {
            return new InvalidOperationException("device is busy streaming");
        }

        #endregion

        #region Device interaction and detection

        // Sends an unaddressed serial number query; returns the standalone
        // device that answers, or null if none does.
        protected PX409RS485Standalone FindStandaloneDevice()
        {
            PX409RS485Standalone device = null;

            if (!IsInitialized) throw MustBeInitializedException();

            lock (busLock)
            {
                int savedPortReadTimeout = Port.ReadTimeout;
                try
                {
                    Port.ReadTimeout = 25;
                    string sendString = SOFString + "SNR";
                    Port.Write(sendString + WriteNewline);
                    string[] response = Port.ReadTo(EndOfResponse).Split(new[] { ' ' }, 3);
                    if (response.Length == 3 && response[0].EndsWith("SNR") && response[1] == "=")
                    {
                        ts.TraceInformation("Detected standalone RS485 device. PortName={0}; Serial={1}",
                                 Port.PortName, response[2]);
                        device = new PX409RS485Standalone(this, response[2]);
                    }
                }
                catch (TimeoutException)
                {
                    // likely that nothing is there or the device is not in RS-485 mode
                }
                finally
                {
                    Port.ReadTimeout = savedPortReadTimeout;
                    Port.DiscardInBuffer(); // drop any leftover response
                    Port.BaseStream.Flush();
                }
            }

            return device;
        }

        // Queries every unit address for its serial number and returns
        // the multidrop devices that answered.
        protected IEnumerable<PX409RS485Multidrop> FindMultidropDevices()
        {
            if (!IsInitialized) throw MustBeInitializedException();

            lock (busLock)
            {
                int timeout = Port.ReadTimeout;
                Port.ReadTimeout = 25;

                List<Tuple<int, string>> devices = new List<Tuple<int, string>>(); // <unit address, serial #> ordered pairs go here

                char[] responseDelimiters = { ' ' };

                try
                {
                    foreach (int i in Enumerable.Range(1, 127))
                    {
                        string question = string.Format("{0}{1:000}SNR", SOFString, i);
                        Port.Write(question + WriteNewline);
                        Thread.Sleep(5);
                    }

                    try
                    {
                        string response = Port.ReadTo(EndOfResponse);
                        while (response != null)
                        {
                            // the buffered responses are read one device response at a time
                            if (!response.Contains("@command unsupported"))
                            {
                                string[] tokens = response.Split(responseDelimiters, 3);
                                int temp;
                                if (tokens.Length == 3 && tokens[0].EndsWith("SNR") && tokens[1] == "=" &&
                                    Int32.TryParse(tokens[0].Substring(1, 3), NumberStyles.Integer, formatInfo, out temp))
                                {
                                    ts.TraceInformation("Detected multidrop RS485 device. PortName={0}; Serial={1}; Address={2}",
                                         Port.PortName, tokens[2], temp);
                                    devices.Add(Tuple.Create(temp, tokens[2]));
                                }
                            }
                            response = Port.ReadTo(EndOfResponse);
                        }
                    }
                    catch (TimeoutException)
                    {
                        // no more responses
                    }

                }
                finally
                {
                    Port.ReadTimeout = timeout;
                    Port.DiscardInBuffer();
                    Port.BaseStream.Flush();
                }

                var multidropDevices = devices.Select(t => new PX409RS485Multidrop(this, t.Item1, t.Item2));
                return multidropDevices;
            }
        }

        #endregion

        #region Overrides of SerialDeviceBase

        protected override void InitializeDevice()
        {
            base.InitializeDevice();
            lock (busLock)
            {
                // always stop streaming in case it is still going from
                // an earlier initialization
                if (IsStreaming) StopStreaming();

                Port.Write(SOFString + "PS\r"); // post-configured streaming off if it is on
                Thread.Sleep(210);
                Port.Write(SOFString + "PS\r"); // post-configured streaming off if it is on
                Thread.Sleep(50);
                Port.BaseStream.Flush();

            }
        }

        protected override void SetupSerialPort()
        {
            Port.BaudRate = 115200;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            Port.Encoding = Encoding.ASCII;
            Port.NewLine = "\r\n";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (IsStreaming) StopStreaming();

                stoppedStreamingEvent.Close();
                stopStreamingRequestEvent.Close();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Send-events stuff

        /// <summary>
        /// Raises the <see cref="ReadingsReceived"/> event.
        /// </summary>
        protected virtual void OnReadingsReceived(ReadingsReceivedEventArgs args)
        {
            var ev = ReadingsReceived;
            if (ev != null) ev(this, args);
        }


        private void SafelyRaiseMeasurementsReceived(ReadingsReceivedEventArgs args)
        {
            try
            {
                OnReadingsReceived(args);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error in StreamingMeasurementsReceived handler: {0}", ex.ToString());
            }
        }

        #endregion

        #region Post-Configured Streaming

        // implementation over serial
        void StreamingLoop()
        {
            // Runs in the background to capture the pressure and temperature
            // readings and raises the appropriate event.

            try
            {
                Port.Write(SOFString + "PC\r"); // post-configured streaming mode
                stoppedStreamingEvent.Reset();

                var measurementsBuffer = new UsbhStreamingMeasurementsBuffer(4096); // each reading takes 6 bytes

                while (!this.StreamingCancelRequested)
                {
                    TryToReadToBuffer(measurementsBuffer);

                    if (measurementsBuffer.Count < 6) continue;

                    List<double> measurements = measurementsBuffer.ParseMeasurements().ToList();

                    if (measurements.Any())
                    {
                        SafelyRaiseMeasurementsReceived(new ReadingsReceivedEventArgs(measurements));
                    }
                    else
                    {
                        measurementsBuffer.ClearBuffer(); // nothing was received to be parseable, but we filled the buffer
                    }
                }

                Port.Write(SOFString + "PS\r"); // post-configured streaming off if it is on
                Thread.Sleep(210);
                Port.BaseStream.Flush();
            }
            catch (Exception ex)
            {
                Trace.TraceError(@"PX409-RS485: Streaming Stopped: " + ex);
            }
            finally
            {
                stoppedStreamingEvent.Set();

                try
                {
                    Port.Write(SOFString + "PS\r");
                    Thread.Sleep(210);
                    Port.Write(SOFString + "PS\r"); // post-configured streaming off if it is on
                    Thread.Sleep(50);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(@"PX409-RS485: Error getting to user prompt after streaming: " + ex);
                }
            }
        }

        private void TryToReadToBuffer(UsbhStreamingMeasurementsBuffer buffer)
        {
            try
            {
                buffer.ReadFrom(Port.BaseStream.Read);
            }
            catch (Exception ex)
            {
                Trace.TraceError(@"PX409-RS232: Restarting Stream: " + ex);
            }
        }

        #endregion
        #region Data structures

        internal class PX409RS485Configuration
        {
            public string SerialNumber { get; set; }

            public int UnitAddress { get; set; }

            public bool IsStandaloneMode { get; set; }

            public int IirFilter { get; set; }
            public int MovingAverageFilter { get; set; }
            public int BoxcarFilter { get; set; }

            public bool IsAnalogOutputEnabled { get; set; }
        }

        internal class EnqResponse
        {
            public string FirmwareName { get; set; }
            public string FirmwareRevision { get; set; }
            public string Range { get; set; }
        }
        #endregion
    }
}
