/*
 * Runs a line-based ASCII command protocol over a stream. Most command methods follow one pattern.
 * They refuse to run while streaming, write the command plus CR LF, read one reply line and then
 * read up to the ">" prompt. They check the reply by splitting it on spaces and comparing the name
 * and "=" tokens, then parse the value with the invariant culture. The constructor and
 * GetToUserPrompt bring the device back to its command prompt, working through a speed menu if one
 * appears. StartStreamingMeasurements captures the unit, sends "PC" and starts a background thread
 * running StreamingLoop, which raises StreamingMeasurementsReceived until a stop is requested. The
 * loop then returns the device to the prompt and sets stoppedStreamingEvent, whose unsignaled
 * state is what IsStreamingMeasurements reports.
 */
namespace Peldenor.Devices.Products.InlineUsbh
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Peldenor.Devices.IO.Ftd2xx;
    using static Tracing;

    #endregion

    public class InlineUsbhProtocol : StreamProtocolBase
    {
        /// <summary>
        /// Marks the end of a command reply; ReadToUserPrompt reads up to it so the next command
        /// starts on a drained stream.
        /// </summary>
        public const string UserPrompt = ">";
        /// <summary>
        /// Appended to every command by WriteLine and used by ReadLine as the reply line
        /// terminator.
        /// </summary>
        public const string NewLine = "\r\n";
        /// <summary>
        /// Byte pattern that GetToUserPrompt reads up to after each speed-menu selection, so the
        /// menu text is consumed before the next write.
        /// </summary>
        public const string MenuEndPrompt = "\x1b[0;37;40m";

        public enum InlineSampleRate
        {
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

        /// <summary>
        /// Used for every number format and parse here, so the decimal separator is '.' on any
        /// machine locale.
        /// </summary>
        private readonly System.Globalization.CultureInfo culture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Turns the prompt strings into byte patterns for the byte-level ReadTo and
        /// FindByteSequence searches in GetToUserPrompt.
        /// </summary>
        private readonly System.Text.Encoding streamEncoding = Encoding.ASCII;

        /// <summary>
        /// Set by StopStreamingThread to ask StreamingLoop to exit, and reset after the join so a
        /// later stream starts with no pending stop; polled through StreamingCancelRequested.
        /// </summary>
        private ManualResetEvent stopStreamingRequestEvent;
        /// <summary>
        /// Signaled means not streaming. It is reset when the streaming thread starts and set in
        /// StreamingLoop's finally block.
        /// </summary>
        private ManualResetEvent stoppedStreamingEvent;
        /// <summary>
        /// The most recently started streaming thread; StopStreamingThread compares it with the
        /// current thread before joining.
        /// </summary>
        private Thread streamingThread;
        /// <summary>
        /// Unit text taken from the "P" reply when streaming starts and attached to every raised
        /// event.
        /// </summary>
        private string streamingUom;
        
        /// <summary>
        /// Both events are created before GetToUserPrompt runs, because it checks
        /// IsStreamingMeasurements, which waits on stoppedStreamingEvent. It starts signaled, so no
        /// stop is attempted. The constructor blocks until the prompt handshake finishes.
        /// </summary>
        public InlineUsbhProtocol(Stream stream)
            :base(stream)
        {
            this.stopStreamingRequestEvent = new ManualResetEvent(false);
            this.stoppedStreamingEvent = new ManualResetEvent(true);
            this.GetToUserPrompt();
        }

        /// <summary>
        /// Raised on the streaming thread, not the caller's thread; handler exceptions are caught
        /// and traced by SafelyRaiseMeasurementsReceived.
        /// </summary>
        public event EventHandler<InlineUsbhStreamPressureEventArgs> StreamingMeasurementsReceived;

        #region Public Properties
        
        /// <summary>
        /// The keys WriteSensorUnits looks its argument up in, so these are the strings it accepts.
        /// </summary>
        public static IEnumerable<string> AvailableUnits
        {
            get
            {
                return InlineUsbhUom.StringToUnit.Keys;
            }
        }

        public bool IsStreamingMeasurements
        {
            get
            {
                // WaitOne(0) tests the event without blocking. This stays true from
                // InitialzeStreamingThread's Reset until StreamingLoop's finally, including the
                // time the loop spends returning to the prompt after a stop.
                return !this.StoppedStreamingEvent.WaitOne(0);
            }
        }

        #endregion

        #region Protected Properties

        protected bool StreamingCancelRequested
        {
            get
            {
                // True only between StopStreamingThread's Set and its Reset.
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

        #region Public methods

        /// <summary>
        /// When StreamingLoop's finally calls this, IsStreamingMeasurements is still true, so
        /// StopStreamingMeasurements runs. StopStreamingThread skips the set and join on the
        /// streaming thread itself and only resets the request event.
        /// </summary>
        public void GetToUserPrompt()
        {
            if (this.IsStreamingMeasurements)
            {
                this.StopStreamingMeasurements();
            }

            // get to the outer menu
            this.WriteString("PS\r");
            // The two "PS" writes are separated by pauses and flushed before "*" is sent;
            // StreamingLoop uses the same 210 ms pause after its own "PS".
            Thread.Sleep(210);
            this.WriteString("PS\r");
            Thread.Sleep(50);
            this.Stream.Flush();

            // get to the point where we can enter commands.
            this.WriteLine("*");

            var pattern = this.streamEncoding.GetBytes(UserPrompt);
            var menuPattern = this.streamEncoding.GetBytes(MenuEndPrompt);
            var speedMenu = this.streamEncoding.GetBytes("m_");
            var independentBaud = this.streamEncoding.GetBytes("exit.");
            var unsupportedCommand = this.streamEncoding.GetBytes("@command unsupported");
            var newLinePattern = this.streamEncoding.GetBytes("\r");

            // The text read up to the first prompt is searched for "m_"; FindByteSequence returns
            // -1 when the pattern is absent.
            var bytes = this.ReadTo(pattern);

            if (bytes.FindByteSequence(speedMenu, 0) != -1)
            {
                Thread.Sleep(50);

                // select the highest equal baud rate.
                this.WriteLine("6");
                // Only the first CR-terminated chunk after the "6" selection is checked for
                // "exit."; the rest of the menu is drained up to the menu-end pattern.
                bytes = this.ReadTo(newLinePattern);
                this.ReadTo(menuPattern);
                // When "exit." is missing from that chunk, "5" is also selected and drained the
                // same way.
                if (bytes.FindByteSequence(independentBaud, 0) == -1)
                {
                    Thread.Sleep(50);
                    this.WriteLine("5");
                    bytes = this.ReadTo(newLinePattern);
                    bytes = this.ReadTo(menuPattern);
                }

                //// getting confused that we are still setting speed
                Thread.Sleep(50);
                // This reply feeds the loop below, so the unsupported-command check also covers
                // the prompt read after the menu.
                this.WriteLine("*");
                bytes = this.ReadTo(pattern);
            }

            // keep reading prompts until the unsupported command reply to "*" has been seen.
            while (bytes.FindByteSequence(unsupportedCommand, 0) == -1)
            {
                bytes = this.ReadTo(pattern);
            }
        }

        /// <summary>
        /// Reads exactly three lines in fixed order (name, revision, range) and does not check
        /// their content.
        /// </summary>
        public EnqResponse ReadEnq()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("ENQ");

            var firmwareName = this.ReadLine();
            var firmwareVerion = this.ReadLine();
            var configuredRange = this.ReadLine();
            this.ReadToUserPrompt();

            return new EnqResponse
            {
                FirmwareName = firmwareName,
                FirmwareRevision = firmwareVerion,
                ConfiguredRange = configuredRange,
            };
        }

        /// <summary>
        /// Counts the digits after '.' in the first token of the "P" reply. For example, "12.345
        /// psi" gives index 2 and length 6, so 6 - 3 = 3; a token with no '.' gives 0. An empty
        /// reply fails at split[0].
        /// </summary>
        public int ReadNumberOfDecimalPlaces()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            var value = split[0];
            var index = value.IndexOf('.');

            if (index != -1)
            {
                return value.Length - (index + 1);
            }

            return 0;
        }

        /// <summary>
        /// Splitting into at most two parts keeps all text after the first space as the units.
        /// "12.3 psi" returns 12.3 with units "psi"; a reply with no space fails at split[1].
        /// </summary>
        public double ReadMeasurement(out string units)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("P");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            units = split[1];
            return double.Parse(split[0], this.Culture);
        }

        /// <summary>
        /// Unlike the text commands, this does not read to the user prompt afterwards; the reply is
        /// taken as raw bytes from a 10-byte buffer.
        /// </summary>
        public double ReadBinaryMeasurement()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            // Send binary read command
            this.WriteLine("B");                

            // wait for response
            var buffer = new byte[10];
            var total = this.Read(buffer, 0, buffer.Length);
            // A Read can return fewer bytes than asked, so reads accumulate until at least six
            // bytes are present for the header check.
            while (total < 6)
            {
                total += this.Read(buffer, total, buffer.Length - total);
            }

            // The first two bytes must equal the expected packet header, otherwise the reply is
            // rejected before parsing.
            if (buffer[0] != 0xaa || buffer[1] != 0x3b)
            {
                throw new DeviceException("Unexpected response.");
            }

            float value;
            int index;

            // Keeps reading until TryParseUsbh3BPacket accepts the bytes so far; the index output
            // is not used.
            while (!buffer.TryParseUsbh3BPacket(0, total, out value, out index))
            {
                // Once all 10 buffer bytes are filled and parsing still fails, the reply is
                // rejected.
                if (total >= 10)
                {
                    throw new DeviceException("Unexpected response.");
                }
                total += this.Read(buffer, total, 10 - total); 
            }
       
            return value;
        }

        /// <summary>
        /// Expects a reply of the form "I = n". With a limit of 3, anything after the value stays
        /// in the third token, so "I = 4 x" fails at int.Parse.
        /// </summary>
        public int ReadIirFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("IFILTER");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "I"))
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Returns the value parsed from the device's reply, not the argument.
        /// </summary>
        public int WriteIirFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var request = string.Format(this.Culture, "IFILTER {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "I"))
            {
                throw new DeviceException("Unexpected response.");
            }
            
            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same pattern as the IIR read, with the reply name "M".
        /// </summary>
        public int ReadMovingAverageFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("MFILTER");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "M"))
            {
                throw new DeviceException("Unexpected response.");
            }
            
            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Returns the value parsed from the "M = n" reply, not the argument.
        /// </summary>
        public int WriteMovingAverageFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var request = string.Format(this.Culture, "MFILTER {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "M"))
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same pattern, with the reply name "AVG".
        /// </summary>
        public int ReadBoxcarFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("AVG");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "AVG"))
            {
                throw new DeviceException("Unexpected response.");
            }
            
            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Returns the value parsed from the "AVG = n" reply, not the argument.
        /// </summary>
        public int WriteBoxcarFilterValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var request = string.Format(this.Culture, "AVG {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "AVG"))
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same pattern, with the reply name "RATE".
        /// </summary>
        public int ReadSampleRateValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("RATE");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "RATE"))
            {
                throw new DeviceException("Unexpected response.");
            }
            
            return int.Parse(split[2], this.Culture);
        }

        public int WriteSampleRateValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            var request = string.Format(this.Culture, "RATE {0}", value);
            this.WriteLine(request);
            // Unlike the other writes, one extra line comes before the "RATE = n" line and is
            // discarded.
            this.ReadLine();
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "RATE"))
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Expects four tokens, "SERIAL NUMBER = x"; the limit of 4 keeps any spaces inside the
        /// serial in the last token.
        /// </summary>
        public string ReadSerialNumber()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("SNR");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 4) || (split[2] != "=") || (split[0] != "SERIAL") || (split[1] != "NUMBER"))
            {
                throw new DeviceException("Unexpected response.");
            }

            return split[3];
        }

        /// <summary>
        /// Same name, "=", value check, with the reply name "SZSRAW".
        /// </summary>
        public int ReadFactoryLowOutputCounts()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("SZSRAW");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "SZSRAW"))
            {
                throw new DeviceException("Unexpected response.");
            }
            
            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same check, with the reply name "SFSRAW".
        /// </summary>
        public int ReadFactoryHighOutputCounts()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            this.WriteLine("SFSRAW");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "SFSRAW"))
            {
                throw new DeviceException("Unexpected response.");
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// From here on, the static helpers build the exceptions; the unexpected-response message
        /// differs from the inline ones above.
        /// </summary>
        public int ReadGainValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("UGAIN");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UGAIN"))
            {
                throw UnexpectedResponseException();
            }
            
            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// The command is "UGAIN" but the expected reply name is "GAIN"; the reply is trimmed
        /// before splitting.
        /// </summary>
        public int WriteGainValue(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            var request = string.Format(this.Culture, "UGAIN {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine().Trim();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "GAIN"))
            {
                throw UnexpectedResponseException();
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same check, with the reply name "UZRAW".
        /// </summary>
        public int ReadUserZeroScaleCounts()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("UZRAW");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UZRAW"))
            {
                throw UnexpectedResponseException();
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Returns the value from the "UZRAW = n" reply.
        /// </summary>
        public int WriteUserZeroScaleCounts(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            var request = string.Format(this.Culture, "UZRAW {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UZRAW"))
            {
                throw UnexpectedResponseException();
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Parsed as double with the invariant culture.
        /// </summary>
        public double ReadUserZeroScaleValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("UCAL0");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UCAL0"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// The double is formatted with the invariant culture, so the command always carries '.' as
        /// the decimal separator.
        /// </summary>
        public double WriteUserZeroScaleValue(double value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            var request = string.Format(this.Culture, "UCAL0 {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UCAL0"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same check, with the reply name "UFSRAW".
        /// </summary>
        public int ReadUserFullScaleCounts()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("UFSRAW");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UFSRAW"))
            {
                throw UnexpectedResponseException();
            }

            return int.Parse(split[2], this.Culture);
        }

        public int WriteUserFullScaleCounts(int value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            var request = string.Format(this.Culture, "UFSRAW {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UFSRAW"))
            {
                throw UnexpectedResponseException();
            }

            return int.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same check, with the reply name "UCALFS", parsed as double.
        /// </summary>
        public double ReadUserFullScaleValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("UCALFS");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UCALFS"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Reply is trimmed before splitting, as in WriteGainValue.
        /// </summary>
        public double WriteUserFullScaleValue(double value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            var request = string.Format(this.Culture, "UCALFS {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine().Trim();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "UCALFS"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Expects four tokens, "URNGL = value unit"; only the value is returned, but the unit
        /// token must exist or the length check fails.
        /// </summary>
        public double ReadSensorRangeLow()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("URNGL");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 4) || (split[1] != "=") || (split[0] != "URNGL"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same four-token reply check as the read, after trimming.
        /// </summary>
        public double WriteSensorRangeLow(double value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            var request = string.Format(this.Culture, "URNGL {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine().Trim();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 4) || (split[1] != "=") || (split[0] != "URNGL"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same four-token form, with the name "URNGH".
        /// </summary>
        public double ReadSensorRangeHigh()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("URNGH");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 4) || (split[1] != "=") || (split[0] != "URNGH"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Same check, after trimming.
        /// </summary>
        public double WriteSensorRangeHigh(double value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            var request = string.Format(this.Culture, "URNGH {0}", value);
            this.WriteLine(request);
            var reply = this.ReadLine().Trim();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 4) || (split[1] != "=") || (split[0] != "URNGH"))
            {
                throw UnexpectedResponseException();
            }

            return double.Parse(split[2], this.Culture);
        }

        /// <summary>
        /// Reply form is "U = x"; the raw unit text is returned without mapping it back through
        /// InlineUsbhUom.
        /// </summary>
        public string ReadSensorUnits()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("UUNITS");
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);

            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "U"))
            {
                throw UnexpectedResponseException();
            }

            return split[2];
        }

        public string WriteSensorUnits(string value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            // The argument must be one of AvailableUnits; its Code, not the string itself, is
            // sent, and the lookup happens before anything is written.
            var request = string.Format(this.Culture, "UUNITS {0}", InlineUsbhUom.StringToUnit[value].Code);
            this.WriteLine(request);
            var reply = this.ReadLine();
            this.ReadToUserPrompt();
            var split = reply.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            
            if ((split.Length != 3) || (split[1] != "=") || (split[0] != "U"))
            {
                throw UnexpectedResponseException();
            }

            return split[2];
        }

        /// <summary>
        /// Reads two CR-terminated chunks and discards the first. A leading "@" is stripped from
        /// the second before parsing, then the prompt is drained.
        /// </summary>
        public int ReadCounts()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            this.WriteLine("UATOD");

            var reply = this.ReadTo("\r");
            reply = this.ReadTo("\r");
            this.ReadToUserPrompt();

            if (reply.StartsWith("@"))
            {
                reply = reply.Substring(1);
            }

            return int.Parse(reply, this.Culture);
        }

        public void StartStreamingMeasurements()
        {
            if (this.IsStreamingMeasurements)
            {
                throw InlineUsbhProtocol.CannotBeStreamingException();
            }

            // The unit must be captured before "PC" is sent, because ReadMeasurement requires the
            // non-streaming text exchange.
            this.ReadMeasurement(out this.streamingUom);
            this.WriteLine("PC");
            // InitialzeStreamingThread resets stoppedStreamingEvent, so IsStreamingMeasurements is
            // already true when this returns.
            this.InitialzeStreamingThread(this.StreamingLoop);
        }

        public void StopStreamingMeasurements()
        {
            // Blocks at most 5000 ms for the loop to end; afterwards the request event is reset so
            // a later start has no pending stop.
            this.StopStreamingThread();
        }

        #endregion

        #region Protected Methods

        protected static Exception CannotBeStreamingException()
        {
            return new InvalidOperationException("Cannot be streaming.");
        }

        protected static Exception UnexpectedResponseException()
        {
            return new DeviceException("Unexpected response from device.");
        }

        /// <summary>
        /// A background thread does not keep the process alive. The event is reset before Start so
        /// that streaming reads as active even before the thread runs; StreamingLoop resets it
        /// again.
        /// </summary>
        protected void InitialzeStreamingThread(ThreadStart threadStart)
        {
            this.streamingThread = new Thread(threadStart);
            this.streamingThread.IsBackground = true;
            this.streamingThread.Name = "IN-USBH Streaming";
            this.StoppedStreamingEvent.Reset();
            this.streamingThread.Start();
        }

        protected void StopStreamingThread()
        {
            // The streaming thread itself can reach here through GetToUserPrompt in its finally
            // block; joining there would make it wait on itself.
            if (this.streamingThread != null && this.streamingThread != Thread.CurrentThread)
            {
                this.stopStreamingRequestEvent.Set();
                this.streamingThread.Join(5000);
            }

            this.stopStreamingRequestEvent.Reset();
        }

        protected void OnMeasurementsReceived(InlineUsbhStreamPressureEventArgs args)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null invocation.
            var handler = this.StreamingMeasurementsReceived;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// All stream access goes through these virtual members, so a subclass can redirect reads
        /// and writes.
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
            this.Stream.WriteString(value, Encoding.ASCII);
        }

        protected void WriteLine(string value)
        {
            this.WriteString(value + NewLine);
        }

        protected virtual string ReadTo(string value)
        {
            return this.Stream.ReadTo(value, Encoding.ASCII);
        }

        /// <summary>
        /// Reads up to the CR LF terminator.
        /// </summary>
        protected string ReadLine()
        {
            return this.ReadTo(NewLine);
        }

        protected string ReadToUserPrompt()
        {
            return this.ReadTo(UserPrompt);
        }
        
        /// <summary>
        /// Streaming is stopped before the events are disposed, because the streaming thread's
        /// finally sets stoppedStreamingEvent; the ObjectDisposedException catch there covers a
        /// thread that outlives the 5000 ms join.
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

        #endregion

        #region Private Methods

        /// <summary>
        /// Handler exceptions are traced here so that one failing subscriber cannot end the
        /// streaming loop.
        /// </summary>
        private void SafelyRaiseMeasurementsReceived(InlineUsbhStreamPressureEventArgs args)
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

        private void StreamingLoop()
        {
            try
            {
                this.StoppedStreamingEvent.Reset();
                // Holds up to 1024 * 4 bytes of streamed data between parses.
                var buffer = new UsbhStreamingMeasurementsBuffer(1024 * 4);
                while (!this.StreamingCancelRequested)
                {  
                    this.TryToReadToBuffer(buffer);

                    // Parsing waits until at least six bytes are buffered.
                    if (buffer.Count >= 6)
                    {
                        var values = buffer.ParseMeasurements().ToList();

                        if (values.Any())
                        {
                            this.SafelyRaiseMeasurementsReceived(new InlineUsbhStreamPressureEventArgs(values, this.streamingUom));
                        }
                        else
                        {
                            // When parsing yields no values, the buffer is cleared so that bytes
                            // it cannot parse do not stay in the way of later data.
                            buffer.ClearBuffer();
                        }
                    }
                }

                // After a stop is requested, "PS" is sent, followed by the same pause and flush
                // that GetToUserPrompt uses.
                this.WriteString("PS\r");
                Thread.Sleep(210);
                this.Stream.Flush();
            }
            catch (Exception ex)
            {
                // Errors are traced, not rethrown; the caller only sees IsStreamingMeasurements
                // turn false.
                DeviceSource.TraceEvent(TraceEventType.Error, 0, "IN-USBH: Streaming Error: " + ex);    
            }
            finally
            {
                try
                {
                    // Runs on both normal exit and error, so the device is returned to the command
                    // prompt before streaming is reported as stopped.
                    this.GetToUserPrompt();
                }
                catch (Exception ex)
                {
                    DeviceSource.TraceEvent(TraceEventType.Error, 0, "IN-USBH: Error getting to user prompt after streaming: " + ex);
                }

                try
                {
                    // Set last, so IsStreamingMeasurements stays true until the prompt handshake
                    // is done.
                    this.StoppedStreamingEvent.Set();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Only Ftd2xxException is handled. For an Ftd2xxStream, Reinitialize is tried up to five
        /// times with 100 ms sleeps, and success breaks out at once. For example, if tries 1 to 4
        /// fail they are traced and retried, and a fifth failure rethrows that exception, ending
        /// StreamingLoop through its catch. For any other stream type, the exception is traced and
        /// the loop carries on.
        /// </summary>
        private void TryToReadToBuffer(UsbhStreamingMeasurementsBuffer buffer)
        {
            try
            {
                buffer.ReadFrom(this.Read);
            }
            catch (Ftd2xxException ex)
            {
                DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "IN-USBH: Restarting Stream: " + ex);

                var stream = this.Stream as Ftd2xxStream;
                if (stream != null)
                {
                    for (int i = 1; i <= 5; ++i)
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

                            DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "IN-USBH: Re-restarting Stream: " + ex2);
                        }

                        Thread.Sleep(100);
                    }                    
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Holds the three ENQ reply lines exactly as received.
        /// </summary>
        public class EnqResponse
        {
            public string FirmwareName { get; set; }

            public string FirmwareRevision { get; set; }

            public string ConfiguredRange { get; set; }
        }
    }
}
