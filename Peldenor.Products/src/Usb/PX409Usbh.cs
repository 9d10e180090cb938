/*
 * Drives a pressure transducer over a serial port, using text commands whose replies end in a ">"
 * prompt and a binary framed format for full-precision and streamed readings. InitializeDevice
 * reads identity, range, filter and rate settings into cached fields. Each property setter sends a
 * command and caches the value the device reports back, not the value requested. StartStreaming
 * hands the port to a background thread running MonitorStreaming, which decodes framed readings
 * and raises ReadingsReceived until StopStreaming signals it. While that thread runs, every
 * command method refuses to touch the port, and notStreamingEvent is the shared flag they check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Peldenor.Products.Usb
{
    public class PX409Usbh : UsbDriverBase
    {
        #region Constants

        /// <summary>
        /// Every command reads its reply lines and then consumes input up to and including this
        /// prompt, so the next command starts with no leftover input.
        /// </summary>
        const string UserPrompt = ">";

        #endregion

        #region Fields

        /// <summary>
        /// Cached device state, filled by InitializeDevice and updated only from the device's
        /// replies to write commands; property getters never query the device.
        /// </summary>
        string firmwareName;
        string firmwareVersion;
        string range;
        string units;
        int iirFilter;
        int movingAverageFilter;
        int boxcarFilter;
        Rate sampleRate;

        /// <summary>
        /// Shared between the caller's thread and the streaming thread: requestStopStreaming asks
        /// the loop to end, and notStreamingEvent is signaled whenever no streaming thread is
        /// running.
        /// </summary>
        Thread streamingThread;
        AutoResetEvent requestStopStreaming;
        ManualResetEvent notStreamingEvent;

        #endregion

        #region Public methods

        public PX409Usbh()
        {
            // The stop request starts unsignaled and the not-streaming flag starts signaled, so a
            // new object reports IsStreaming as false.
            this.requestStopStreaming = new AutoResetEvent(initialState: false);
            this.notStreamingEvent = new ManualResetEvent(initialState: true);
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised on the streaming thread, not the caller's thread, once per batch of port data
        /// that held at least one complete reading.
        /// </summary>
        public event EventHandler<ReadingsReceivedEventArgs> ReadingsReceived;

        #endregion

        #region Public properties

        /// <summary>
        /// The numeric value of each member is what WriteSampleRate sends and what
        /// ParseSampleRateReponse reads back.
        /// </summary>
        public enum Rate : int
        {
            Sps5 = 0,
            Sps10 = 1,
            Sps20 = 2,
            Sps40 = 3,
            Sps80 = 4,
            Sps160 = 5,
            Sps320 = 6,
            Sps640 = 7,
            Sps1000 = 8,
        }

        public string FirmwareName
        {
            get { return this.firmwareName; }
        }

        public string FirmwareVersion
        {
            get { return this.firmwareVersion; }
        }

        public string Range
        {
            get { return this.range; }
        }

        public string Units
        {
            get { return this.units; }
        }

        public int IirFilter
        {
            get { return this.iirFilter; }
            // Setting sends the value and stores whatever the device reports back, so the getter
            // can differ from what was assigned; it throws if not initialized or while streaming.
            set { this.WriteIirFilter(value); }
        }

        public int MovingAverageFilter
        {
            get { return this.movingAverageFilter; }
            set { this.WriteMovingAverageFilter(value); }
        }

        public int BoxcarFilter
        {
            get { return this.boxcarFilter; }
            set { this.WriteBoxcarFilter(value); }
        }

        public Rate SampleRate
        {
            get { return this.sampleRate; }
            // A rate change waits up to 8 seconds for the device's reply; see WriteSampleRate.
            set { this.WriteSampleRate(value); }
        }

        public bool IsStreaming
        {
            // WaitOne(0) only probes the manual-reset event without blocking; signaled means no
            // streaming thread is active.
            get { return !this.notStreamingEvent.WaitOne(0); }
        }

        #endregion

        #region Public methods

        public static IEnumerable<PX409Usbh> DetectDevices()
        {
            // Returns a lazy sequence, so USB devices are scanned only when it is enumerated, and
            // again on each enumeration.
            return DetectDevices<PX409Usbh>("USBPX2");
        }

        public double ReadPressure()
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Sample and return one reading.
            this.Port.WriteLine("P");
            // The reading is the first space-separated token of the reply, so a reply of "12.5 x"
            // yields 12.5; the invariant culture makes the dot the decimal separator on every
            // machine.
            string reply = this.Port.ReadLine();
            // Consumes the prompt so it does not sit in front of the next command's reply.
            this.Port.ReadTo(UserPrompt);

            double reading;
            if (!Double.TryParse(reply.Split(new[] { ' ' }, 2)[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reading))
                throw UnexpectedResponseException("P", reply);

            return reading;
        }

        public float ReadPressureFullPrecision()
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Sample and return one reading.
            this.Port.WriteLine("B");
            // The B reply is binary rather than a text line, so it is read as bytes instead of
            // with ReadLine.
            return ReadBCommandResponse();
        }

        public void StartStreaming()
        {
            if (!this.IsStreaming)
            {
                // Both events are reset before the thread starts, so IsStreaming is already true
                // when this returns, and a stale stop request cannot end the new thread at once.
                this.notStreamingEvent.Reset();
                this.requestStopStreaming.Reset();
                this.streamingThread = new Thread(MonitorStreaming);
                // A background thread does not keep the process alive if StopStreaming is never
                // called.
                this.streamingThread.IsBackground = true;
                this.streamingThread.Name =
                    String.Format("PX409-USBH ({0}) streaming", this.SerialNumber);
                this.streamingThread.Start();
            }
        }

        public void StopStreaming()
        {
            // The streaming loop consumes this auto-reset signal in its WaitOne(0) check, then
            // sends the stop commands and signals notStreamingEvent.
            this.requestStopStreaming.Set();
            if (this.streamingThread != null)
            {
                // Waits at most 5 seconds; if the thread has not finished by then, execution
                // continues and the draining below may overlap it.
                this.streamingThread.Join(TimeSpan.FromSeconds(5));
            }

            // Clear out any pending input; if streaming is aborted, there will be pending data,
            // and reading will not work until that data is drained.
            if (this.IsInitialized)
                this.Port.ReadExisting();
        }

        #endregion

        #region Protected methods

        protected static InvalidOperationException MustNotBeStreamingException()
        {
            return new InvalidOperationException("device is busy streaming");
        }

        protected override void SetupSerialPort()
        {
            // Port framing is 115200 baud, 8 data bits, no parity, one stop bit and no flow
            // control; ReadLine and WriteLine use CR LF.
            this.Port.BaudRate = 115200;
            this.Port.DataBits = 8;
            this.Port.Parity = System.IO.Ports.Parity.None;
            this.Port.StopBits = System.IO.Ports.StopBits.One;
            this.Port.Handshake = System.IO.Ports.Handshake.None;
            this.Port.NewLine = "\r\n";
        }

        protected override void InitializeDevice()
        {
            base.InitializeDevice();

            // Get back into command mode and read initial state.
            this.Port.Write("PS\r");
            this.Port.ReadExisting();

            // ENQ answers with three lines, read in order as firmware name, firmware version and
            // range, followed by the prompt.
            this.Port.WriteLine("ENQ");
            this.firmwareName = this.Port.ReadLine();
            this.firmwareVersion = this.Port.ReadLine();
            this.range = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            // The range line is split into at most four space-separated parts, and the fourth,
            // trimmed, becomes the units; with fewer than four parts the units field keeps its
            // previous value.
            var rangeParts = this.range.Split(new[] { ' ' }, 4);
            if (rangeParts.Length == 4)
            {
                this.units = rangeParts[3].Trim();
            }

            // Each read sends its own command and waits for its prompt, so these run one after
            // another over the same port.
            this.iirFilter = this.ReadIirFilter();
            this.movingAverageFilter = this.ReadMovingAverageFilter();
            this.boxcarFilter = this.ReadBoxcarFilter();
            this.sampleRate = this.ReadSampleRate();
        }

        protected virtual void OnReadingsReceived(ReadingsReceivedEventArgs args)
        {
            // Copying the delegate to a local means an unsubscribe on another thread cannot make
            // it null between the check and the call.
            var handler = this.ReadingsReceived;
            if (handler != null)
                handler(this, args);
        }

        protected override void Dispose(bool disposing)
        {
            // StopStreaming must run before the events are closed, because it sets
            // requestStopStreaming and waits for the thread, whose finally block sets
            // notStreamingEvent.
            if (disposing)
            {
                if (this.IsStreaming)
                    this.StopStreaming();

                this.notStreamingEvent.Close();
                this.requestStopStreaming.Close();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Static methods

        static int ParseIirFilterReponse(string line)
        {
            // The reply is split into at most three parts, and the third must be an integer: "a b
            // 4" gives 4, while "a 4" and "a b 4 c" throw because the third part is missing or is
            // "4 c".
            var replyParts = line.Split(new[] { ' ' }, 3);
            int result;
            if (replyParts.Length != 3 || !Int32.TryParse(replyParts[2], out result))
                throw UnexpectedResponseException("IFILTER", line);
            return result;
        }

        static int ParseMovingAverageFilterReponse(string line)
        {
            // Same rule as ParseIirFilterReponse; only the command name in the exception differs.
            var replyParts = line.Split(new[] { ' ' }, 3);
            int result;
            if (replyParts.Length != 3 || !Int32.TryParse(replyParts[2], out result))
                throw UnexpectedResponseException("MFILTER", line);
            return result;
        }

        static int ParseBoxcarFilterReponse(string line)
        {
            var replyParts = line.Split(new[] { ' ' }, 3);
            int result;
            if (replyParts.Length != 3 || !Int32.TryParse(replyParts[2], out result))
                throw UnexpectedResponseException("AVG", line);
            return result;
        }

        static Rate ParseSampleRateReponse(string line)
        {
            var replyParts = line.Split(new[] { ' ' }, 3);
            int result;
            if (replyParts.Length != 3 || !Int32.TryParse(replyParts[2], out result))
                throw UnexpectedResponseException("RATE", line);
            // The integer is cast to Rate without being checked against the named members.
            return (Rate)result;
        }

        /// <summary>
        /// Decodes one framed reading at offset: two header bytes, then four payload bytes in which
        /// each 0xaa byte is skipped and the byte after it is taken as data. For AA 3B 01 AA AA 02
        /// 03, the payload is 01 AA 02 03 and bytesConsumed is 7. The four bytes become a float
        /// through BitConverter, which uses the machine's byte order. A bytesConsumed of 0 means
        /// the packet is incomplete.
        /// </summary>
        static float Parse3BPacket(byte[] buffer, int offset, out int bytesConsumed)
        {
            if (offset + 1 < buffer.Length)
            {
                if (buffer[offset] != 0xaa || buffer[offset + 1] != 0x3b)
                    throw new ProtocolException("Not a valid 3B packet");

            }

            var reading = new byte[4];
            int readingsIndex = 0;
            int remainingIndex = offset + 2;
            while (readingsIndex < reading.Length && remainingIndex < buffer.Length)
            {
                // The escape byte is dropped, and the byte after it is copied below even if it is
                // itself 0xaa.
                if (buffer[remainingIndex] == 0xaa)
                {
                    ++remainingIndex;
                }

                // Running out of bytes right after an escape means the packet is cut off.
                if (remainingIndex >= buffer.Length)
                {
                    // Incomplete packet.
                    bytesConsumed = 0;
                    return 0;
                }

                reading[readingsIndex++] = buffer[remainingIndex++];
            }

            // The buffer ended before four payload bytes were collected, which is also an
            // incomplete packet.
            if (readingsIndex != reading.Length)
            {
                bytesConsumed = 0;
                return 0;
            }

            // Counts the header, the escapes and the payload, so the caller can jump straight to
            // the next packet.
            bytesConsumed = remainingIndex - offset;
            return BitConverter.ToSingle(reading, 0);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Sends IFILTER with no argument to query the current value, which is returned without
        /// touching the cached field; InitializeDevice stores it.
        /// </summary>
        int ReadIirFilter()
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Execute command and parse response.
            this.Port.WriteLine("IFILTER");
            string reply = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            return ParseIirFilterReponse(reply);
        }

        /// <summary>
        /// Sends IFILTER with the value and caches the number parsed from the device's reply, not
        /// the argument.
        /// </summary>
        void WriteIirFilter(int value)
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Execute command and parse response.
            this.Port.WriteLine("IFILTER " + value.ToString());
            string reply = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            this.iirFilter = ParseIirFilterReponse(reply);
        }

        int ReadMovingAverageFilter()
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Execute command and parse response.
            this.Port.WriteLine("MFILTER");
            string reply = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            return ParseMovingAverageFilterReponse(reply);
        }

        /// <summary>
        /// Same pattern as WriteIirFilter, using the MFILTER command.
        /// </summary>
        void WriteMovingAverageFilter(int value)
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Execute command and parse response.
            this.Port.WriteLine("MFILTER " + value.ToString());
            string reply = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            this.movingAverageFilter = ParseMovingAverageFilterReponse(reply);
        }

        int ReadBoxcarFilter()
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Execute command and parse response.
            this.Port.WriteLine("AVG");
            string reply = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            return ParseBoxcarFilterReponse(reply);
        }

        /// <summary>
        /// Same pattern as WriteIirFilter, using the AVG command.
        /// </summary>
        void WriteBoxcarFilter(int value)
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Execute command and parse response.
            this.Port.WriteLine("AVG " + value.ToString());
            string reply = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            this.boxcarFilter = ParseBoxcarFilterReponse(reply);
        }

        Rate ReadSampleRate()
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // Execute command and parse response.
            this.Port.WriteLine("RATE");
            string reply = this.Port.ReadLine();
            this.Port.ReadTo(UserPrompt);

            return ParseSampleRateReponse(reply);
        }

        void WriteSampleRate(Rate value)
        {
            if (!this.IsInitialized)
                throw MustBeInitializedException();
            if (this.IsStreaming)
                throw MustNotBeStreamingException();

            // The device first sends a line that is read and ignored, then a second line carrying
            // the new rate.
            this.Port.WriteLine("RATE " + ((int)value).ToString());
            var echo = this.Port.ReadLine();

            var prevTimeout = this.Port.ReadTimeout;
            // The read timeout is raised to 8000 ms only for the reply to a rate change; the
            // finally block restores the previous timeout even if the read throws, so later
            // commands keep their usual timeout.
            this.Port.ReadTimeout = 8000;
            string reply;
            try
            {
                reply = this.Port.ReadLine();
                this.Port.ReadTo(UserPrompt);
            }
            finally
            {
                this.Port.ReadTimeout = prevTimeout;
            }

            this.sampleRate = ParseSampleRateReponse(reply);
        }

        /// <summary>
        /// Reads the binary B reply into a 10-byte buffer until at least 6 bytes (two header, four
        /// payload) have arrived, checks the header, and then lets TryParseUsbh3BPacket decide
        /// whether the received bytes hold a whole reading.
        /// </summary>
        float ReadBCommandResponse()
        {
            var buf = new byte[10];
            int received = this.Port.Read(buf, 0, 10);
            // SerialPort.Read can return fewer bytes than requested, so it repeats until the
            // shortest possible packet is present.
            while (received < 6)
            {
                received += this.Port.Read(buf, received, 10 - received);
            }

            if (buf[0] != 0xaa || buf[1] != 0x3b)
            {
                throw UnexpectedResponseException(
                    "B",
                    String.Join(", ", buf.Select(b => b.ToString("X2")).ToArray()));
            }

            float reading;
            int bytesConsumed;
            while (!ByteArrayExtensions.TryParseUsbh3BPacket(
                buf, 0, received, out reading, out bytesConsumed))
            {
                // Ten bytes without a complete packet is reported as an unexpected response, since
                // the buffer cannot grow; otherwise more bytes are read and the parse is retried.
                if (received >= 10)
                {
                    throw UnexpectedResponseException("B", string.Join(", ", buf.Select(b => b.ToString("X2")).ToArray()));
                }
                received += this.Port.Read(buf, received, 10 - received);
            }

            return reading;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Body of the streaming thread. It sends PC, then loops: wait for data, read what is
        /// available after any bytes left over from the previous pass, extract every complete
        /// framed reading, raise ReadingsReceived, and keep any trailing partial packet. After a
        /// stop request it sends PS twice and drains the port.
        /// </summary>
        void MonitorStreaming()
        {
            using (var dataReceivedEvent = new ManualResetEvent(false))
            {
                // Register for the DataReceived event.
                System.IO.Ports.SerialDataReceivedEventHandler dataReceivedHandler =
                    (s, e) =>
                    {
                        // Only character data wakes the loop; other DataReceived event types are
                        // ignored.
                        if (e.EventType == System.IO.Ports.SerialData.Chars)
                        {
                            dataReceivedEvent.Set();
                        }
                    };

                // Any exception ends the thread without being rethrown; the finally block still
                // unregisters the handler and signals notStreamingEvent, so IsStreaming turns
                // false and command methods accept calls again.
                try
                {
                    this.Port.DataReceived += dataReceivedHandler;
                    // Input pending before PC is discarded so it is not decoded as streamed
                    // readings.
                    this.Port.ReadExisting();

                    // Send start streaming command.
                    this.Port.WriteLine("PC");

                    var remainder = new byte[10];
                    int remainderOffset = 0;
                    int remainderLength = 0;
                    int timeoutCount = 0;

                    while (!this.requestStopStreaming.WaitOne(0))
                    {
                        // Waiting at most 250 ms means a stop request is noticed within about a
                        // quarter second even when no data arrives.
                        if (!dataReceivedEvent.WaitOne(250))
                        {
                            ++timeoutCount;
                            continue;
                        }

                        // We're ready to read more data, so add it to the bytes left over from the
                        // last reading.
                        int bytesToRead = this.Port.BytesToRead;
                        // The event is reset after BytesToRead is sampled but before the read, so
                        // bytes arriving during the read set it again and are picked up on the
                        // next pass.
                        dataReceivedEvent.Reset();
                        // Leftover bytes go first, so a packet split across two reads is joined
                        // back together; if Read fills less than expected, the buffer is shrunk to
                        // what was filled.
                        var buf = new byte[bytesToRead + remainderLength];
                        Buffer.BlockCopy(remainder, remainderOffset, buf, 0, remainderLength);

                        int cBytes = this.Port.Read(buf, remainderLength, bytesToRead);
                        if (cBytes < bytesToRead)
                            Array.Resize(ref buf, remainderLength + cBytes);
                        timeoutCount = 0;

                        // Parse out all readings for this buffer.
                        int offset = 0;
                        var readings = new List<double>();
                        // Six bytes is the shortest packet, so fewer remaining bytes cannot start
                        // a reading. Bytes that do not begin with the header are skipped one at a
                        // time until the scan lines up on a packet again.
                        while (offset <= buf.Length - 6)
                        {
                            if (buf[offset] == 0xaa && buf[offset + 1] == 0x3b 	// valid 3B packet
                        )
                            {
                                int bytesConsumed = 0;
                                var reading = Parse3BPacket(buf, offset, out bytesConsumed);
                                // An incomplete packet stops the scan with offset still at its
                                // header, so those bytes are kept for the next pass.
                                if (bytesConsumed == 0)
                                    break;

                                offset += bytesConsumed;
                                readings.Add(reading);
                            }
                            else
                            {
                                ++offset;
                            }
                        }

                        if (readings.Count > 0)
                        {
                            this.OnReadingsReceived(new ReadingsReceivedEventArgs(readings));
                        }

                        // Everything from offset onward, whether a partial packet or fewer than
                        // six unscanned bytes, is copied into remainder for the next pass.
                        if (offset < buf.Length)
                        {
                            // Save off all the bytes we did not process, so they can be included
                            // in the next reading.
                            remainderOffset = 0;
                            remainderLength = buf.Length - offset;
                            Buffer.BlockCopy(buf, offset, remainder, remainderOffset, remainderLength);
                        }
                        else
                        {
                            remainderLength = 0;
                        }
                    }

                    // Stop streaming.
                    this.Port.Write("PS\r");
                    Thread.Sleep(200);
                    this.Port.Write("PS\r");
                    Thread.Sleep(200);
                    this.Port.ReadExisting();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Un-register for the DataReceived event.
                    this.Port.DataReceived -= dataReceivedHandler;

                    // Set last, so the device counts as idle only after the handler is removed.
                    this.notStreamingEvent.Set();
                }
            }
        }

        #endregion
    }
}
