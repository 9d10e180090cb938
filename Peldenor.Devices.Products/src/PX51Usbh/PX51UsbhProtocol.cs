/*
 * Talks to a pressure device over a byte stream through an ASCII command-and-prompt dialogue. Each
 * query writes a command line, reads one or more CRLF-terminated reply lines, then reads up to the
 * ">" prompt so the next command starts clean. The constructor and the end of every streaming
 * session both go through GetToUserPrompt, which switches baud rates, drains startup output and
 * waits for a known reply before any command is sent. Streaming runs on a background thread that
 * parses binary packets into batches and raises StreamingMeasurementsReceived, coordinated by two
 * ManualResetEvents; each query method refuses to run while the stopped event is unsignaled. Byte
 * and text reads and writes pass through the overridable ReadTo, Read and WriteString members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Peldenor.Devices.IO;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.IO.Visa;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.PX51Usbh
{
    public class PX51UsbhProtocol : StreamProtocolBase
    {
        /// <summary>
        /// Every query ends by reading up to this prompt, which consumes the rest of the reply so
        /// leftover text is not taken as the next answer.
        /// </summary>
        public const string UserPrompt = ">";
        /// <summary>
        /// Appended by WriteLine and used by ReadLine as the reply-line terminator.
        /// </summary>
        public const string NewLine = "\r\n";

        /// <summary>
        /// Byte sequence GetToUserPrompt reads up to after sending "6", before it probes for a
        /// fresh prompt.
        /// </summary>
        public const string MenuEndPrompt = "\x1b[0;37;40m";

        private readonly CultureInfo culture = CultureInfo.InvariantCulture;
        private readonly Encoding streamEncoding = Encoding.ASCII;

        /// <summary>
        /// Set by StopStreamingThread to ask StreamingLoop to exit; the loop polls it between
        /// reads, and it is reset after each stop so the next session does not start already
        /// cancelled.
        /// </summary>
        private ManualResetEvent stopStreamingRequestEvent;
        /// <summary>
        /// Signaled whenever no streaming session is active; created signaled so a new instance
        /// reports not streaming, reset before the thread starts and set again in StreamingLoop's
        /// finally block.
        /// </summary>
        private ManualResetEvent stoppedStreamingEvent;

        private Thread streamingThread;
        /// <summary>
        /// Unit text captured by the ReadMeasurement call in StartStreamingMeasurements and
        /// attached unchanged to every batch raised during that session.
        /// </summary>
        private string streamingUom;

        /// <summary>
        /// Construction already talks to the device, because GetToUserPrompt runs here; any
        /// exception from that handshake propagates out of the constructor.
        /// </summary>
        public PX51UsbhProtocol(Stream stream)
            : base(stream)
        {
            // The events must exist before GetToUserPrompt runs, because it checks
            // IsStreamingMeasurements, which reads stoppedStreamingEvent.
            this.stopStreamingRequestEvent = new ManualResetEvent(false);
            this.stoppedStreamingEvent = new ManualResetEvent(true);

            this.GetToUserPrompt();
        }

        /// <summary>
        /// Raised on the streaming thread, not on the caller's thread; an exception from a handler
        /// is traced and swallowed by SafelyRaiseMeasurementsReceived.
        /// </summary>
        public event EventHandler<PX51UsbhStreamPressureEventArgs> StreamingMeasurementsReceived;

        public static IEnumerable<string> AvailableUnits
        {
            get
            {
                // Keys of the shared unit table, which are the unit strings a "P" reply may carry
                // after its value.
                return PX51UsbhUom.StringToUnit.Keys;
            }
        }

        public bool IsStreamingMeasurements
        {
            get
            {
                // The zero-timeout wait only samples the event: unsignaled means a streaming
                // thread was started and has not yet finished its cleanup.
                return this.stoppedStreamingEvent.WaitOne(0) == false;
            }
        }

        protected bool StreamingCancelRequested
        {
            get { return this.stopStreamingRequestEvent.WaitOne(0); }
        }
        protected ManualResetEvent StoppedStreamingEvent
        {
            get { return this.stoppedStreamingEvent; }
        }
        protected CultureInfo Culture
        {
            get { return this.culture; }
        }

        public void GetToUserPrompt()
        {
            // When this is called from StreamingLoop's finally block the stopped event is still
            // reset, so this branch runs there too; StopStreamingThread then sees the current
            // thread and only clears the cancel request.
            if (this.IsStreamingMeasurements)
            {
                this.StopStreamingMeasurements();
            }

            // Baud changes reach only FTDI, serial-port and VISA serial streams; with any other
            // stream type they do nothing and the text goes out at the current rate.
            this.ChangeBaudRate(38400);

            this.WriteString("3");

            this.ChangeBaudRate(115200);

            this.HandleStartupJunkData();

            // StreamingLoop sends the same "PS\r", followed by the same 210 ms pause, when it ends
            // a streaming session.
            this.WriteString("PS\r");
            Thread.Sleep(210);

            this.WriteString("PS\r");
            Thread.Sleep(50);
            this.Stream.Flush();


            // First probe after the reset; whether its reply contains "m_" decides whether the
            // extra "6" exchange below runs.
            this.WriteLine("*");

            byte[] userPromptBytes = this.streamEncoding.GetBytes(UserPrompt);
            byte[] menuEndPompt = this.streamEncoding.GetBytes(MenuEndPrompt);
            byte[] onBytes = this.streamEncoding.GetBytes("\r");
            byte[] readyBytes = this.streamEncoding.GetBytes("m_");
            byte[] eraseMenuBytes = this.streamEncoding.GetBytes("@command unsupported");

            // Holds everything up to the first prompt; it is searched for markers below and not
            // parsed.
            byte[] buffer = this.ReadTo(userPromptBytes);

            // If "Turn Display On" found ...
            if (ByteArrayExtensions.FindByteSequence(buffer, readyBytes) != -1)
            {
                // Sends "6", reads through the next CR, then reads to the menu marker before
                // probing with "*" again.
                Thread.Sleep(50);
                WriteLine("6");
                buffer = ReadTo(onBytes);

                // ... and look for command prompt and erase menu.
                buffer = ReadTo(menuEndPompt);
                Thread.Sleep(150);
                WriteLine("*");
                buffer = ReadTo(userPromptBytes);
            }

            // Replies without "@command unsupported" (menu text or leftover output) are discarded
            // and the next prompt is read; there is no retry limit, so the only other way out is
            // an exception from ReadTo.
            while (ByteArrayExtensions.FindByteSequence(buffer, eraseMenuBytes) == -1)
            {
                // Wait until we get our command prompt.
                buffer = ReadTo(userPromptBytes);
            }
        }

        /// <summary>
        /// Sends ENQ and takes the next three reply lines in order as the firmware name, the
        /// firmware revision and the configured range, then consumes the prompt.
        /// </summary>
        public EnqResponse ReadEnq()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("ENQ");

            string firmwareName = this.ReadLine();
            string firmwareRevision = this.ReadLine();
            string configuredRange = this.ReadLine();
            this.ReadToUserPrompt();

            return new EnqResponse
            {
                FirmwareName = firmwareName,
                FirmwareRevision = firmwareRevision,
                ConfiguredRange = configuredRange
            };
        }

        /// <summary>
        /// Counts the digits after the decimal point in the value token of a "P" reply. Example:
        /// "12.345 PSI G" gives "12.345" with the point at index 2, so the result is 6 - (2 + 1) =
        /// 3; a value without a point gives 0.
        /// </summary>
        public int ReadNumberOfDecimalPlaces()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");

            string measurement = this.ReadLine();

            this.ReadToUserPrompt();

            var parts = measurement.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            int decimalPointIndex = parts[0].IndexOf('.');
            if (decimalPointIndex != -1)
            {
                return parts[0].Length - (decimalPointIndex + 1);
            }

            return 0;
        }

        /// <summary>
        /// Parses the value token of a "P" reply with the invariant culture and hands back the rest
        /// of the line as the unit. Example: "12.345 PSI G" gives 12.345 and "PSI G", which matches
        /// a key in PX51UsbhUom.StringToUnit. A reply without a space makes values[1] throw
        /// IndexOutOfRangeException.
        /// </summary>
        public double ReadMeasurement(out string units)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");

            string measurement = this.ReadLine();

            this.ReadToUserPrompt();

            // A count of 2 keeps the whole unit text, inner spaces included, in the second part.
            string[] values = measurement.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            units = values[1];
            return double.Parse(values[0], this.Culture);
        }

        /// <summary>
        /// Sends "B" and reads a binary packet without consuming a prompt. It gathers at least 6
        /// bytes, checks the two header bytes, then keeps reading into the 10-byte buffer until
        /// TryParseUsbh3BPacket succeeds.
        /// </summary>
        public double ReadBinaryMeasurement()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("B");

            var buffer = new byte[10];
            var count = this.Read(buffer, 0, buffer.Length);

            // Read may return fewer bytes than asked for, so this loop accumulates until at least
            // 6 bytes are buffered.
            while (count < 6)
            {
                count += this.Read(buffer, count, buffer.Length - count);
            }

            if (buffer[0] != 0xaa || buffer[1] != 0x3b)
            {
                throw new DeviceException("Unexpected response.");
            }

            float reading;
            int countsIndex;

            while (buffer.TryParseUsbh3BPacket(0, count, out reading, out countsIndex) == false)
            {
                // At 10 bytes the buffer is full and no further read fits, so a packet that still
                // fails to parse ends in DeviceException.
                if (count >= 10)
                {
                    throw new DeviceException("Unexpected response.");
                }
                count += this.Read(buffer, count, 10 - count);
            }

            return reading;
        }

        /// <summary>
        /// The reply must be "I = n": the three-token split has to give "I", "=" and an integer, or
        /// DeviceException is thrown. Example: "I = 4" returns 4.
        /// </summary>
        public int ReadIirFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("IFILTER");

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Sends "IFILTER n" and returns the value echoed in the "I = n" reply rather than the
        /// argument; the two are not compared.
        /// </summary>
        public int WriteIirFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            string command = string.Format(this.Culture, "IFILTER {0}", value);
            this.WriteLine(command);

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Same exchange as ReadIirFilterValue, with the command "MFILTER" and the reply key "M".
        /// </summary>
        public int ReadMovingAverageFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("MFILTER");

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Sends "MFILTER n" and returns the echoed "M = n" value, not the argument.
        /// </summary>
        public int WriteMovingAverageFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            string command = string.Format(this.Culture, "MFILTER {0}", value);
            this.WriteLine(command);

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Same exchange with the command "AVG", whose reply key is also "AVG".
        /// </summary>
        public int ReadBoxcarFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("AVG");

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "AVG")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Sends "AVG n" and returns the echoed "AVG = n" value, not the argument.
        /// </summary>
        public int WriteBoxcarFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            string command = string.Format(this.Culture, "AVG {0}", value);
            this.WriteLine(command);

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "AVG")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Same exchange with the command "RATE", whose reply key is also "RATE".
        /// </summary>
        public int ReadSampleRateValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("RATE");

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "RATE")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Unlike the other setters, this reply spans two lines: the first is read and discarded,
        /// and only the second is checked and parsed.
        /// </summary>
        public int WriteSampleRateValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            string command = string.Format(this.Culture, "RATE {0}", value);
            this.WriteLine(command);

            this.ReadLine();
            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || parts[1] != "=" || parts[0] != "RATE")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Expects "SERIAL NUMBER = x"; the four-part split leaves everything after "=" in
        /// parts[3], so a serial number that contains spaces comes back whole.
        /// </summary>
        public string ReadSerialNumber()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("SNR");

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4 || parts[2] != "=" || parts[0] != "SERIAL" || parts[1] != "NUMBER")
            {
                throw new DeviceException("Unexpected response.");
            }

            return parts[3];
        }

        /// <summary>
        /// Expects exactly four tokens that start "ALARM ="; parts[2] is the returned value, and
        /// parts[3] must exist (a line that ends after the value fails the check) but is not
        /// returned.
        /// </summary>
        public double ReadAlarmValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("ALRM");

            string response = this.ReadLine();

            this.ReadToUserPrompt();

            string[] parts = response.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4 || parts[1] != "=" || parts[0] != "ALARM")
            {
                throw new DeviceException("Unexpected response.");
            }

            return double.Parse(parts[2], this.Culture);
        }

        /// <summary>
        /// Runs the same "P" exchange as ReadMeasurement and returns only the trimmed unit text.
        /// </summary>
        public string ReadUnits()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");

            string measurement = this.ReadLine();

            this.ReadToUserPrompt();

            return measurement.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
        }

        /// <summary>
        /// Each range reader runs a full ENQ exchange; the low value is the first
        /// whitespace-separated token of the configured-range line, and ReadRangeHigh takes the
        /// third.
        /// </summary>
        public double ReadRangeLow()
        {
            return double.Parse(this.ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[0], this.Culture);
        }

        public double ReadRangeHigh()
        {
            return double.Parse(this.ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[2], this.Culture);
        }

        /// <summary>
        /// ReadMeasurement runs before "PC" is sent, while the dialogue is still in prompt mode,
        /// and stores the unit every streamed batch will report. The thread starts only after the
        /// command is written.
        /// </summary>
        public void StartStreamingMeasurements()
        {
            if (this.IsStreamingMeasurements)
            {
                throw CannotBeStreamingException();
            }

            this.ReadMeasurement(out this.streamingUom);
            this.WriteLine("PC");
            this.InitialzeStreamingThread(this.StreamingLoop);
        }

        public void StopStreamingMeasurements()
        {
            this.StopStreamingThread();
        }

        protected static Exception CannotBeStreamingException()
        {
            return new InvalidOperationException("Cannot be streaming.");
        }

        protected static Exception UnexpectedResponseException()
        {
            return new DeviceException("Unexpected response from device.");
        }

        /// <summary>
        /// Resetting the stopped event before Start makes IsStreamingMeasurements true before this
        /// method returns, so no query can slip in while the thread spins up; as a background
        /// thread it does not keep the process alive.
        /// </summary>
        protected void InitialzeStreamingThread(ThreadStart threadStart)
        {
            this.streamingThread = new Thread(threadStart);
            this.streamingThread.IsBackground = true;
            this.streamingThread.Name = "PX51-USBH Streaming";
            this.StoppedStreamingEvent.Reset();
            this.streamingThread.Start();
        }

        /// <summary>
        /// Signals cancel and waits up to 5 s for the loop, whose cleanup ("PS", then
        /// GetToUserPrompt) runs before it exits; if the wait times out the method still returns.
        /// On the streaming thread itself the join is skipped, since a thread joining itself would
        /// never finish.
        /// </summary>
        protected void StopStreamingThread()
        {
            if (this.streamingThread != null && this.streamingThread != Thread.CurrentThread)
            {
                this.stopStreamingRequestEvent.Set();
                this.streamingThread.Join(TimeSpan.FromSeconds(5.0));
            }

            // Reset on both paths so that a later session's loop does not see a stale cancel and
            // exit at once.
            this.stopStreamingRequestEvent.Reset();
        }

        protected void OnMeasurementsReceived(PX51UsbhStreamPressureEventArgs args)
        {
            // Copying the delegate first means an unsubscribe on another thread between the null
            // check and the call cannot cause a NullReferenceException.
            var handler = this.StreamingMeasurementsReceived;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Protocol I/O goes through these virtual members, so a subclass can substitute or wrap
        /// stream access without changing the command logic.
        /// </summary>
        protected virtual byte[] ReadTo(byte[] pattern)
        {
            return this.Stream.ReadTo(pattern);
        }

        protected virtual int Read(byte[] buffer, int offset, int count)
        {
            return this.Stream.Read(buffer, offset, count);
        }

        protected virtual void WriteString(string value)
        {
            this.Stream.WriteString(value, this.streamEncoding);
        }

        protected void WriteLine(string value)
        {
            this.WriteString(value + NewLine);
        }

        protected virtual string ReadTo(string value)
        {
            return this.Stream.ReadTo(value, this.streamEncoding);
        }

        protected string ReadLine()
        {
            return this.ReadTo(NewLine);
        }
        protected string ReadToUserPrompt()
        {
            return this.ReadTo(UserPrompt);
        }

        /// <summary>
        /// Streaming is stopped before the events are disposed, because the loop and
        /// IsStreamingMeasurements use them. If the 5 s join times out, the loop may later call Set
        /// on a disposed event; StreamingLoop catches the ObjectDisposedException that follows.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.IsStreamingMeasurements)
                {
                    this.StopStreamingMeasurements();
                }

                this.stopStreamingRequestEvent.Dispose();
                this.stoppedStreamingEvent.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Keeps a throwing subscriber from ending the streaming loop: the exception is traced and
        /// the loop carries on.
        /// </summary>
        private void SafelyRaiseMeasurementsReceived(PX51UsbhStreamPressureEventArgs args)
        {
            try
            {
                this.OnMeasurementsReceived(args);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error in StreamingMeasurementsReceived handler: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the streaming thread. It reads into a 4096-byte buffer, parses once at least 6
        /// bytes are present and raises one event per non-empty batch; a parse that yields nothing
        /// discards the buffer through ClearBuffer. On cancel it sends "PS"; on an exception it
        /// traces and exits. Either way, the finally block returns the device to its prompt and
        /// signals that streaming has stopped.
        /// </summary>
        private void StreamingLoop()
        {
            try
            {
                this.StoppedStreamingEvent.Reset();

                var buffer = new UsbhStreamingMeasurementsBuffer(4096);

                while (!this.StreamingCancelRequested)
                {
                    this.TryToReadToBuffer(buffer);

                    // Parse only if there is data to parse
                    if (buffer.Count >= 6)
                    {
                        // ToList materializes the batch once, so Any and the event arguments share
                        // a single enumeration.
                        var readings = buffer.ParseMeasurements().ToList();

                        if (readings.Any())
                        {
                            this.SafelyRaiseMeasurementsReceived(new PX51UsbhStreamPressureEventArgs(readings, this.streamingUom));
                        }
                        else
                        {
                            buffer.ClearBuffer();
                        }
                    }
                }

                // Reached only on a normal cancel; the exception path skips this and goes straight
                // to the finally block.
                this.WriteString("PS\r");

                Thread.Sleep(210);
                this.Stream.Flush();
                return;
            }
            catch (Exception ex)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0, "PX51-USBH: Streaming Error: " + ex);
                return;
            }
            finally
            {
                try
                {
                    // Runs on both exit paths so the next query starts at the prompt. A failure is
                    // traced rather than thrown, because an exception escaping a thread's start
                    // method would end the process.
                    this.GetToUserPrompt();
                }
                catch (Exception ex)
                {
                    Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0, "PX51-USBH: Error getting to user prompt after streaming: " + ex);
                }

                try
                {
                    // Set last, after the device is back at its prompt, so IsStreamingMeasurements
                    // turns false only once queries can run. ObjectDisposedException occurs when
                    // Dispose stopped waiting and disposed the event.
                    this.StoppedStreamingEvent.Set();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Only Ftd2xxException is handled; any other read exception reaches StreamingLoop and ends
        /// the session. For an FTDI stream it tries Reinitialize up to five times, pausing 100 ms
        /// after each failure, and the fifth failure rethrows that attempt's exception. A success
        /// breaks out before the pause. For any other stream type the error is only traced and the
        /// loop reads again.
        /// </summary>
        private void TryToReadToBuffer(UsbhStreamingMeasurementsBuffer buffer)
        {
            try
            {
                buffer.ReadFrom(this.Read);
            }
            catch (Ftd2xxException ex)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "PX51-USBH: Restarting Stream: " + ex);

                var stream = this.Stream as Ftd2xxStream;
                if (stream != null)
                {
                    for (int i = 1; i <= 5; i++)
                    {
                        try
                        {
                            stream.Reinitialize();
                            break;
                        }
                        catch (Exception ex2)
                        {
                            if (i >= 5)
                            {
                                throw;
                            }
                            Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "PX51-USBH: Re-restarting Stream: " + ex2);
                        }

                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the rate to whichever of the three recognized stream types is in use; other
        /// stream types keep their current rate.
        /// </summary>
        private void ChangeBaudRate(int baudRate)
        {
            var ftdiStream = this.Stream as Ftd2xxStream;
            if (ftdiStream != null)
            {
                ftdiStream.FtdiDevice.SetBaudRate(baudRate);
            }

            var serialPortStream = this.Stream as SerialPortStreamWrapper;
            if (serialPortStream != null)
            {
                serialPortStream.SerialPort.BaudRate = baudRate;
            }

            var visaStream = this.Stream as VisaStream;
            if (visaStream != null)
            {
                var serialResource = visaStream.VisaSession as Ivi.Visa.Interop.ISerial;
                serialResource.BaudRate = baudRate;
            }
        }

        private void HandleStartupJunkData()
        {
            for (int i = 0; i <= 4; i++)
            {
                try
                {
                    System.Threading.Thread.Sleep(150);
                    this.WriteLine("*");
                    if (this.ReadTo(">").StartsWith("@command unsupported"))
                    {
                        break;
                    }
                }
                catch (TimeoutException)
                {
                    if (i == 4)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Ordered from slowest to fastest, with implicit values from 0 (Sps5) to 8 (Sps1000).
        /// </summary>
        public enum PX51SampleRate
        {
            Sps5,
            Sps10,
            Sps20,
            Sps40,
            Sps80,
            Sps160,
            Sps320,
            Sps640,
            Sps1000
        }

        /// <summary>
        /// Holds the three ENQ reply lines in the order the device sends them.
        /// </summary>
        public class EnqResponse
        {
            public string FirmwareName { get; set; }

            public string FirmwareRevision { get; set; }

            public string ConfiguredRange { get; set; }
        }
    }
}
