/*
 * Speaks a line-based text protocol with an LC411-USBH device over a Stream: each command is
 * written with a CRLF terminator, its reply lines are read, and the trailing ">" prompt is
 * consumed so the next command starts from a clean stream. The constructor calls GetToUserPrompt
 * to pull the device out of any menu, streaming or leftover output before first use. Each query
 * throws InvalidOperationException while streaming, because the streaming thread owns the stream
 * then. StartStreamingMeasurements captures the units, sends PC and starts a background thread
 * that parses binary data and raises StreamingMeasurementsReceived; two ManualResetEvents carry
 * the stop request and the stopped state between that thread and callers.
 */
namespace Peldenor.Devices.Products.LC411Usbh
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using Peldenor.Devices.IO;
    using Peldenor.Devices.IO.Ftd2xx;
    using Peldenor.Devices.IO.Visa;

    using Ivi.Visa.Interop;

    public class LC411UsbhProtocol : StreamProtocolBase
    {
        #region Fields and Constants

        /// <summary>
        /// Printed by the device when it is ready for a command; ReadToUserPrompt reads through it
        /// after each reply.
        /// </summary>
        public const string UserPrompt = ">";
        public const string NewLine = "\r\n";
        /// <summary>
        /// GetToUserPrompt reads up to this sequence after choosing menu option "6".
        /// </summary>
        public const string MenuEndPrompt = "\u001b[0;37;40m";

        private readonly CultureInfo culture = CultureInfo.InvariantCulture;
        private readonly Encoding streamEncoding = Encoding.ASCII;
        /// <summary>
        /// Set by StopStreamingThread to ask StreamingLoop to exit, and reset again afterwards so
        /// the next streaming session does not start already cancelled.
        /// </summary>
        private ManualResetEvent stopStreamingRequestEvent;
        /// <summary>
        /// Signalled whenever no streaming thread is running; IsStreamingMeasurements is its
        /// inverse.
        /// </summary>
        private ManualResetEvent stoppedStreamingEvent;

        private Thread streamingThread;
        /// <summary>
        /// Units text captured by StartStreamingMeasurements and attached to every streaming event.
        /// </summary>
        private string streamingUom;

        #endregion

        #region Constructors and Destructors

        public LC411UsbhProtocol(Stream stream)
            : base(stream)
        {
            this.stopStreamingRequestEvent = new ManualResetEvent(false);
            // Created signalled so IsStreamingMeasurements reads false before any streaming has
            // started.
            this.stoppedStreamingEvent = new ManualResetEvent(true);
            // Can throw TimeoutException out of the constructor if the device never answers during
            // HandleStartupJunkData.
            this.GetToUserPrompt();
        }

        #endregion

        #region Public Events

        public event EventHandler<LC411UsbhStreamPressureEventArgs> StreamingMeasurementsReceived;

        #endregion

        #region Public Properties

        public static IEnumerable<string> AvailableUnits
        {
            get
            {
                // The unit abbreviations the device prints, taken from the keys of
                // LC411UsbhUom.StringToUnit.
                return LC411UsbhUom.StringToUnit.Keys;
            }
        }

        public bool IsStreamingMeasurements
        {
            get
            {
                // WaitOne(0) tests the event without blocking.
                return !this.StoppedStreamingEvent.WaitOne(0);
            }
        }

        #endregion

        #region Properties

        protected bool StreamingCancelRequested
        {
            get
            {
                return this.stopStreamingRequestEvent.WaitOne(0);
            }
        }

        protected ManualResetEvent StoppedStreamingEvent
        {
            get
            {
                return this.stoppedStreamingEvent;
            }
        }

        protected CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
        }

        #endregion

        #region Public Methods and Operators

        public void GetToUserPrompt()
        {
            if (this.IsStreamingMeasurements)
            {
                // Streaming has to end first because the streaming thread and this method would
                // otherwise read the same stream.
                this.StopStreamingMeasurements();
            }

            // get back to the 38400 baud rate
            this.ChangeBaudRate(38400);

            // exit the menu in case we're in it:
            this.WriteString("3");

            // get back to the 115200 baud rate
            this.ChangeBaudRate(115200);

            // Sends "*" up to five times until a reply begins with the unsupported-command text,
            // so the stream is in step before the PS commands.
            this.HandleStartupJunkData();

            // stop measurements in case it is taking
            this.WriteString("PS\r");
            // PS is sent with a bare CR through WriteString, not the CRLF of WriteLine; the 210 ms
            // pause gives it time to take effect.
            Thread.Sleep(210);

            // just in case the first one fizzles (because the device isn't quite fully initialized)
            this.WriteString("PS\r");
            Thread.Sleep(50);

            // now flush again in case PS stuff is still coming...for some reason it still is sometimes
            this.Stream.Flush();

            // "*" draws a reply containing "@command unsupported" followed by the prompt; the loop
            // below reads until that text appears, which lines the stream up for the next command.
            this.WriteLine("*");

            var userPrompt = streamEncoding.GetBytes(UserPrompt);
            var menuEndPrompt = streamEncoding.GetBytes(MenuEndPrompt);
            var newLine = streamEncoding.GetBytes("\r");
            var removeDevice = streamEncoding.GetBytes("m_");
            var commandUnsupported = streamEncoding.GetBytes("@command unsupported");

            var buffer = ReadTo(userPrompt);
            // If the output before the prompt contains "m_", the code sends "6", reads through the
            // next CR and then through the menu-end sequence, and resends "*" to get a fresh
            // prompt.
            if (buffer.FindByteSequence(removeDevice) != -1)
            {
                Thread.Sleep(50);
                this.WriteLine("6");
                buffer = ReadTo(newLine);
                buffer = ReadTo(menuEndPrompt);

                this.WriteLine("*");
                buffer = ReadTo(userPrompt);
            }

            // Discards each prompt-terminated chunk until one contains the unsupported-command
            // text; if the first chunk already has it, the loop body never runs.
            while (buffer.FindByteSequence(commandUnsupported) == -1)
            {
                buffer = ReadTo(userPrompt);
            }
        }

        /// <summary>
        /// ENQ yields exactly three lines (firmware name, firmware revision, configured range)
        /// followed by the prompt.
        /// </summary>
        public EnqResponse ReadEnq()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("ENQ");
            var firmwareName = this.ReadLine();
            var firmwareRevision = this.ReadLine();
            var configuredRange = this.ReadLine();

            this.ReadToUserPrompt();

            return new EnqResponse { FirmwareName = firmwareName, FirmwareRevision = firmwareRevision, ConfiguredRange = configuredRange, };
        }

        /// <summary>
        /// Counts digits after the decimal point in the first token of the P reply; for "12.345 lb"
        /// the dot is at index 2 and the length is 6, giving 6 - (2 + 1) = 3, while "100 lb" gives
        /// 0.
        /// </summary>
        public int ReadNumberOfDecimalPlaces()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");
            var line = this.ReadLine();


            this.ReadToUserPrompt();
            // A limit of 2 keeps everything after the first space together as the second part.
            var measurements = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var measuredValue = measurements[0];

            var indexOfDecimal = measuredValue.IndexOf('.');
            if (indexOfDecimal != -1)
            {
                return measuredValue.Length - (indexOfDecimal + 1);
            }
            return 0;
        }

        /// <summary>
        /// For a reply such as "12.345 lb" this returns 12.345 with units "lb"; parsing uses the
        /// invariant culture, so "." is the decimal separator in every locale, and a reply with no
        /// second token throws IndexOutOfRangeException.
        /// </summary>
        public double ReadMeasurement(out string units)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var measurements = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var measuredValue = measurements[0];
            units = measurements[1];

            return double.Parse(measuredValue, this.Culture);
        }

        /// <summary>
        /// Sends "B" and reads a binary reply into a 10-byte buffer instead of reading text lines.
        /// </summary>
        public double ReadBinaryMeasurement()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("B");
            var buffer = new byte[10];
            var numRead = this.Read(buffer, 0, buffer.Length);
            // Keeps reading until at least 6 bytes have arrived.
            while (numRead < 6)
            {
                numRead += this.Read(buffer, numRead, buffer.Length - numRead);
            }

            // The first two bytes must match a fixed header; any other start is rejected before
            // parsing.
            if (buffer[0] != 0xAA || buffer[1] != 0x3B)
            {
                throw new DeviceException("Unexpected response.");
            }

            float measurement;
            int unit;
            // TryParseUsbh3BPacket gets only the bytes read so far; while it fails, more bytes are
            // read until the 10-byte buffer is full, and a full buffer that still fails to parse
            // throws.
            while (!buffer.TryParseUsbh3BPacket(0, numRead, out measurement, out unit))
            {
                if (numRead >= 10)
                {
                    throw new DeviceException("Unexpected response.");
                }
                numRead += this.Read(buffer, numRead, 10 - numRead);
            }

            return measurement;
        }

        /// <summary>
        /// The reply must be exactly three tokens, "I", "=" and a number, for example "I = 4" gives
        /// 4; any other shape throws DeviceException.
        /// </summary>
        public int ReadIirFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("IFILTER");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        /// <summary>
        /// Sends "IFILTER n" and returns the value the device reports back, so the caller can
        /// compare it with the value it asked for.
        /// </summary>
        public int WriteIirFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var command = string.Format(this.Culture, "IFILTER {0}", value);
            this.WriteLine(command);

            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "I")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        /// <summary>
        /// Same pattern as the IIR filter, with command MFILTER and a reply beginning with "M".
        /// </summary>
        public int ReadMovingAverageFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("MFILTER");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        public int WriteMovingAverageFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var command = string.Format(this.Culture, "MFILTER {0}", value);
            this.WriteLine(command);

            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "M")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        /// <summary>
        /// Same pattern, with command AVG and a reply beginning with "AVG".
        /// </summary>
        public int ReadBoxcarFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("AVG");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "AVG")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        public int WriteBoxcarFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var command = string.Format(this.Culture, "AVG {0}", value);
            this.WriteLine(command);

            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "AVG")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        /// <summary>
        /// Same pattern, with command RATE and a reply beginning with "RATE".
        /// </summary>
        public int ReadSampleRateValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("RATE");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "RATE")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        public int WriteSampleRateValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var command = string.Format(this.Culture, "RATE {0}", value);
            this.WriteLine(command);
            // After RATE n the device sends one line before the "RATE = n" line; that first line
            // is read and dropped.
            this.ReadLine();
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "RATE")
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(values[2], this.Culture);
        }

        public bool ReadShuntStatus()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("SHUNT");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "SHUNT")
            {
                throw new DeviceException("Unexpected response.");
            }

            // True only when the third token is exactly "1"; any other value gives false.
            return values[2] == "1";
        }

        public bool WriteShuntStatus(bool value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var command = string.Format(this.Culture, "SHUNT {0}", value ? "1" : "0");
            this.WriteLine(command);
            // As with RATE, one line before the "SHUNT = x" reply is read and dropped.
            this.ReadLine();
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var values = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3 || values[1] != "=" || values[0] != "SHUNT")
            {
                throw new DeviceException("Unexpected response.");
            }

            return values[2] == "1";
        }

        public string ReadSerialNumber()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("SNR");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            // Expects "SERIAL NUMBER = x"; a limit of 4 keeps any spaces inside x in the returned
            // token.
            var values = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 4 || values[2] != "=" || values[0] != "SERIAL" || values[1] != "NUMBER")
            {
                throw new DeviceException("Unexpected response.");
            }

            return values[3];
        }

        public double ReadAlarmValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("ALRM");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            // Requires four tokens, "ALARM", "=", a number and one more, and returns only the
            // number.
            var values = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 4 || values[1] != "=" || values[0] != "ALARM")
            {
                throw new DeviceException("Unexpected response.");
            }

            return double.Parse(values[2], this.Culture);
        }

        public string ReadUnits()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");
            var line = this.ReadLine();

            this.ReadToUserPrompt();
            var measurements = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var units = measurements[1];

            // Sends the same P command as ReadMeasurement but returns only the units text,
            // trimmed.
            return units.Trim();
        }

        public double ReadRangeLow()
        {
            // Each call does a full ENQ exchange, so it also throws while streaming; the low bound
            // is the first token of the configured range line.
            var values = ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            return double.Parse(values[0], this.Culture);
        }

        public double ReadRangeHigh()
        {
            var values = ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            // The high bound is the third token of the same range line; the second token is
            // skipped.
            return double.Parse(values[2], this.Culture);
        }

        public void StartStreamingMeasurements()
        {
            if (this.IsStreamingMeasurements)
            {
                throw CannotBeStreamingException();
            }

            // Runs while not yet streaming, so it both confirms the device answers at the prompt
            // and stores the units used for every streaming event.
            this.ReadMeasurement(out this.streamingUom);

            this.WriteLine("PC");
            // After "PC" the device sends continuous data, which only the streaming thread reads
            // from here on.
            this.InitialzeStreamingThread(this.StreamingLoop);
        }

        public void StopStreamingMeasurements()
        {
            // Signals the thread and waits up to 5 seconds; it returns after that even if the
            // thread is still running.
            this.StopStreamingThread();
        }

        #endregion

        #region Methods

        protected static Exception CannotBeStreamingException()
        {
            return new InvalidOperationException("Cannot be streaming.");
        }

        protected static Exception UnexpectedResponseException()
        {
            return new DeviceException("Unexpected response from device.");
        }

        protected void InitialzeStreamingThread(ThreadStart threadStart)
        {
            this.streamingThread = new Thread(threadStart);
            this.streamingThread.IsBackground = true;
            this.streamingThread.Name = "LC411-USBH Streaming";
            // Reset before Start so IsStreamingMeasurements is already true when this method
            // returns, whatever the new thread has done by then.
            this.StoppedStreamingEvent.Reset();

            this.streamingThread.Start();
        }

        protected void StopStreamingThread()
        {
            // When called from the streaming thread itself (GetToUserPrompt inside StreamingLoop's
            // finally block), the signal and the Join are skipped, so the thread does not wait on
            // itself.
            if (this.streamingThread != null && this.streamingThread != Thread.CurrentThread)
            {
                this.stopStreamingRequestEvent.Set();
                this.streamingThread.Join(5000);
            }

            this.stopStreamingRequestEvent.Reset();
        }

        protected void OnMeasurementsReceived(LC411UsbhStreamPressureEventArgs args)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = this.StreamingMeasurementsReceived;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// All byte-level reads go through these two virtual methods, so a derived class can
        /// replace them.
        /// </summary>
        protected virtual byte[] ReadTo(byte[] pattern)
        {
            return base.Stream.ReadTo(pattern);
        }

        protected virtual int Read(byte[] buffer, int offset, int count)
        {
            return base.Stream.Read(buffer, offset, count);
        }

        protected void WriteString(string value)
        {
            base.Stream.WriteString(value, this.streamEncoding);
        }

        protected void WriteLine(string value)
        {
            // Every command sent this way ends in CRLF, while the PS commands use WriteString with
            // a bare CR.
            this.WriteString(value + NewLine);
        }

        protected string ReadTo(string value)
        {
            return base.Stream.ReadTo(value, this.streamEncoding);
        }

        protected string ReadLine()
        {
            return this.ReadTo(NewLine);
        }

        protected string ReadToUserPrompt()
        {
            return this.ReadTo(UserPrompt);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Streaming stops before the two events are disposed because the streaming thread
                // still uses them.
                if (this.IsStreamingMeasurements)
                {
                    this.StopStreamingMeasurements();
                }

                this.stopStreamingRequestEvent.Dispose();
                this.stoppedStreamingEvent.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Catches and traces any exception thrown by a subscriber, so a failing handler does not
        /// end StreamingLoop.
        /// </summary>
        private void SafelyRaiseMeasurementsReceived(LC411UsbhStreamPressureEventArgs args)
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
        /// bytes are held, and raises one event per batch of parsed values. After a stop request it
        /// sends PS, waits 210 ms and flushes; whether the loop ended normally or by an error, the
        /// finally block returns the device to the prompt and then signals that streaming has
        /// stopped.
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
                    if (buffer.Count >= 6)
                    {
                        var measurements = buffer.ParseMeasurements().ToList();

                        if (measurements.Any())
                        {
                            this.SafelyRaiseMeasurementsReceived(new LC411UsbhStreamPressureEventArgs(measurements, this.streamingUom));
                        }
                        else
                        {
                            // If no measurement could be parsed from 6 or more bytes, the buffer
                            // is emptied so the unparseable bytes are dropped.
                            buffer.ClearBuffer();
                        }
                    }
                }

                this.WriteString("PS\r");
                Thread.Sleep(210);
                this.Stream.Flush();
            }
            catch (Exception ex)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0, "LC411-USBH: Streaming Error: " + ex);
            }
            finally
            {
                try
                {
                    // Runs while StoppedStreamingEvent is still reset, so GetToUserPrompt sees
                    // streaming as active and calls StopStreamingMeasurements, which skips the
                    // join on this thread and just clears the stop request.
                    this.GetToUserPrompt();
                }
                catch (Exception ex)
                {
                    Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0, "LC411-USBH: Error getting to user prompt after streaming: " + ex);
                }

                try
                {
                    // Ignores ObjectDisposedException, which occurs if Dispose freed the event
                    // after its 5-second join timed out.
                    this.StoppedStreamingEvent.Set();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// An Ftd2xxException during a read is traced and, on an Ftd2xx stream, leads to up to five
        /// Reinitialize attempts with a 100 ms pause after each failure; if the fifth attempt also
        /// fails it is rethrown and ends StreamingLoop. On other stream types the exception is
        /// swallowed and the loop simply reads again.
        /// </summary>
        private void TryToReadToBuffer(UsbhStreamingMeasurementsBuffer buffer)
        {
            try
            {
                buffer.ReadFrom(this.Read);
            }
            catch (Ftd2xxException ex)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "LC411-USBH: Restarting Stream: " + ex);
                var ftd2xxStream = this.Stream as Ftd2xxStream;
                if (ftd2xxStream != null)
                {
                    for (var i = 1; i <= 5; ++i)
                    {
                        try
                        {
                            ftd2xxStream.Reinitialize();
                            break;
                        }
                        catch (Exception ex2)
                        {
                            if (i >= 5)
                            {
                                throw;
                            }
                            Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "LC411-USBH: Re-restarting Stream: " + ex2);
                        }
                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the rate to whichever of the three supported stream types is in use; on any
        /// other stream type nothing changes.
        /// </summary>
        private void ChangeBaudRate(int baudRate)
        {
            var ftdStream = this.Stream as Ftd2xxStream;
            if (ftdStream != null)
            {
                ftdStream.FtdiDevice.SetBaudRate(baudRate);
            }
            var serialStream = this.Stream as SerialPortStreamWrapper;
            if (serialStream != null)
            {
                serialStream.SerialPort.BaudRate = baudRate;
            }
            var visaStream = this.Stream as VisaStream;
            if (visaStream != null)
            {
                var serialSession = visaStream.VisaSession as ISerial;
                serialSession.BaudRate = baudRate;
            }
        }

        /// <summary>
        /// Makes five attempts (i from 0 to 4), each after a 150 ms pause; a timeout on the last
        /// attempt is rethrown, but five replies without the expected text end the method without
        /// an error.
        /// </summary>
        private void HandleStartupJunkData()
        {
            for (var i = 0; i <= 4; ++i)
            {
                try
                {
                    // hack to handle junk data that shows up at startup...
                    // give it a little bit to start up
                    Thread.Sleep(150);
                    this.WriteLine("*");
                    var response = this.ReadTo(">");
                    if (response.StartsWith("@command unsupported"))
                    {
                        break;
                    }
                }
                catch (TimeoutException)
                {
                    // allow a couple of retries
                    if (i == 4)
                    {
                        throw;
                    }
                }
            }
        }

        #endregion

        public enum LC411SampleRate
        {
            /// <summary>
            /// Each member has its default ordinal, 0 for Sps5 through 8 for Sps1000.
            /// </summary>
            Sps5,

            Sps10,

            Sps20,

            Sps40,

            Sps80,

            Sps160,

            Sps320,

            Sps640,

            Sps1000,
        }

        // These classes are to avoid "Primitive Obsession"
        public class EnqResponse
        {
            public string FirmwareName { get; set; }

            public string FirmwareRevision { get; set; }

            /// <summary>
            /// Raw range text from ENQ; ReadRangeLow and ReadRangeHigh split it on spaces.
            /// </summary>
            public string ConfiguredRange { get; set; }
        }
    }
}
