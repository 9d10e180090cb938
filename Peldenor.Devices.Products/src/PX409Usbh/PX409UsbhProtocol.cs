/*
 * Drives a pressure transducer through a text command protocol over a Stream. Each command is
 * written as ASCII ending in CRLF, its reply line is read, and the rest of the reply is read up to
 * the ">" prompt so the next command starts in step with the device. The constructor calls
 * GetToUserPrompt, which switches baud rates to leave the start-up menu and waits for a known
 * reply before any command is used. The query and setting methods refuse to run while streaming.
 * StartStreamingMeasurements captures the units, sends "PC" and runs StreamingLoop on a background
 * thread, which buffers incoming bytes and raises StreamingMeasurementsReceived for each parsed
 * batch. Two ManualResetEvents are shared between the caller and the loop: one asks the loop to
 * stop, and the other is set whenever no loop is running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ivi.Visa.Interop;
using Peldenor.Devices.IO;
using Peldenor.Devices.IO.Ftd2xx;
using Peldenor.Devices.IO.Visa;
using Peldenor.Measurements;

namespace Peldenor.Devices.Products.PX409Usbh
{
    public class PX409UsbhProtocol : StreamProtocolBase
    {
        public const string UserPrompt = ">";
        public const string NewLine = "\r\n";
        public const string MenuEndPrompt = "\x1b[0;37;40m";
        
        /// <summary>
        /// Invariant culture, so replies such as "12.5" parse with a dot as the decimal separator
        /// whatever the host locale is.
        /// </summary>
        private readonly CultureInfo culture = CultureInfo.InvariantCulture;
        private readonly Encoding streamEncoding = Encoding.ASCII;

        /// <summary>
        /// Set by StopStreamingThread to ask StreamingLoop to leave its read loop, and reset after
        /// the join so that the next stream is not cancelled as soon as it starts.
        /// </summary>
        private ManualResetEvent stopStreamingRequestEvent;
        /// <summary>
        /// Starts set, so IsStreamingMeasurements is false until InitialzeStreamingThread resets
        /// it. StreamingLoop sets it again in its finally block, after it has brought the device
        /// back to the prompt.
        /// </summary>
        private ManualResetEvent stoppedStreamingEvent;
        private Thread streamingThread;

        /// <summary>
        /// Filled by StartStreamingMeasurements from a text "P" reading, and attached unchanged to
        /// every event the streaming loop raises.
        /// </summary>
        private string streamingUom;

        /// <summary>
        /// Talks to the device straight away, so construction can throw, for example the
        /// TimeoutException rethrown by HandleStartupJunkData. Both events must exist before
        /// GetToUserPrompt runs, because it reads IsStreamingMeasurements.
        /// </summary>
        public PX409UsbhProtocol(Stream stream)
            : base(stream)
        {
            this.stopStreamingRequestEvent = new ManualResetEvent(false);
            this.stoppedStreamingEvent = new ManualResetEvent(true);
            GetToUserPrompt();
        }

        public event EventHandler<PX409UsbhStreamPressureEventArgs>
            StreamingMeasurementsReceived;

        /// <summary>
        /// These are the exact, case-sensitive abbreviation strings that PX409UsbhUom can look up.
        /// </summary>
        public static IEnumerable<string> AvailableUnits
        {
            get { return PX409UsbhUom.StringToUnit.Keys; }
        }

        /// <summary>
        /// WaitOne(0) tests the event without blocking: the stream counts as running from the
        /// moment InitialzeStreamingThread resets the event until the loop sets it again.
        /// </summary>
        public bool IsStreamingMeasurements
        {
            get { return !stoppedStreamingEvent.WaitOne(0); }
        }

        protected bool StreamingCancelRequested
        {
            get { return stopStreamingRequestEvent.WaitOne(0); }
        }

        protected ManualResetEvent StoppedStreamingEvent
        {
            get { return stoppedStreamingEvent; }
        }

        protected CultureInfo Culture
        {
            get { return culture; }
        }

        public void GetToUserPrompt()
        {
            if (IsStreamingMeasurements)
            {
                StopStreamingMeasurements();
            }

            // Main menu is at 38400, only
            ChangeBaudRate(38400);
            // Sent while still at 38400, before the switch to 115200 for everything that follows.
            WriteString("3");

            ChangeBaudRate(115200);

            // get into a known state
            HandleStartupJunkData();
            
            // Each "PS" is followed by a pause, so that the device output it triggers has arrived
            // and is discarded by the Flush.
            WriteString("PS\r");
            Thread.Sleep(210);

            WriteString("PS\r"); // send it twice
            Thread.Sleep(50); // Need to let it output something to read, before we flush
            Stream.Flush();

            // "*" is expected to be refused; an "@command unsupported" reply ending in ">" shows
            // that the device is at the prompt.
            WriteLine("*");
            byte[] ChevronArray = streamEncoding.GetBytes(">");

            // Chevron is end of response from device.
            // CRLF is a close second.
            byte[] ChevronOrNewLine = streamEncoding.GetBytes(MenuEndPrompt);
            byte[] HopefullyNewLine = streamEncoding.GetBytes("\r");
            byte[] Probably12Pattern = streamEncoding.GetBytes("m_");
            byte[] ErrorUnrecognizedPattern = streamEncoding.GetBytes("@command unsupported");

            // If the text before ">" contains "m_", the code sends "6", reads up to "\r" and then
            // up to MenuEndPrompt, and sends "*" again before the error check below.
            byte[] bytes = ReadTo(ChevronArray);
            if (bytes.FindByteSequence(Probably12Pattern, 0) != -1)
            {
                Thread.Sleep(50);
                WriteLine("6"); // Enter configuration mode
                ReadTo(HopefullyNewLine);
                ReadTo(ChevronOrNewLine);
                WriteLine("*");
                
                bytes = ReadTo(ChevronArray);
            }

            // Any chunk up to ">" that lacks the refusal text is discarded, and reading goes on
            // until one chunk contains it.
            while (bytes.FindByteSequence(ErrorUnrecognizedPattern, 0) == -1)
            {
                bytes = ReadTo(ChevronArray);
            }
        }

        /// <summary>
        /// The reply is read as exactly three lines and then the prompt. Reading a different number
        /// of lines would leave the leftover text for the next command. ReadRangeLow and
        /// ReadRangeHigh each run this whole exchange.
        /// </summary>
        public EnqResponse ReadEnq()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("ENQ");
            string firmwareName = ReadLine();
            string firmwareRevision = ReadLine();
            string configuredRange = ReadLine();
            ReadToUserPrompt();

            return new EnqResponse
            {
                FirmwareName = firmwareName,
                FirmwareRevision = firmwareRevision,
                ConfiguredRange = configuredRange,
            };
        }

        /// <summary>
        /// Counts the digits after the dot in the value token of a "P" reply. For "12.345 PSI G",
        /// the dot is at index 2 of "12.345" (length 6), so the result is 6 - 3 = 3. "100 PSI G"
        /// has no dot and gives 0.
        /// </summary>
        public int ReadNumberOfDecimalPlaces()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("P");
            string response = ReadLine();
            ReadToUserPrompt();

            // With a limit of 2 the split keeps everything after the first value as one piece, so
            // units such as "PSI G" keep their inner space.
            var pairs = response.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            int decimalPointIndex = pairs[0].IndexOf('.');
            if (decimalPointIndex == -1)
            {
                return 0;
            }
            return pairs[0].Length - (decimalPointIndex + 1);
        }

        /// <summary>
        /// Returns the numeric token and puts the remaining text in units. Unlike ReadUnits, this
        /// text is not trimmed, and a reply without a units token throws IndexOutOfRangeException.
        /// </summary>
        public double ReadMeasurement(out string units)
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("P");
            string response = ReadLine();
            ReadToUserPrompt();

            var pairs = response.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            units = pairs[1];
            return double.Parse(pairs[0], Culture);
        }

        /// <summary>
        /// Sends "B" and reads the packet reply directly. It needs at least 6 bytes and checks the
        /// two header bytes, then asks TryParseUsbh3BPacket to decode what has arrived. It reads
        /// more, up to 10 bytes, until parsing succeeds, and throws DeviceException once 10 bytes
        /// still do not parse.
        /// </summary>
        public double ReadBinaryMeasurement()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("B");

            // This response should be exactly 10 bytes, containing a binary packet.
            byte[] buffer = new byte[10];
            int offset = Read(buffer, 0, buffer.Length);
            // Read may return fewer bytes than asked for, so the reads add up. For example, 4 and
            // then 3 bytes leave offset at 7.
            while (offset < 6)
            {
                offset += Read(buffer, offset, buffer.Length - offset);
            }

            if (buffer[0] != 0xaa || buffer[1] != 0x3b)
            {
                throw new DeviceException("Unexpected response.");
            }

            float reading;
            int type;
            while (!buffer.TryParseUsbh3BPacket(0, offset, out reading, out type))
            {
                if (offset >= 10)
                {
                    throw new DeviceException("Unexpected response.");
                }
                offset += Read(buffer, offset, 10 - offset);
            }
            return reading;
        }

        public int ReadIirFilterValue()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            // Expects a reply shaped like "I = 4": with a limit of 3, the tokens "I", "=" and "4"
            // give 4. Any other shape throws DeviceException.
            WriteLine("IFILTER");
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        /// <summary>
        /// Returns the value parsed from the device's reply, not the argument passed in, so the
        /// caller sees whatever the device reports back.
        /// </summary>
        public int WriteIirFilterValue(int value)
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            string command = string.Format(Culture, "IFILTER {0}", value);
            WriteLine(command);
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        public int ReadMovingAverageFilterValue()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            // Same reply check as the IFILTER methods, but with "M" as the first token.
            WriteLine("MFILTER");
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        public int WriteMovingAverageFilterValue(int value)
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            string command = string.Format(Culture, "MFILTER {0}", value);
            WriteLine(command);
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        public int ReadBoxcarFilterValue()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            // Same reply check, with "AVG" as the first token, for example "AVG = 8" gives 8.
            WriteLine("AVG");
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "AVG")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        public int WriteBoxcarFilterValue(int value)
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            string command = string.Format(Culture, "AVG {0}", value);
            WriteLine(command);
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "AVG")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        public int ReadSampleRateValue()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("RATE");
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "RATE")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        public int WriteSampleRateValue(int value)
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            // Unlike the other setters, one extra line is read and discarded before the "RATE = n"
            // line is parsed.
            string command = string.Format(Culture, "RATE {0}", value);
            WriteLine(command);
            ReadLine();
            string response = ReadLine();
            ReadToUserPrompt();

            string[] valuePair = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (valuePair.Length != 3 || valuePair[1] != "=" || valuePair[0] != "RATE")
            {
                throw new DeviceException("Unexpected response.");
            }
            return int.Parse(valuePair[2], Culture);
        }

        public string ReadSerialNumber()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("SNR");
            string response = ReadLine();
            ReadToUserPrompt();
            // A limit of 4 keeps everything after "=" as one token, so a serial number containing
            // spaces comes back whole.
            var responsePairs = response.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            if (responsePairs.Length != 4 ||
                responsePairs[2] != "=" ||
                responsePairs[0] != "SERIAL" ||
                responsePairs[1] != "NUMBER")
            {
                throw new DeviceException("Unexpected response.");
            }

            return responsePairs[3];
        }

        public double ReadAlarmValue()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("ALRM");
            string response = ReadLine();
            ReadToUserPrompt();
            // At least four tokens are required, for example "ALARM = 50.0 PSI G", which gives
            // 50.0. Only the third token is parsed.
            var responsePairs = response.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            if (responsePairs.Length != 4 || responsePairs[1] != "=" || responsePairs[0] != "ALARM")
            {
                throw new DeviceException("Unexpected response.");
            }

            return double.Parse(responsePairs[2], Culture);
        }

        public string ReadUnits()
        {
            if (IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            WriteLine("P");
            string response = ReadLine();
            ReadToUserPrompt();
            var responsePairs = response.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            // Same "P" query as ReadMeasurement; Trim removes spaces at either end, so the result
            // can be looked up in PX409UsbhUom.StringToUnit.
            return responsePairs[1].Trim();
        }

        public double ReadRangeLow()
        {
            // Takes token 0 of the configured-range line. For a line whose tokens are "0", "-",
            // "100" and "PSI G", this gives 0 and ReadRangeHigh gives 100.
            return double.Parse(ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[0], Culture);
        }

        public double ReadRangeHigh()
        {
            return double.Parse(ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[2], Culture);
        }

        /// <summary>
        /// The units must be read in text mode before "PC" is sent, because after that the device
        /// is streaming. IsStreamingMeasurements is true on return, because the event is reset
        /// before the thread starts.
        /// </summary>
        public void StartStreamingMeasurements()
        {
            if (IsStreamingMeasurements)
            {
                throw CannotBeStreamingException();
            }

            // get the target response UoM.
            ReadMeasurement(out this.streamingUom);
            WriteLine("PC");
            InitialzeStreamingThread(StreamingLoop);
        }

        public void StopStreamingMeasurements()
        {
            StopStreamingThread();
        }

        public enum PX409SampleRate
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

        protected static Exception CannotBeStreamingException()
        {
            return new InvalidOperationException("Cannot be streaming.");
        }

        protected static Exception UnexpectedResponseException()
        {
            return new DeviceException("Unexpected response from device.");
        }

        /// <summary>
        /// Resetting StoppedStreamingEvent here, before Start, means a caller never sees a gap in
        /// which the thread exists but IsStreamingMeasurements is still false.
        /// </summary>
        protected void InitialzeStreamingThread(ThreadStart threadStart)
        {
            // release our reference to the last thread, if any.
            streamingThread = new Thread(threadStart);
            streamingThread.IsBackground = true;
            streamingThread.Name = "PX409-USBH Streaming";
            StoppedStreamingEvent.Reset();
            streamingThread.Start();            
        }

        /// <summary>
        /// The streaming thread can reach this through GetToUserPrompt in its own finally block,
        /// because its stopped event is not set yet. The current-thread check stops it from joining
        /// itself. The join waits at most 5000 ms and continues whether or not the thread has
        /// exited.
        /// </summary>
        protected void StopStreamingThread()
        {
            if (streamingThread != null && streamingThread != Thread.CurrentThread)
            {
                // signal the loop to stop.
                stopStreamingRequestEvent.Set();
                streamingThread.Join(5000);
            }
            // clear request stop event.
            stopStreamingRequestEvent.Reset();
        }

        protected void OnMeasurementsReceived(PX409UsbhStreamPressureEventArgs args)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            var evt = StreamingMeasurementsReceived;
            if (evt != null)
            {
                evt(this, args);
            }
        }

        /// <summary>
        /// Every command exchange goes through these overridable members, so a derived class can
        /// replace the transport behind them.
        /// </summary>
        protected virtual byte[] ReadTo(byte[] pattern)
        {
            return Stream.ReadTo(pattern);
        }

        protected virtual int Read(byte[] buffer, int offset, int count)
        {
            return Stream.Read(buffer, offset, count);
        }

        protected virtual void WriteString(string value)
        {
            Stream.WriteString(value, streamEncoding);
        }

        protected void WriteLine(string value)
        {
            WriteString(value + NewLine);
        }

        protected virtual string ReadTo(string value)
        {
            return Stream.ReadTo(value, streamEncoding);
        }

        protected string ReadLine()
        {
            return ReadTo(NewLine);
        }

        protected string ReadToUserPrompt()
        {
            return ReadTo(UserPrompt);
        }

        /// <summary>
        /// Streaming is stopped before the events are disposed. The loop's finally block ignores an
        /// ObjectDisposedException in case it finishes after this point.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (IsStreamingMeasurements)
                {
                    StopStreamingMeasurements();
                }

                stopStreamingRequestEvent.Dispose();
                stoppedStreamingEvent.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Exceptions thrown by subscribers are traced and swallowed, so one failing handler does
        /// not end StreamingLoop.
        /// </summary>
        private void SafelyRaiseMeasurementsReceived(PX409UsbhStreamPressureEventArgs args)
        {
            try
            {
                OnMeasurementsReceived(args);
            }
            catch (Exception e)
            {
                Trace.TraceError("Error in StreamingMeasurementsReceived handler: {0}", e);
            }
        }

        private void StreamingLoop()
        {
            try
            {
                StoppedStreamingEvent.Reset();

                // The buffer is parsed once it holds 6 or more bytes. If nothing parses it is
                // cleared, so bytes that cannot be parsed do not build up between reads.
                var buffer = new UsbhStreamingMeasurementsBuffer(4096);
                while (!StreamingCancelRequested)
                {
                    TryToReadToBuffer(buffer);

                    if (buffer.Count >= 6)
                    {
                        var newMeasurements = buffer.ParseMeasurements().ToList();
                        if (newMeasurements.Any())
                        {
                            SafelyRaiseMeasurementsReceived(new PX409UsbhStreamPressureEventArgs(newMeasurements, this.streamingUom));
                        }
                        else
                        {
                            // nothing to parse was found in our stream buffer; (re)start the stream buffer
                            buffer.ClearBuffer();
                        }
                    }
                }

                // After cancellation, "PS" is sent and the output that follows is flushed before
                // the finally block brings the device back to the prompt.
                WriteString("PS\r");
                Thread.Sleep(210);
                Stream.Flush();
            }
            catch (Exception x)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0, "PX409-USBH: Streaming Error: " + x);
            }
            finally
            {
                // This runs on every exit, including after an error, so the device is sent back to
                // the prompt and then StoppedStreamingEvent is set.
                try
                {
                    // Get the PX409 back to the application protocol.
                    GetToUserPrompt();
                }
                catch (Exception x)
                {
                    Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0,
                            "PX409-USBH: Error getting to user prompt after streaming: " + x);
                }

                try
                {
                    StoppedStreamingEvent.Set();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// On an Ftd2xxException from an FTDI port, the port is reinitialized up to five times,
        /// with 100 ms between failed attempts. If the fifth attempt fails, the error is rethrown,
        /// which ends StreamingLoop. For other stream types the error is only traced and the loop
        /// keeps reading.
        /// </summary>
        private void TryToReadToBuffer(UsbhStreamingMeasurementsBuffer buffer)
        {
            try
            {
                buffer.ReadFrom(Read);
            }
            catch (Ftd2xxException x)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "PX409-USBH: Restarting Stream: " + x);
                var ftdiPort = Stream as Ftd2xxStream;
                if (ftdiPort != null)
                {
                    // In case the stream is causing issues, retry a couple of times if it fails
                    for (int i = 1; i <= 5; ++i)
                    {
                        try
                        {
                            ftdiPort.Reinitialize();
                            // if there was no exception the reinitialization was successful
                            break;
                        }
                        catch (Exception e)
                        {
                            if (i >= 5)
                            {
                                throw;
                            }
                            Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "PX409-USBH: Re-restarting Stream: " + e);
                        }

                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the rate for FTDI, serial-port and VISA streams; for any other stream type it
        /// does nothing.
        /// </summary>
        private void ChangeBaudRate(int baudRate)
        {
            var ftdiStream = Stream as Ftd2xxStream;
            if (ftdiStream != null)
            {
                ftdiStream.FtdiDevice.SetBaudRate(baudRate);
            }

            var serial = Stream as SerialPortStreamWrapper;
            if (serial != null)
            {
                serial.SerialPort.BaudRate = baudRate;
            }

            var visa = Stream as VisaStream;
            if (visa != null)
            {
                // ReSharper disable SuspiciousTypeConversion.Global
                // visa is pretty clearly an ISerial...but it is a com object,
                // and there are differences in visa libraries that may break
                // at this cast, but functionality is identical for older versions.
                ((ISerial)visa.VisaSession).BaudRate = baudRate;
                // ReSharper restore SuspiciousTypeConversion.Global
            }
        }

        /// <summary>
        /// Sends the "Request User Prompt" string until the PX409 answers with an unsupported-command response.
        /// Rethrows the TimeoutException if the PX409 doesn't respond after 5 tries.
        /// </summary>
        private void HandleStartupJunkData()
        {
            // Up to five rounds, 150 ms apart. A reply up to ">" that does not start with the
            // refusal text starts another round. After five such replies the method returns
            // without an error.
            for (int x = 0; x <= 4; x++)
            {
                try
                {
                    Thread.Sleep(150);
                    WriteLine("*");
                    // While it hasn't returned the expected returned string, keep reading
                    if (ReadTo(UserPrompt).StartsWith("@command unsupported"))
                    {
                        break;
                    }
                }
                catch (TimeoutException)
                {
                    if (x == 4) { throw; }
                }
            }
        }

        /// <summary>
        /// Holds the three ENQ reply lines in the order they arrive; ReadRangeLow and ReadRangeHigh
        /// split ConfiguredRange.
        /// </summary>
        public class EnqResponse
        {
            public string FirmwareName
            {
                get;
                set;
            }

            public string FirmwareRevision
            {
                get;
                set;
            }

            public string ConfiguredRange
            {
                get;
                set;
            }
        }
    }
}
