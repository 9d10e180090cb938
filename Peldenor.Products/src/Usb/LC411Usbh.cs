using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Peldenor.Products.Usb
{
    /// <summary>
    /// Provides an interface to an Peldenor USB tension load cell.
    /// </summary>
    public class LC411Usbh
        : UsbDriverBase
    {
        private const string UserPrompt = ">";

        private string firmwareName;
        private string firmwareVersion;
        private string range;
        private string units;
        private string serialNumber;
        private int iirFilter;
        private int movingAverageFilter;
        private int boxcarFilter;
        private Rate sampleRate;
        private Thread streamingThread;
        private AutoResetEvent requestStopStreaming;
        private ManualResetEvent notStreamingEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="LC411Usbh"/> class.
        /// </summary>
        public LC411Usbh()
        {
            requestStopStreaming = new AutoResetEvent(false);
            notStreamingEvent = new ManualResetEvent(true);
        }

        public event EventHandler<ReadingsReceivedEventArgs> ReadingsReceived;

        public string FirmwareName { get { return firmwareName; } }

        public string FirmwareVersion { get { return firmwareVersion; } }

        public string Range { get { return range; } }

        public string Units { get { return units; } }

        public override string SerialNumber
        {
            get { return serialNumber ?? UsbSerialNumber; }
        }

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
        
        public int BoxcarFilter
        {
            get { return boxcarFilter; }
            set { WriteBoxcarFilter(value); }
        }

        public Rate SampleRate 
        {
            get { return sampleRate; }
            set { WriteSampleRate(value); }
        }

        public bool IsStreaming
        {
            get { return !notStreamingEvent.WaitOne(0); }
        }

        public static IEnumerable<LC411Usbh> DetectDevices()
        {
            return DetectDevices<LC411Usbh>("USBLC1");
        }

        /// <summary>
        /// Reads the load on the cell as a floating point number (parsed from the "P" device command, 
        /// which is actually an integer string response).
        /// </summary>
        public double ReadLoad()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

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
        /// Reads the load on the cell as a full-precision 32-bit float, as parsed from the "B"
        /// (3B-prefixed command).
        /// </summary>
        public float ReadLoadFullPrecision()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("B");

            return ReadBCommandResponse();
        }

        /// <summary>
        /// Commands the LC411 to stream readings (using the "PC" and "PS" commands)
        /// until <see cref="StopStreaming"/> is called.
        /// </summary>
        /// <remarks>
        /// Calls to <see cref="StartStreaming"/> do nothing if streaming has already
        /// been started (until it is stopped).
        /// </remarks>
        public void StartStreaming()
        {
            if (!IsStreaming)
            {
                notStreamingEvent.Reset();
                requestStopStreaming.Reset();

                streamingThread = new Thread(MonitorStreaming);
                streamingThread.IsBackground = true;
                streamingThread.Name = "PX409-USBH (" + SerialNumber + ") streaming";
                streamingThread.Start();
            }
        }

        /// <summary>
        /// Requests that the streaming thread be stopped and waits (up to 5 seconds)
        /// for it to stop.
        /// </summary>
        /// <remarks>
        /// Calls to <see cref="StopStreaming"/> do nothing if the device is currently
        /// not streaming.
        /// </remarks>
        public void StopStreaming()
        {
            requestStopStreaming.Set();
            if (streamingThread != null)
                streamingThread.Join(TimeSpan.FromSeconds(5));

            if (IsInitialized)
                // Clear send/receive buffers to avoid buffered data.
                Port.ReadExisting();
        }

        /// <summary>
        /// Creates a new <see cref="InvalidOperationException"/> indicating that
        /// the device is not streaming.
        /// </summary>
        protected static InvalidOperationException MustNotBeStreamingException()
        {
            return new InvalidOperationException("device is busy streaming");
        }

        /// <summary>
        /// Performs USB serial port setup for the load cell.
        /// </summary>
        protected override void SetupSerialPort()
        {
            Port.BaudRate = 115200;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            Port.NewLine = "\r\n";
        }

        /// <summary>
        /// Sets up the load cell.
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

            // Read serial number.
            serialNumber = ReadSerialNumber();

            // Read IIR filter
            iirFilter = ReadIirFilter();

            // Read moving average filter
            movingAverageFilter = ReadMovingAverageFilter();

            // Read boxcar filter
            boxcarFilter = ReadBoxcarFilter();

            // Read sample rate
            sampleRate = ReadSampleRate();
        }

        /// <summary>
        /// Raises the <see cref="ReadingsReceived"/> event.
        /// </summary>
        /// <param name="args">
        /// A <see cref="ReadingsReceivedEventArgs"/> that contains
        /// the event data.
        /// </param>
        protected virtual void OnReadingsReceived(ReadingsReceivedEventArgs args)
        {
            var handler = ReadingsReceived;
            if (handler != null)
                handler(this, args);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (IsStreaming)
                    StopStreaming();

                notStreamingEvent.Close();
                requestStopStreaming.Close();
            }
            base.Dispose(disposing);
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
        
        private static int ParseBoxcarFilterReponse(string line)
        {
            var fields = line.Split(new[] { ' ' }, 3);

            int value;
            if (fields.Length != 3 || !int.TryParse(fields[2], out value))
                throw UnexpectedResponseException("AVG", line);

            return value;
        }

        private static Rate ParseSampleRateReponse(string line)
        {
            var fields = line.Split(new[] { ' ' }, 3);

            int value;
            if (fields.Length != 3 || !int.TryParse(fields[2], out value))
                throw UnexpectedResponseException("RATE", line);

            return (Rate)value;
        }

        private static float Parse3BPacket(byte[] buffer, int offset, out int bytesConsumed)
        {
            if (offset + 1 < buffer.Length)
            {
                if (buffer[offset] != 0xAA || buffer[offset + 1] != 0x3B)
                    throw new ProtocolException("Not a valid 3B packet");
            }

            var payload = new byte[4];
            var payloadBytes = 0;

            int i;
            for (i = offset + 2; payloadBytes < payload.Length && i < buffer.Length; i++)
            {
                if (buffer[i] == 0xAA)
                    i++;

                if (i >= buffer.Length)
                {
                    bytesConsumed = 0;
                    return 0;
                }
                
                payload[payloadBytes++] = buffer[i];
            }

            if (payloadBytes != 4)
            {
                bytesConsumed = 0;
                return 0;
            }

            bytesConsumed = i - offset;
            return BitConverter.ToSingle(payload, 0);
        }
        
        private string ReadSerialNumber()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("SNR");
            var line = Port.ReadLine();
            Port.ReadTo(UserPrompt);
            
            var fields = line.Split(new[] { ' ' }, 4);
            if (fields.Length != 4)
                throw UnexpectedResponseException("SNR", line);

            return fields[3].Trim();
        }

        /// <summary>
        /// Reads the current IIR filter setting.
        /// </summary>
        private int ReadIirFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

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
            if (IsStreaming)
                throw MustNotBeStreamingException();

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
            if (IsStreaming)
                throw MustNotBeStreamingException();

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
            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("MFILTER " + value);
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            movingAverageFilter = ParseMovingAverageFilterReponse(response);
        }

        /// <summary>
        /// Reads the Boxcar filter.
        /// </summary>
        private int ReadBoxcarFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("AVG");
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseBoxcarFilterReponse(response);
        }

        /// <summary>
        /// Sets the Boxcar filter.
        /// </summary>
        private void WriteBoxcarFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("AVG " + value);
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            boxcarFilter = ParseBoxcarFilterReponse(response);
        }

        private Rate ReadSampleRate()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("RATE");
            var response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseSampleRateReponse(response);
        }

        private void WriteSampleRate(Rate value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();
            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("RATE " + (int)value);
            Port.ReadLine();

            // This can apparently take quite a while to complete.  Documentation indicates up to 5 seconds.
            var prevReadTimeout = Port.ReadTimeout;
            Port.ReadTimeout = 8000;
            string response;
            try
            {
                response = Port.ReadLine();
                Port.ReadTo(UserPrompt);
            }
            finally
            {
                Port.ReadTimeout = prevReadTimeout;
            }

            sampleRate = ParseSampleRateReponse(response);
        }

        private float ReadBCommandResponse()
        {
            const int packetLength = 10;

            byte[] buffer = new byte[packetLength];
            var bytesRead = Port.Read(buffer, 0, packetLength);
            while (bytesRead < 6)
                bytesRead += Port.Read(buffer, bytesRead, packetLength - bytesRead);

            if (buffer[0] != 0xAA || buffer[1] != 0x3B)
                // Invalid data.
                throw UnexpectedResponseException("B", string.Join(", ", buffer.Select(b => b.ToString("X2")).ToArray()));

            // Keep reading until we have enough bytes to parse the 3B string, with unstuffing applied.
            float value;
            int bytesConsumed;
            while (!buffer.TryParseUsbh3BPacket(0, bytesRead, out value, out bytesConsumed))
            {
                if (bytesRead >= packetLength)
                    throw UnexpectedResponseException("B", string.Join(", ", buffer.Select(b => b.ToString("X2")).ToArray()));
                bytesRead += Port.Read(buffer, bytesRead, packetLength - bytesRead);
            }

            return value;
        }

        private void MonitorStreaming()
        {
            using (var dataReceivedEvent = new ManualResetEvent(false))
            {
                SerialDataReceivedEventHandler txHandler = (s, e) =>
                {
                    if (e.EventType == SerialData.Chars)
                        // Data has been received by the UART device.
                        dataReceivedEvent.Set();
                };

                try
                {
                    // Monitor for incoming streaming data.
                    Port.DataReceived += txHandler;

                    // Dump any existing incoming data.
                    Port.ReadExisting();

                    // Start streaming.
                    Port.WriteLine("PC");
                    
                    // Ensure we read at least one packet of data.
                    const int packetBufferSize = 10;
                    byte[] packetBuffer = new byte[packetBufferSize];
                    int packetBufferOffset = 0;
                    int incompletePacketBytes = 0;
                    int ticksWithNoData = 0;

                    while (!requestStopStreaming.WaitOne(0))
                    {
                        // Wait for either the user to stop streaming, or some new data.
                        if (!dataReceivedEvent.WaitOne(250))
                        {
                            ticksWithNoData++;

                            continue;
                        }

                        // Read out everything in the buffer, and then reset the event.
                        // Any incoming data after the last time the buffer is read causes the
                        // event to be set again.
                        int bytesToRead = Port.BytesToRead;
                        dataReceivedEvent.Reset();
                        
                        // Read the data.
                        ticksWithNoData = 0;
                        byte[] buffer = new byte[bytesToRead + incompletePacketBytes];
                        Buffer.BlockCopy(packetBuffer, packetBufferOffset, buffer, 0, incompletePacketBytes);
                        int bytesRead = Port.Read(buffer, incompletePacketBytes, bytesToRead);
                        if (bytesRead < bytesToRead)
                        {
                            Array.Resize(ref buffer, incompletePacketBytes + bytesRead);
                        }

                        // Parse until there is insufficient data to complete another packet.
                        int currentOffset = 0;
                        var packets = new List<double>();
                        while (currentOffset <= buffer.Length - 6)
                        {
                            // Looking for packet start.
                            if (buffer[currentOffset] == 0xAA && buffer[currentOffset + 1] == 0x3B)
                            {
                                // Parse the packet.
                                int bytesConsumed;
                                var reading = Parse3BPacket(buffer, currentOffset, out bytesConsumed);

                                // Insufficient bytes to parse a complete packet.
                                if (bytesConsumed == 0)
                                    break;

                                // Consumed a whole packet.
                                currentOffset += bytesConsumed;
                                packets.Add(reading);
                            }
                            else
                                currentOffset++;
                        }

                        // Report the readings.
                        if (packets.Count > 0)
                            OnReadingsReceived(new ReadingsReceivedEventArgs(packets));

                        // Keep any trailing bytes from the buffer.
                        if (currentOffset < buffer.Length)
                        {
                            packetBufferOffset = 0;
                            incompletePacketBytes = buffer.Length - currentOffset;
                            Buffer.BlockCopy(buffer, currentOffset, packetBuffer, packetBufferOffset, incompletePacketBytes);
                        }
                        else
                            incompletePacketBytes = 0;
                    }

                    // End streaming.

                    Port.Write("PS\r");
                    Thread.Sleep(200);

                    Port.Write("PS\r");
                    Thread.Sleep(200);

                    // Clear out any lingering data (docs indicate that the last line of streaming doesn't always make it).
                    Port.ReadExisting();
                }
                catch (Exception)
                {
                    // There are lots of things that can go wrong in a multithreaded environment:

                    // 1. Device disconnected
                    // 2. Port is closed
                }
                finally
                {
                    Port.DataReceived -= txHandler;
                    notStreamingEvent.Set();
                }
            }
        }

        /// <summary>
        /// The sample rate.
        /// </summary>
        public enum Rate
        {
            /// <summary>
            /// 5 samples/second.
            /// </summary>
            Sps5,

            /// <summary>
            /// 10 samples/second.
            /// </summary>
            Sps10,

            /// <summary>
            /// 20 samples/second.
            /// </summary>
            Sps20,

            /// <summary>
            /// 40 samples/second.
            /// </summary>
            Sps40,

            /// <summary>
            /// 80 samples/second.
            /// </summary>
            Sps80,

            /// <summary>
            /// 160 samples/second.
            /// </summary>
            Sps160,

            /// <summary>
            /// 320 samples/second.
            /// </summary>
            Sps320,

            /// <summary>
            /// 640 samples/second.
            /// </summary>
            Sps640,

            /// <summary>
            /// 1000 samples/second.
            /// </summary>
            Sps1000
        }
    }
}
