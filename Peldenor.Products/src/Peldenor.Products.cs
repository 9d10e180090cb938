/*
 * Drives a pressure sensor over a serial port, using a plain line protocol for commands and binary
 * packets for values. Each command reply is read up to the device's ">" prompt, so the next
 * command starts on a clean stream. Binary values come in packets that start with 0xAA 0x3B and
 * carry a 4-byte float, where a doubled 0xAA stands for one data byte; those packets are parsed by
 * the byte-array extensions and by PX51Usbh. SerialDeviceBase owns the port and fixes the order:
 * set up the port, open it, then run device setup, and the reverse on close. Streaming runs on a
 * background thread that owns the port until a stop request, and is tracked by two wait handles.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Runtime;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldenor.Products
{
    /// <summary>
    /// Byte-level helpers shared by the streaming buffer and the single-reading path for finding
    /// and decoding 0xAA 0x3B packets.
    /// </summary>
    internal static class ByteArrayExtensions
    {
        /// <summary>
        /// Returns the index of the first match of pattern at or after offset, or -1. A match is
        /// only tried while more than pattern.Length bytes remain after i, so a match that ends
        /// exactly at the last byte of data is not reported. The search covers the whole array, not
        /// just a filled region, so callers must bound the result themselves.
        /// </summary>
        public static int FindByteSequence(this byte[] data, byte[] pattern, int offset = 0)
        {
            int o = -1;
            bool b = false;
            for (int i = offset; i < data.Length; i++)
            {
                o = i;
                // The strict comparison also keeps data[i + x] inside the array for every x in the
                // pattern.
                if (pattern.Length < data.Length - i)
                {
                    b = true;
                    for (int x = 0; x < pattern.Length; x++)
                    {
                        b = (data[i + x] == pattern[x]);
                        if (!b)
                        {
                            break;
                        }
                    }
                }
                // b is true only after a full match, because any mismatch sets it false and leaves
                // the inner loop; a true b therefore ends the scan with o at the match.
                if (b)
                {
                    break;
                }
            }
            if (!b)
            {
                return -1;
            }
            else
            {
                return o;
            }
        }

        /// <summary>
        /// Decodes one packet starting at buffer[offset] using at most count bytes, and reports its
        /// length in bytesUsed. For example, AA 3B 01 AA AA 02 03 gives data bytes 01 AA 02 03 and
        /// bytesUsed 7. It returns false without throwing when the header is wrong, an escape is
        /// malformed, or the bytes run out before four value bytes are collected.
        /// </summary>
        public static bool TryParseUsbh3BPacket(this byte[] buffer, int offset, int count, out float value, out int bytesUsed)
        {
            value = 0.0f;
            bytesUsed = 0;
            // Six is the smallest packet: two header bytes plus four unescaped value bytes.
            if (count < 6 || (offset + count) > buffer.Length)
            {
                return false;
            }
            if (buffer[offset] != 0xAA || buffer[offset + 1] != 0x3B)
            {
                return false;
            }

            byte[] data = new byte[4];
            int valueBytes = 0;
            int i = offset + 2;
            while (i < offset + count && valueBytes < data.Length)
            {
                // A 0xAA inside the payload must be doubled; a single 0xAA followed by anything
                // else means this is not a valid packet (for example, the start of a new header).
                if (buffer[i] == 0xAA)
                {
                    i++;
                    if (i >= offset + count || buffer[i] != 0xAA)
                    {
                        return false;
                    }
                }
                data[valueBytes++] = buffer[i++];
            }
            if (valueBytes != data.Length)
            {
                return false;
            }
            // BitConverter uses the machine's byte order, which is little-endian on the x86
            // machines that .NET Framework runs on.
            value = BitConverter.ToSingle(data, 0);
            // Counts escape bytes too, so the caller can advance past the whole packet.
            bytesUsed = i - offset;
            return true;
        }
    }
}

namespace Peldenor.Products
{
    #region ProtocolException
    /// <summary>
    /// Thrown when the device answers with something the protocol code cannot interpret.
    /// </summary>
    [Serializable]
    public class ProtocolException : Exception
    {
        public ProtocolException()
        {
        }

        public ProtocolException(string message) : base(message)
        {
        }

        public ProtocolException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Needed so a [Serializable] exception can be rebuilt when it is deserialized.
        /// </summary>
        protected ProtocolException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
    #endregion
}

namespace Peldenor.Products
{
    /// <summary>
    /// Carries one batch of streamed pressure values to ReadingsReceived subscribers.
    /// </summary>
    public class ReadingsReceivedEventArgs : EventArgs
    {
        private List<double> readings;

        public ReadingsReceivedEventArgs(IEnumerable<double> readings)
        {
            // ToList copies the sequence, so the streaming thread can reuse or drop its own list
            // after raising the event.
            this.readings = readings.ToList();
        }

        public IEnumerable<double> Readings
        {
            get
            {
                return readings;
            }
        }
    }
}

namespace Peldenor.Products
{
    /// <summary>
    /// Base for serial devices: owns one SerialPort for the object's lifetime and calls the
    /// subclass hooks at fixed points around opening and closing it.
    /// </summary>
    public abstract class SerialDeviceBase : IDisposable
    {
        private SerialPort port;

        #region Life Cycle
        public SerialDeviceBase()
        {
            port = new SerialPort();
            // Reads and writes that get no answer within 1.5 seconds throw TimeoutException, and
            // the device commands inherit this unless they change it.
            port.ReadTimeout = 1500;
            port.WriteTimeout = 1500;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~SerialDeviceBase()
        {
            // The finalizer path only passes false, so it never touches the port, which may
            // already have been finalized.
            Dispose(false);
        }
        #endregion

        #region Properties
        public bool IsInitialized
        {
            get
            {
                return port.IsOpen;
            }
        }

        public SerialPort Port
        {
            get
            {
                return port;
            }
        }
        #endregion

        #region SerialDeviceBase Methods
        public void Initialize()
        {
            // Port settings must be applied before Open; InitializeDevice runs after Open because
            // it talks to the device.
            SetupSerialPort();
            port.Open();
            InitializeDevice();
        }

        public void Initialize(string portName)
        {
            Port.PortName = portName;
            Initialize();
        }

        /// <summary>
        /// The device hook runs while the port is still open so it can still send commands.
        /// </summary>
        public void Close()
        {
            CloseDevice();
            port.Close();
        }

        #endregion

        #region SerialDeviceBase virtuals
        protected abstract void SetupSerialPort();
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IDevice virtual methods
        /// <summary>
        /// Called by <see cref="Initialize"/> after the port has been opened.  This can be overridden by children to provide device specific initialization.
        /// </summary>
        protected virtual void InitializeDevice()
        {
            // virtual routine does nothing
        }

        /// <summary>
        /// Called by <see cref="Close"/> before the port has been closed.  This can be overridden by children to provide device specific restoration.
        /// </summary>
        protected virtual void CloseDevice()
        {
            // virtual routine does nothing
        }
        #endregion

        #region IExceptionFactory Exceptions
        protected static InvalidOperationException MustBeInitializedException()
        {
            return new InvalidOperationException("device must be initialized");
        }

        /// <summary>
        /// Builds a ProtocolException that names the query and, when one was received, stores the
        /// raw reply under Data["response"] for diagnostics.
        /// </summary>
        protected static ProtocolException UnexpectedResponseException(string query, string response)
        {
            ProtocolException exception;

            exception = new ProtocolException(String.Format("Unexpected response to the \"{0}\" query", query));
            if (!String.IsNullOrEmpty(response))
            {
                exception.Data["response"] = response;
            }
            return exception;
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// The port is disposed only on the explicit Dispose path; subclasses release their own
        /// resources and then call this.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                port.Dispose();
            }
        }
        #endregion
    }
}

namespace Peldenor.Products
{
    #region Tuple
    /// <summary>
    /// .NET Framework 3.5 has no System.Tuple, so this internal pair type supplies one with
    /// read-only items.
    /// </summary>
    internal class Tuple<T1, T2>
    {
        #region Constructors
        internal Tuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
        #endregion

        #region Properties
        public T1 Item1
        {
            get;
            private set;
        }

        public T2 Item2
        {
            get;
            private set;
        }
        #endregion
    }
    #endregion

    #region Tuple static
    /// <summary>
    /// Lets the generic arguments be inferred from the items, as in Tuple.Create(1, "a").
    /// </summary>
    internal static class Tuple
    {
        #region Type-inferred Constructors
        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new Tuple<T1, T2>(item1, item2);
        }
        #endregion
    }
    #endregion
}

namespace Peldenor.Products
{
    /// <summary>
    /// Holds received bytes in the region [DataStart, DataEnd) of a fixed array. New data is
    /// appended at DataEnd and parsed packets advance DataStart, and ShiftData moves the unread
    /// bytes to the front when room at the end runs short.
    /// </summary>
    internal class UsbhStreamingMeasurementsBuffer
    {
        /// <summary>
        /// Header plus four value bytes; with every value byte escaped a packet reaches
        /// MaximumPacketSize, 2 + 8 = 10.
        /// </summary>
        public const int MininumPacketSize = 6;
        public const int MaximumPacketSize = 10;
        private int minimumCapacity = 1;

        #region Constructor
        public UsbhStreamingMeasurementsBuffer(int capacity)
        {
            RawBuffer = new byte[capacity];
            // For example, a capacity of 100 gives 10, and anything under 10 gives 1.
            minimumCapacity = Math.Max(1, capacity / MaximumPacketSize);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Number of received bytes not yet consumed by parsing or DiscardData.
        /// </summary>
        public int Count
        {
            get
            {
                return DataEnd - DataStart;
            }
        }

        /// <summary>
        /// Free space after DataEnd only; space freed before DataStart is not counted until
        /// ShiftData compacts.
        /// </summary>
        public int CapacityRemaining
        {
            get
            {
                return RawBuffer.Length - DataEnd;
            }
        }
        #endregion

        #region read-only Properties
        private int DataStart
        {
            get;
            set;
        }

        private int DataEnd
        {
            get;
            set;
        }

        private byte[] RawBuffer
        {
            get;
            set;
        }
        #endregion

        #region Methods
        public void ClearBuffer()
        {
            DataStart = DataEnd = 0;
        }

        /// <summary>
        /// readFunc has the (buffer, offset, count) to bytes-read shape of SerialPort.Read, and its
        /// result is added to DataEnd. The data is first compacted so at least one maximum-size
        /// packet fits after DataEnd whenever unread bytes exist.
        /// </summary>
        public int ReadFrom(Func<byte[], int, int, int> readFunc)
        {
            ShiftData(MaximumPacketSize);
            int bytesRead = readFunc(RawBuffer, DataEnd, CapacityRemaining);
            DataEnd += bytesRead;
            return bytesRead;
        }

        /// <summary>
        /// Marks count unread bytes as consumed without looking at them.
        /// </summary>
        public void DiscardData(int count)
        {
            DataStart += count;
        }

        /// <summary>
        /// Lazily yields the values of complete packets, and DataStart moves only as the caller
        /// enumerates, so stopping early leaves later packets in the buffer. A header that fails to
        /// parse while 10 or more bytes follow it is treated as a false match, and the scan moves
        /// one byte past it. With fewer bytes after it, the packet may just be incomplete, so
        /// parsing stops and those bytes stay for the next ReadFrom.
        /// </summary>
        public IEnumerable<double> ParseMeasurements()
        {
            var bytePattern = new byte[] { 0xAA, 0x3B };
            int packetStart = RawBuffer.FindByteSequence(bytePattern, DataStart);
            // FindByteSequence searches the whole array, so a match at or past DataEnd would be
            // stale bytes and ends the loop.
            while (packetStart != -1 && (packetStart + MininumPacketSize) <= DataEnd && Count > 0 && packetStart < DataEnd)
            {
                float measurement;
                int packetdSize;
                if (RawBuffer.TryParseUsbh3BPacket(packetStart, DataEnd - packetStart, out measurement, out packetdSize))
                {
                    // Advancing before yield means an enumerator that is not resumed still leaves
                    // this packet consumed.
                    DataStart = packetStart + packetdSize;
                    yield return measurement;
                }
                else
                {
                    // For example, with DataEnd - packetStart = 7 and a failed parse, the 7 bytes
                    // might still grow into an escaped packet, so they are kept.
                    if ((DataEnd - packetStart) >= MaximumPacketSize)
                    {
                        DataStart = packetStart + 1;
                    }
                    else
                    {
                        // not enough data, leave bytes for next loop
                        break;
                    }
                }
                packetStart = RawBuffer.FindByteSequence(bytePattern, DataStart);
            }
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Compacts only when fewer than minCapacity bytes are free at the end. For example, with a
        /// 100-byte array, DataStart 95 and DataEnd 100, the 5 unread bytes move to 0..4 and the
        /// region becomes [0, 5).
        /// </summary>
        private void ShiftData(int minCapacity)
        {
            // With nothing unread, resetting both ends frees the whole array with no copying.
            if (Count == 0)
            {
                DataStart = DataEnd = 0;
                return;
            }

            if (CapacityRemaining < minCapacity)
            {
                int originalCount = Count;
                // Copying forward is correct even if the ranges overlap, because the target index
                // 0 is never after DataStart; Buffer.BlockCopy handles the overlap for longer
                // runs.
                if (originalCount < 32)
                {
                    for (int i = 0; i < originalCount; i++)
                    {
                        RawBuffer[i] = RawBuffer[DataStart + i];
                    }
                }
                else
                {
                    Buffer.BlockCopy(RawBuffer, DataStart, RawBuffer, 0, originalCount);
                }
                // Count still uses the old DataStart and DataEnd here, so it equals originalCount;
                // DataStart must be reset after this line, not before.
                DataEnd = Count;
                DataStart = 0;
            }
        }
        #endregion
    }
}

namespace Peldenor.Products.Usb
{
    /// <summary>
    /// Driver for the PX51 USB sensor: commands go out as text lines and replies are read up to the
    /// prompt, and the latest known filter and rate settings are cached in fields. While the
    /// streaming thread runs, every command method refuses to run, so two readers never share the
    /// port.
    /// </summary>
    public class PX51Usbh : UsbDriverBase
    {
        #region Constants
        /// <summary>
        /// The device prints this after each command reply; reading up to it consumes the rest of
        /// the reply.
        /// </summary>
        private const string UserPrompt = ">";

        /// <summary>
        /// The numeric value is the code sent with and parsed from the RATE command.
        /// </summary>
        public enum Rate
        {
            Sps5 = 0,
            Sps10 = 1,
            Sps20 = 2,
            Sps40 = 3,
            Sps80 = 4,
            Sps160 = 5,
            Sps320 = 6,
            Sps640 = 7,
            Sps1000 = 8
        }
        #endregion

        #region Fields
        private string firmwareName;
        private string firmwareVersion;
        private string range;
        private string units;
        private int iirFilter;
        private int movingAverageFilter;
        private int boxcarFilter;
        private Rate sampleRate;

        /// <summary>
        /// The thread and both events coordinate streaming: notStreamingEvent is signalled while no
        /// stream runs, and requestStopStreaming asks the thread to end its loop.
        /// </summary>
        private Thread streamingThread;
        private AutoResetEvent requestStopStreaming;
        private ManualResetEvent notStreamingEvent;
        #endregion

        #region Life Cycle
        public PX51Usbh()
        {
            requestStopStreaming = new AutoResetEvent(false);
            // Starts signalled, so a new object reports IsStreaming as false.
            notStreamingEvent = new ManualResetEvent(true);
        }
        #endregion

        #region Events
        public event EventHandler<ReadingsReceivedEventArgs> ReadingsReceived;
        #endregion

        #region Properties
        public string FirmwareName
        {
            get
            {
                return firmwareName;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return firmwareVersion;
            }
        }

        public string Range
        {
            get
            {
                return range;
            }
        }

        public string Units
        {
            get
            {
                return units;
            }
        }

        /// <summary>
        /// The getters return cached fields, and the setters send the value to the device and store
        /// the value the device echoes back. boxcarFilter and sampleRate are not queried during
        /// initialization, so until set they read as 0 and Sps5.
        /// </summary>
        public int IirFilter
        {
            get
            {
                return iirFilter;
            }
            set
            {
                WriteIirFilter(value);
            }
        }

        public int MovingAverageFilter
        {
            get
            {
                return movingAverageFilter;
            }
            set
            {
                WriteMovingAverageFilter(value);
            }
        }

        public int BoxcarFilter
        {
            get
            {
                return boxcarFilter;
            }
            set
            {
                WriteBoxcarFilter(value);
            }
        }

        public Rate SampleRate
        {
            get
            {
                return sampleRate;
            }
            set
            {
                WriteSampleRate(value);
            }
        }

        /// <summary>
        /// A zero-timeout WaitOne tests the event without blocking: unsignalled means the streaming
        /// thread is still running.
        /// </summary>
        public bool IsStreaming
        {
            get
            {
                return !(notStreamingEvent.WaitOne(0));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Delegates to the generic base search with this model's identifier string, giving one
        /// driver object per match.
        /// </summary>
        public static IEnumerable<PX51Usbh> DetectDevices()
        {
            return UsbDriverBase.DetectDevices<PX51Usbh>("USBPX3");
        }

        /// <summary>
        /// Sends P and takes the first space-separated token of the reply line as the value, so a
        /// reply such as "12.5 X" gives 12.5, whatever the current culture.
        /// </summary>
        public double ReadPressure()
        {
            double result;

            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("P");
            string response = Port.ReadLine();
            // Consumes everything up to the prompt so leftover text does not become the next
            // command's reply.
            Port.ReadTo(UserPrompt);
            if (!Double.TryParse(response.Split(new char[] { ' ' }, 2)[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw SerialDeviceBase.UnexpectedResponseException("P", response);
            }
            return result;
        }

        /// <summary>
        /// The B command answers with a binary packet instead of text, which keeps the device's
        /// full float value.
        /// </summary>
        public float ReadPressureFullPrecision()
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("B");
            return ReadBCommandResponse();
        }

        /// <summary>
        /// Does nothing if a stream is already running, so repeated calls do not start a second
        /// thread.
        /// </summary>
        public void StartStreaming()
        {
            if (!IsStreaming)
            {
                // Reset before the thread starts, so IsStreaming is already true when this method
                // returns and command methods are blocked at once.
                notStreamingEvent.Reset();
                // Clears a stop request left by a StopStreaming call made while no stream was
                // running.
                requestStopStreaming.Reset();
                streamingThread = new Thread(MonitorStreaming);
                streamingThread.IsBackground = true;
                streamingThread.Name = "PX51-USBH (" + SerialNumber + ") streaming";
                streamingThread.Start();
            }
        }

        /// <summary>
        /// Can be called when not streaming; the stop request then stays set until the next
        /// StartStreaming clears it.
        /// </summary>
        public void StopStreaming()
        {
            requestStopStreaming.Set();
            if (streamingThread != null)
            {
                // Waits up to 5 seconds; the loop checks the stop request at least every 250 ms,
                // and its shutdown adds about 400 ms of sleeps.
                streamingThread.Join(TimeSpan.FromSeconds(5));
            }
            if (IsInitialized)
            {
                // Discards bytes that arrived after the thread stopped reading, so the next
                // command reads its own reply.
                Port.ReadExisting();
            }
        }
        #endregion

        #region SerialDeviceBase Methods
        protected static InvalidOperationException MustNotBeStreamingException()
        {
            return new InvalidOperationException("device is busy streaming");
        }
        #endregion

        #region SerialDeviceBase overrides
        /// <summary>
        /// Applied by Initialize before the port opens.
        /// </summary>
        protected override void SetupSerialPort()
        {
            Port.BaudRate = 115200;
            Port.DataBits = 8;           
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            // WriteLine and ReadLine use this terminator, so command lines end with CR LF and
            // reply lines are split on it.
            Port.NewLine = "\r\n";
        }

        /// <summary>
        /// Puts the device into a known state, then caches the firmware name, version, range line,
        /// units and the two filter settings. Every read here can throw TimeoutException or
        /// ProtocolException, which leaves the port open but the cached fields partly filled.
        /// </summary>
        protected override void InitializeDevice()
        {
            string[] responses;

            base.InitializeDevice();

            // Sends PS with a bare CR, then discards any pending output, so the ENQ reply is not
            // mixed with earlier bytes.
            Port.Write("PS\r");
            Port.ReadExisting();

            // ENQ answers with three lines in a fixed order, followed by the prompt.
            Port.WriteLine("ENQ");
            firmwareName = Port.ReadLine();
            firmwareVersion = Port.ReadLine();
            range = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            // The range line is split into at most four fields, and the fourth, which keeps any
            // further spaces, is taken as units; with fewer fields units stays null.
            responses = range.Split(new char[] { ' ' }, 4);
            if (responses.Length == 4)
            {
                units = responses[3].Trim();
            }
            iirFilter = ReadIirFilter();
            movingAverageFilter = ReadMovingAverageFilter();
        }
        #endregion

        #region Raise Events
        /// <summary>
        /// Called on the streaming thread, so subscribers run there and must not block it for long.
        /// </summary>
        protected virtual void OnReadingsReceived(ReadingsReceivedEventArgs args)
        {
            // Copies the delegate so a subscriber removed on another thread between the test and
            // the call cannot cause a null call.
            var handler = ReadingsReceived;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion

        #region IDevice Members
        /// <summary>
        /// Stops the stream first so the thread is no longer using the port or the events when they
        /// are closed and the base disposes the port.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (IsStreaming)
                {
                    StopStreaming();
                }
                notStreamingEvent.Close();
                requestStopStreaming.Close();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Command Parsers
        /// <summary>
        /// Expects three space-separated fields with an integer third; for example "A B 4" gives 4.
        /// The split limit of 3 puts any further text into the third field, where it makes the
        /// parse fail.
        /// </summary>
        private static int ParseIirFilterReponse(string line)
        {
            string[] units = line.Split(new char[] { ' ' }, 3);
            int result;
            if (units.Length != 3 || !int.TryParse(units[2], out result))
            {
                throw SerialDeviceBase.UnexpectedResponseException("IFILTER", line);
            }
            return result;
        }

        private static int ParseMovingAverageFilterReponse(string line)
        {
            string[] units = line.Split(new char[] { ' ' }, 3);
            int result;
            if (units.Length != 3 || !int.TryParse(units[2], out result))
            {
                throw SerialDeviceBase.UnexpectedResponseException("MFILTER", line);
            }
            return result;
        }

        private static int ParseBoxcarFilterReponse(string line)
        {
            string[] units = line.Split(new char[] { ' ' }, 3);
            int result;
            if (units.Length != 3 || !int.TryParse(units[2], out result))
            {
                throw SerialDeviceBase.UnexpectedResponseException("AVG", line);
            }
            return result;
        }

        /// <summary>
        /// The integer is cast to Rate without a range check, so a code outside 0..8 comes back as
        /// an unnamed Rate value.
        /// </summary>
        private static Rate ParseSampleRateReponse(string line)
        {
            string[] units = line.Split(new char[] { ' ' }, 3);
            int result;
            if (units.Length != 3 || !int.TryParse(units[2], out result))
            {
                throw SerialDeviceBase.UnexpectedResponseException("RATE", line);
            }
            return (Rate)result;
        }

        /// <summary>
        /// Decoder used by the streaming loop: like TryParseUsbh3BPacket, it reports an incomplete
        /// packet by setting bytesConsumed to 0. Unlike it, an 0xAA in the payload is skipped
        /// whatever byte follows, and a bad header throws.
        /// </summary>
        private static float Parse3BPacket(byte[] buffer, int offset, out int bytesConsumed)
        {
            // The caller has already matched the header, so this check only matters for other
            // callers.
            if (offset + 1 < buffer.Length)
            {
                if (buffer[offset] != 0xAA || buffer[offset + 1] != 0x3B)
                {
                    throw new ProtocolException("Not a valid 3B packet");
                }
            }

            byte[] data = new byte[4];
            int valueBytes = 0;
            int i = offset + 2;
            while (valueBytes < data.Length && i < buffer.Length)
            {
                if (buffer[i] == 0xAA)
                {
                    i++;
                }

                // Reached when an 0xAA escape is the last byte in the buffer, so its partner byte
                // has not arrived yet.
                if (i >= buffer.Length)
                {
                    // input buffer is not large enough to encompass the entire packet.
                    bytesConsumed = 0;
                    return 0.0f;
                }

                data[valueBytes++] = buffer[i++];
            }

            if (valueBytes != 4)
            {
                // input buffer is not large enough to encompass the entire packet.
                bytesConsumed = 0;
                return 0.0f;
            }

            // Includes header and escape bytes; for example, AA 3B 01 AA AA 02 03 gives 7.
            bytesConsumed = i - offset;

            return BitConverter.ToSingle(data, 0);
        }
        #endregion

        #region Property Methods
        /// <summary>
        /// Each read and write helper checks state, sends its command, reads the one-line reply and
        /// then the prompt, and parses the reply. The write helpers store the echoed value, which
        /// may differ from the one requested.
        /// </summary>
        private int ReadIirFilter()
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("IFILTER");
            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            return ParseIirFilterReponse(response);
        }

        private void WriteIirFilter(int value)
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("IFILTER " + value.ToString());
            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            // Parsing happens after the prompt is consumed, so an unexpected reply still leaves
            // the stream aligned for the next command.
            iirFilter = ParseIirFilterReponse(response);
        }

        private int ReadMovingAverageFilter()
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("MFILTER");
            string responses = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            return ParseMovingAverageFilterReponse(responses);
        }

        private void WriteMovingAverageFilter(int value)
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("MFILTER " + value.ToString());
            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            movingAverageFilter = ParseMovingAverageFilterReponse(response);
        }

        private int ReadBoxcarFilter()
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("AVG");
            string responses = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            return ParseBoxcarFilterReponse(responses);
        }

        private void WriteBoxcarFilter(int value)
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("AVG " + value.ToString());
            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            boxcarFilter = ParseBoxcarFilterReponse(response);
        }

        private Rate ReadSampleRate()
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("RATE");
            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            return ParseSampleRateReponse(response);
        }

        /// <summary>
        /// The RATE reply has an extra first line, which is discarded, and the second line, which
        /// holds the value, can take up to 8 seconds. The usual timeout is restored after the
        /// prompt is read.
        /// </summary>
        private void WriteSampleRate(Rate value)
        {
            if (!IsInitialized)
            {
                throw SerialDeviceBase.MustBeInitializedException();
            }
            if (IsStreaming)
            {
                throw MustNotBeStreamingException();
            }

            Port.WriteLine("RATE " + ((int)value).ToString());
            Port.ReadLine();
            int timeout = Port.ReadTimeout;
            Port.ReadTimeout = 8000;
            string response;
            try
            {
                response = Port.ReadLine();
                Port.ReadTo(UserPrompt);
            }
            finally
            {
                Port.ReadTimeout = timeout;
            }
            sampleRate = ParseSampleRateReponse(response);
        }

        /// <summary>
        /// Reads one packet into a 10-byte buffer, the largest a packet can be. It collects at
        /// least the 6-byte minimum, checks the header, then keeps reading until the packet
        /// decodes.
        /// </summary>
        private float ReadBCommandResponse()
        {
            byte[] buffer = new byte[10];
            int count = Port.Read(buffer, 0, 10);
            // Port.Read may return fewer bytes than asked for, so it loops until the minimum has
            // arrived; each read throws after ReadTimeout.
            while (count < 6)
            {
                count += Port.Read(buffer, count, 10 - count);
            }
            // The exception records all ten buffer bytes as hex, including any that were not
            // received.
            if (buffer[0] != 0xAA || buffer[1] != 0x3B)
            {
                throw SerialDeviceBase.UnexpectedResponseException("B", String.Join(", ", buffer.Select(b => b.ToString("X2")).ToArray()));
            }
            int useful = 0;
            float result;
            // A failed parse here usually means escape bytes made the packet longer than what has
            // arrived so far.
            while (!buffer.TryParseUsbh3BPacket(0, count, out result, out useful))
            {
                if (count >= 10)
                {
                    throw SerialDeviceBase.UnexpectedResponseException("B", String.Join(", ", buffer.Select(b => b.ToString("X2")).ToArray()));
                }
                count += Port.Read(buffer, count, 10 - count);
            }
            return result;
        }
        #endregion

        #region Asynchronous Methods
        /// <summary>
        /// The streaming thread body. It subscribes to DataReceived, sends PC, and then reads,
        /// decodes and publishes packets until a stop is requested. Up to nine unparsed bytes are
        /// carried from one read to the next in a 10-byte buffer. The finally block always unhooks
        /// the handler and signals notStreamingEvent, so IsStreaming turns false and
        /// StopStreaming's Join can finish.
        /// </summary>
        private void MonitorStreaming()
        {
            using (ManualResetEvent dataReceivedEvent = new ManualResetEvent(false))
            {
                // Runs on the port's event thread and only signals, so all reading stays on this
                // thread.
                SerialDataReceivedEventHandler serialEventHandler = new SerialDataReceivedEventHandler(
                    (s, e) =>
                    {
                        if (e.EventType == SerialData.Chars)
                        {
                            dataReceivedEvent.Set();
                        }
                    }
                );
                try
                {
                    Port.DataReceived += serialEventHandler;

                    // Discards stale input so the first bytes read belong to the stream.
                    Port.ReadExisting();
                    Port.WriteLine("PC");

                    byte[] buffer = new byte[10];
                    int dataOffset = 0;
                    int dataLength = 0;
                    int nonResponsiveIterations = 0;
                    // Testing the auto-reset stop event here also clears it when it is seen.
                    while (!requestStopStreaming.WaitOne(0))
                    {
                        // The 250 ms wait bounds how long a stop request can go unnoticed while no
                        // data arrives.
                        if (!dataReceivedEvent.WaitOne(250))
                        {
                            nonResponsiveIterations++;
                            continue;
                        }
                        int bytesToRead = Port.BytesToRead;
                        // Clears the signal so the next wait blocks until more characters arrive.
                        dataReceivedEvent.Reset();
                        // Carried-over bytes go first, so a packet split across two reads is
                        // parsed as a whole.
                        byte[] dataRead = new byte[bytesToRead + dataLength];
                        Buffer.BlockCopy(buffer, dataOffset, dataRead, 0, dataLength);
                        int bytesRead = Port.Read(dataRead, dataLength, bytesToRead);
                        if (bytesRead < bytesToRead)
                        {
                            Array.Resize(ref dataRead, dataLength + bytesRead);
                        }
                        nonResponsiveIterations = 0;
                        int index = 0;
                        List<double> measurements = new List<double>();
                        // Six bytes is the smallest packet, so fewer than six left cannot hold
                        // one.
                        while (index <= dataRead.Length - 6)
                        {
                            if (dataRead[index] == 0xAA && dataRead[index + 1] == 0x3B)
                            {
                                int bytesConsumed = 0;
                                float value = Parse3BPacket(dataRead, index, out bytesConsumed);
                                // An incomplete packet ends the scan with index at its header, so
                                // those bytes are carried to the next pass.
                                if (bytesConsumed == 0)
                                {
                                    break;
                                }
                                index += bytesConsumed;
                                measurements.Add(value);
                            }
                            else
                            {
                                index++;
                            }
                        }
                        if (measurements.Count > 0)
                        {
                            OnReadingsReceived(new ReadingsReceivedEventArgs(measurements));
                        }
                        // The carry is at most 9 bytes: an incomplete packet is shorter than the
                        // 10-byte maximum, and otherwise fewer than 6 bytes remain. It always fits
                        // in buffer.
                        if (index < dataRead.Length)
                        {
                            dataOffset = 0;
                            dataLength = (dataRead.Length - index);
                            Buffer.BlockCopy(dataRead, index, buffer, dataOffset, dataLength);
                        }
                        else
                        {
                            dataLength = 0;
                        }
                    }
                    // Sends PS twice, 200 ms apart, and discards the output before the port is
                    // handed back to the command methods.
                    Port.Write("PS\r");
                    Thread.Sleep(200);
                    Port.Write("PS\r");
                    Thread.Sleep(200);
                    Port.ReadExisting();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Unhooking before setting notStreamingEvent means no handler from this run
                    // can signal a later stream's event.
                    Port.DataReceived -= serialEventHandler;
                    notStreamingEvent.Set();
                }
            }
        }
        #endregion
    }
}
