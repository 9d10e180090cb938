/*
 * Drives a measuring device over serial at 115200 baud in two modes: request and reply, and
 * continuous streaming on a background thread. Text commands follow the same command, reply line
 * and ">" prompt cycle as the other drivers here. The "B" command and streaming instead return
 * binary packets that begin with 0xAA 0x3B. InitializeDevice first stops any sampling and drops
 * pending input, then reads ENQ and caches range, units, filters and sample rate.
 * notStreamingEvent is the shared streaming flag: StartStreaming clears it and MonitorStreaming
 * sets it when its thread ends. The request-and-reply methods throw while streaming, since the
 * streaming thread reads the same port.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO.Ports;

namespace Peldenor.Products.Usb
{
    public class UsbInline : UsbDriverBase
    {
        private const string UserPrompt = ">";

        private string firmwareName;
        private string firmwareVersion;
        /// <summary>
        /// Holds the raw third ENQ line. Units is derived from it during InitializeDevice and stays
        /// null if the line has fewer than four space-separated parts.
        /// </summary>
        private string range;
        private string units;

        private int iirFilter;
        private int movingAverageFilter;
        private int boxcarFilter;
        /// <summary>
        /// These device settings are refreshed during InitializeDevice and by the setters from the
        /// device's echoed reply.
        /// </summary>
        private Rate sampleRate;

        private Thread streamingThread;
        /// <summary>
        /// This auto-reset signal asks MonitorStreaming to leave its loop, which tests it without
        /// waiting once per pass.
        /// </summary>
        private AutoResetEvent requestStopStreaming;
        /// <summary>
        /// Starts signaled, meaning idle. StartStreaming resets it and MonitorStreaming's finally
        /// block sets it again, so IsStreaming stays true until the thread has finished with the
        /// port.
        /// </summary>
        private ManualResetEvent notStreamingEvent;

        public UsbInline()
        {
            requestStopStreaming = new AutoResetEvent(false);
            notStreamingEvent = new ManualResetEvent(true);
        }

        /// <summary>
        /// Raised on the streaming thread, not the caller's, once per chunk of input that held at
        /// least one complete packet.
        /// </summary>
        public event EventHandler<ReadingsReceivedEventArgs> ReadingsReceived;

        public string FirmwareName
        {
            get { return firmwareName; }
        }

        public string FirmwareVersion
        {
            get { return firmwareVersion; }
        }

        public string Range
        {
            get { return range; }
        }

        public string Units
        {
            get { return units; }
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
            // A zero-timeout wait only tests the event's state; unsignaled means a streaming
            // thread has been started and has not yet finished.
            get { return !notStreamingEvent.WaitOne(0); }
        }

        public static IEnumerable<UsbInline> DetectDevices()
        {
            return DetectDevices<UsbInline>("USBINF");
        }

        /// <summary>
        /// Reads the current measurment.
        /// </summary>
        [Obsolete("Replaced by the better named ReadMeasurement method.")]
        public double ReadPressure()
        {
            return ReadMeasurement();
        }

        /// <summary>
        /// Reads the current measurment.
        /// </summary>
        public double ReadMeasurement()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("P");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            double result;
            string[] bits = response.Split(new char[] { ' ' }, 2);
            // The first space-separated token is parsed. Split always yields at least one element,
            // so a reply without a space is parsed whole: "12.34 x" and "12.34" both give 12.34.
            if (!double.TryParse(bits[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw UnexpectedResponseException("P", response);
            }

            return result;
        }

        /// <summary>
        /// Reads the current measurment with the highest available precision.
        /// </summary>
        public float ReadMeasurementFullPrecision()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("B");

            // The reply to "B" is binary with no line ending, so it is read as bytes rather than
            // with ReadLine.
            return ReadBCommandResponse();
        }

        public void StartStreaming()
        {
            // Calling this while already streaming does nothing. Both events are reset before the
            // thread starts, so IsStreaming is already true when this returns.
            if (!IsStreaming)
            {
                notStreamingEvent.Reset();
                requestStopStreaming.Reset();
                streamingThread = new Thread(MonitorStreaming);
                // Marked as background, so a running stream does not keep the process alive.
                streamingThread.IsBackground = true;
                streamingThread.Name = "USB In-line (" + SerialNumber + ") streaming";
                streamingThread.Start();
            }
        }

        public void StopStreaming()
        {
            // Signals the loop even if no thread is running. The join waits at most five seconds
            // and continues whether or not the thread has ended.
            requestStopStreaming.Set();
            if (streamingThread != null)
                streamingThread.Join(TimeSpan.FromSeconds(5));

            // Drops whatever the device sent after the last parsed packet.
            if (IsInitialized)
                Port.ReadExisting();
        }

        protected static InvalidOperationException MustNotBeStreamingException()
        {
            return new InvalidOperationException("device is busy streaming");
        }

        protected override void SetupSerialPort()
        {
            Port.BaudRate = 115200;
            Port.DataBits = 8;
            Port.Parity = Parity.None;
            Port.StopBits = StopBits.One;
            Port.Handshake = Handshake.None;
            Port.NewLine = "\r\n";
        }

        protected override void InitializeDevice()
        {
            base.InitializeDevice();

            // Quit sampling
            Port.Write("PS\r");
            // Discards any streamed bytes or partial replies so that the ENQ reply starts with its
            // first line.
            Port.ReadExisting();

            Port.WriteLine("ENQ");

            // <firmware name>\r\n
            firmwareName = Port.ReadLine();

            // <firmware rev>\r\n
            firmwareVersion = Port.ReadLine();

            // <pressure range and units>\r\n
            range = Port.ReadLine();

            // >
            Port.ReadTo(UserPrompt);

            // Splits the range line into at most four parts and keeps the fourth, trimmed, as
            // units, so "a b c d" gives "d" and "a b c d e" gives "d e".
            string[] temp = range.Split(new char[] { ' ' }, 4);
            if (temp.Length == 4)
                units = temp[3].Trim();

            iirFilter = ReadIirFilter();
            movingAverageFilter = ReadMovingAverageFilter();
            boxcarFilter = ReadBoxcarFilter();
            sampleRate = ReadSampleRate();
        }

        protected virtual void OnReadingsReceived(ReadingsReceivedEventArgs args)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null dereference.
            var handler = ReadingsReceived;
            if (handler != null)
                handler(this, args);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Streaming is stopped before the events are closed because the streaming thread
                // signals notStreamingEvent when it exits.
                if (IsStreaming)
                    StopStreaming();
                notStreamingEvent.Close();
                requestStopStreaming.Close();
            }
            base.Dispose(disposing);
        }

        private static int ParseIirFilterReponse(string line)
        {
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

        private static int ParseBoxcarFilterReponse(string line)
        {
            string[] bits = line.Split(new char[] { ' ' }, 3);

            int result;
            if (bits.Length != 3 || !int.TryParse(bits[2], out result))
                throw UnexpectedResponseException("AVG", line);

            return result;
        }

        private static Rate ParseSampleRateReponse(string line)
        {
            string[] bits = line.Split(new char[] { ' ' }, 3);

            int result;
            if (bits.Length != 3 || !int.TryParse(bits[2], out result))
                throw UnexpectedResponseException("RATE", line);

            // The integer is cast straight to Rate, so a reply ending in 3 becomes Sps40.
            return (Rate)result;
        }

        /// <summary>
        /// Decodes one packet at offset: two header bytes, then four data bytes, where a 0xAA byte
        /// is skipped and the byte after it is taken. For example, AA 3B 01 AA AA 02 03 yields data
        /// 01 AA 02 03 with bytesConsumed 7. When the buffer ends before four data bytes are
        /// collected, it returns 0 with bytesConsumed 0, which the caller treats as an incomplete
        /// packet.
        /// </summary>
        private static float Parse3BPacket(byte[] buffer, int offset, out int bytesConsumed)
        {
            if (offset + 1 < buffer.Length)
                if (buffer[offset] != 0xAA || buffer[offset + 1] != 0x3B)
                    throw new ProtocolException("Not a valid 3B packet");

            byte[] readingData = new byte[4];
            int readingDataIndex = 0;
            int inputIndex = offset + 2;
            while (readingDataIndex < readingData.Length && inputIndex < buffer.Length)
            {
                if (buffer[inputIndex] == 0xAA)
                    inputIndex++;

                if (inputIndex >= buffer.Length)
                {
                    bytesConsumed = 0;
                    return 0.0f;
                }

                readingData[readingDataIndex++] = buffer[inputIndex++];
            }

            if (readingDataIndex != 4)
            {
                bytesConsumed = 0;
                return 0.0f;
            }

            bytesConsumed = inputIndex - offset;
            // BitConverter reads the four bytes in the machine's byte order.
            return BitConverter.ToSingle(readingData, 0);
        }

        private int ReadIirFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("IFILTER");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseIirFilterReponse(response);
        }

        private void WriteIirFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("IFILTER " + value.ToString());

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            iirFilter = ParseIirFilterReponse(response);
        }

        private int ReadMovingAverageFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("MFILTER");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseMovingAverageFilterReponse(response);
        }

        private void WriteMovingAverageFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("MFILTER " + value.ToString());

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            movingAverageFilter = ParseMovingAverageFilterReponse(response);
        }

        private int ReadBoxcarFilter()
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("AVG");

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseBoxcarFilterReponse(response);
        }

        private void WriteBoxcarFilter(int value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            Port.WriteLine("AVG " + value.ToString());

            string response = Port.ReadLine();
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

            string response = Port.ReadLine();
            Port.ReadTo(UserPrompt);

            return ParseSampleRateReponse(response);
        }

        private void WriteSampleRate(Rate value)
        {
            if (!IsInitialized)
                throw MustBeInitializedException();

            if (IsStreaming)
                throw MustNotBeStreamingException();

            // The first reply line is read and discarded before the longer-timeout read of the
            // line that is parsed.
            Port.WriteLine("RATE " + ((int)value).ToString());
            Port.ReadLine();

            // Temporarily increase the read timeout to allow the device to
            // delay processing this command without causing a timeout here.
            int originalReadTimeout = Port.ReadTimeout;
            Port.ReadTimeout = 8000;

            string response;
            try
            {
                response = Port.ReadLine();
                Port.ReadTo(UserPrompt);
            }
            finally
            {
                // Restore normal read timeout
                Port.ReadTimeout = originalReadTimeout;
            }

            sampleRate = ParseSampleRateReponse(response);
        }

        private float ReadBCommandResponse()
        {
            // Ten bytes is the most this reply may take. Six, a header plus four data bytes with
            // none skipped, is the shortest possible packet.
            byte[] buffer = new byte[10];
            int bytesRead = Port.Read(buffer, 0, 10);
            // Port.Read can return fewer bytes than asked, so it loops until at least six bytes
            // are in the buffer.
            while (bytesRead < 6)
                bytesRead += Port.Read(buffer, bytesRead, 10 - bytesRead);

            if (buffer[0] == 0xAA && buffer[1] == 0x3B)
            {
                float result;
                int bytesUsed;
                // Parsing is retried after each further read until it succeeds. Once ten bytes are
                // in and it still fails, the buffer is reported in hex, such as "AA, 3B, 01, ...".
                while (!buffer.TryParseUsbh3BPacket(0, bytesRead, out result, out bytesUsed))
                {
                    if (bytesRead >= 10)
                        throw UnexpectedResponseException("B", string.Join(", ", buffer.Select(r => r.ToString("X2")).ToArray()));
                    bytesRead += Port.Read(buffer, bytesRead, 10 - bytesRead);
                }

                return result;
            }

            // A reply not starting with 0xAA 0x3B throws with the whole buffer listed in hex, with
            // unread slots showing as 00.
            throw UnexpectedResponseException("B", string.Join(", ", buffer.Select(r => r.ToString("X2")).ToArray()));
        }

        private void MonitorStreaming()
        {
            using (ManualResetEvent dataReceivedEvent = new ManualResetEvent(false))
            {
                // The handler only sets an event for character data, so all reading happens in the
                // loop below on this thread.
                SerialDataReceivedEventHandler portDataReceivedHandler = new SerialDataReceivedEventHandler(delegate(object sndr, SerialDataReceivedEventArgs args)
                {
                    if (args.EventType == SerialData.Chars)
                        dataReceivedEvent.Set();
                });

                try
                {
                    Port.DataReceived += portDataReceivedHandler;
                    // Stale input is discarded before "PC" is sent, so the first chunk holds only
                    // bytes sent after it.
                    Port.ReadExisting();
                    Port.WriteLine("PC");
                    byte[] carryInData = new byte[10];
                    int carryInIndex = 0;
                    int carryInLength = 0;

                    int dataReceivedEventTimeoutCount = 0;

                    // Each pass tests the stop request without blocking and then waits up to 250
                    // ms for data, so an idle line still rechecks the stop request about four
                    // times a second.
                    while (!requestStopStreaming.WaitOne(0))
                    {
                        if (!dataReceivedEvent.WaitOne(250))
                        {
                            dataReceivedEventTimeoutCount++;
                            continue;
                        }

                        int availableBytes = Port.BytesToRead;
                        dataReceivedEvent.Reset();

                        // Bytes left over from the previous chunk are copied to the front, so a
                        // packet split across two reads is parsed whole.
                        byte[] readBuffer = new byte[availableBytes + carryInLength];
                        Buffer.BlockCopy(carryInData, carryInIndex, readBuffer, 0, carryInLength);
                        int bytesRead = Port.Read(readBuffer, carryInLength, availableBytes);
                        // Read may return fewer bytes than BytesToRead reported, so the buffer is
                        // shrunk to keep the scan off the unfilled zeros.
                        if (bytesRead < availableBytes)
                        {
                            Array.Resize(ref readBuffer, carryInLength + bytesRead);
                        }

                        dataReceivedEventTimeoutCount = 0;

                        int i = 0;
                        List<double> readings = new List<double>();
                        // A packet needs at least six bytes, so scanning stops once fewer remain.
                        // Bytes before a 0xAA 0x3B pair are skipped one at a time.
                        while (i <= readBuffer.Length - 6)
                        {
                            if (readBuffer[i] == 0xAA && readBuffer[i + 1] == 0x3B)
                            {
                                int bytesUsed = 0;
                                float value = Parse3BPacket(readBuffer, i, out bytesUsed);
                                // An incomplete packet ends the scan, and its bytes from i onward
                                // are carried into the next chunk.
                                if (bytesUsed == 0)
                                    break;

                                i += bytesUsed;

                                readings.Add(value);
                            }
                            else
                            {
                                i++;
                            }
                        }
                        
                        if (readings.Count > 0)
                            OnReadingsReceived(new ReadingsReceivedEventArgs(readings));

                        // Copy any remaining (i.e. incomplete) bytes into the carry-in buffer.
                        if (i < readBuffer.Length)
                        {
                            carryInIndex = 0;
                            // For example, with the 8 bytes AA 3B 01 02 03 04 AA 3B, one packet
                            // uses 6 bytes and i becomes 6, so the last two bytes are carried
                            // over.
                            carryInLength = readBuffer.Length - i;
                            Buffer.BlockCopy(readBuffer, i, carryInData, carryInIndex, carryInLength);
                        }
                        else
                        {
                            carryInLength = 0;
                        }
                    }
                    
                    // Quit sampling
                    Port.Write("PS\r");
                    // The stop command is written a second time after 200 ms and input is
                    // discarded 200 ms later, so stream bytes that arrive after the first stop are
                    // dropped rather than left for the next command.
                    Thread.Sleep(200);
                    Port.Write("PS\r");
                    Thread.Sleep(200);
                    Port.ReadExisting();
                }
                catch (Exception)
                {
                    // Do nothing.
                }
                finally
                {
                    // Any exception in the loop or in a ReadingsReceived handler ends streaming
                    // without being rethrown. This cleanup still runs, detaching the port handler
                    // and marking the driver idle.
                    Port.DataReceived -= portDataReceivedHandler;

                    notStreamingEvent.Set();
                }
            }
        }

        /// <summary>
        /// These sample-rate codes are sent to and parsed from the RATE command as their integer
        /// values, from 0 for Sps5 through 8 for Sps1000.
        /// </summary>
        public enum Rate
        {
            Sps5 = 0,

            Sps10,

            Sps20,

            Sps40,

            Sps80,

            Sps160,

            Sps320,

            Sps640,

            Sps1000
        }
    }
}
