/*
 * Talks to pressure transducers over a Stream using an ASCII command-and-reply protocol. Commands
 * go either to the single attached unit as '#' plus a command, or to a numbered unit on a shared
 * bus as '#' plus a three-digit address and the command. The query methods take StreamLock, write
 * one command line, and parse the '@'-prefixed reply through UnitResponse or AddressedResponse.
 * They then read through to the '>' prompt so the next exchange starts at a fresh reply. Streaming
 * hands the stream to a background thread that buffers continuous readings and raises
 * StreamingMeasurementsReceived, with two ManualResetEvents coordinating start and stop; most
 * unaddressed calls throw InvalidOperationException while it runs.
 */
namespace Peldenor.Devices.Products.PX409RS485
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Peldenor.Devices;
    using Peldenor.Devices.IO.Ftd2xx;
    using Peldenor.Devices.IO;

    /// <summary>
    /// Derives from StreamProtocolBase, which supplies the Stream used by every exchange here. The
    /// virtual read and write helpers near the end are the points a subclass can override to change
    /// how command text and reply bytes move.
    /// </summary>
    public class PX409RS485Protocol : StreamProtocolBase
    {
        /// <summary>
        /// Declaration order matters. WriteRSMode sends (int)value and the read methods cast the
        /// parsed integer back, so on the wire RS485SingleChannel is 0, RS485MultiChannel is 1 and
        /// RS232 is 2.
        /// </summary>
        public enum RSMode
        {
            RS485SingleChannel,
            RS485MultiChannel,
            RS232,
        }

        public enum PX409SampleRate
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
        /// Prompt that closes every reply. ReadToUserPrompt reads through it after each response
        /// line so that leftover prompt text does not prefix the next reply.
        /// </summary>
        public const string UserPrompt = ">";
        /// <summary>
        /// Replies end lines with CR LF while commands are sent with CR only (WriteNewLine), so
        /// reads and writes use different terminators.
        /// </summary>
        public const string ReadNewLine = "\r\n";
        public const string WriteNewLine = "\r";
        /// <summary>
        /// Marker that GetToUserPrompt reads up to after each menu screen while walking the unit
        /// out of its calibration menu.
        /// </summary>
        public const string MenuEndPrompt = "\x1b[0;37;40m";
        /// <summary>
        /// Commands start with '#' and replies with '@'. UnitResponse and AddressedResponse throw
        /// FormatException for any reply line not starting with '@'.
        /// </summary>
        public const string SOFCommandString = "#";
        public const string SOFResponseString = "@";

        /// <summary>
        /// Set by StopStreamingThread to ask StreamingLoop to finish. It is reset after the join so
        /// that a later StartStreamingMeasurements begins with no pending stop request.
        /// </summary>
        private ManualResetEvent stopStreamingRequestEvent;
        /// <summary>
        /// Starts signalled, meaning not streaming. InitialzeStreamingThread resets it and
        /// StreamingLoop's finally sets it again, so IsStreamingMeasurements is true only between
        /// those two points.
        /// </summary>
        private ManualResetEvent stoppedStreamingEvent;
        private Thread streamingThread;
        /// <summary>
        /// Unit text captured by the one ordinary reading taken in StartStreamingMeasurements and
        /// attached to every streamed event.
        /// </summary>
        private string streamingUom;
        /// <summary>
        /// Invariant culture keeps parsing and formatting independent of the host locale; for
        /// example, '12.5' always reads with a dot as the decimal separator and formatted integers
        /// carry no group separators.
        /// </summary>
        private readonly CultureInfo culture = CultureInfo.InvariantCulture;
        private readonly Encoding streamEncoding = Encoding.ASCII;
        /// <summary>
        /// Serialises command/reply exchanges so that two callers cannot interleave writes and read
        /// each other's replies. Monitor locks are re-entrant, so methods such as
        /// DetectUnaddressedDevice can call other locked methods while holding it.
        /// </summary>
        private Object streamLock = new Object();

        /// <summary>
        /// Sends the firmware workaround first. It then writes '#PS' with a CR (the same stop
        /// command StreamingLoop sends) so that continuous output left running by an earlier
        /// session ends before any query. It pauses 50 ms and flushes.
        /// </summary>
        public PX409RS485Protocol(Stream stream)
            : base(stream)
        {
            this.stopStreamingRequestEvent = new ManualResetEvent(false);
            this.stoppedStreamingEvent = new ManualResetEvent(true);
            this.PreventFirmwareNonResponseCondition();

            this.WriteString(BuildCommand("PS\r"));
            Thread.Sleep(50);
            this.Stream.Flush();
        }

        /// <summary>
        /// Raised on the streaming thread, not on the caller's thread. Exceptions from handlers are
        /// caught and traced by SafelyRaiseMeasurementsReceived, so a failing handler does not end
        /// streaming.
        /// </summary>
        public event EventHandler<PX409RS485StreamPressureEventArgs> StreamingMeasurementsReceived;

        public static IEnumerable<string> AvailableUnits
        {
            get { return PX409RS485Uom.StringToUnit.Keys; }
        }

        public bool IsStreamingMeasurements
        {
            // WaitOne(0) polls without blocking. The stopped event is unsignalled only while a
            // streaming thread is active.
            get { return !this.stoppedStreamingEvent.WaitOne(0); }
        }

        protected bool StreamingCancelRequested
        {
            // True from the moment StopStreamingThread sets the request until it resets it after
            // the join. StreamingLoop polls this once per read cycle.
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

        protected Object StreamLock
        {
            get { return this.streamLock; }
        }

        /// <summary>
        /// Writes an addressed SNR query to every address from 1 to 255 ('#001SNR' through
        /// '#255SNR') in one burst, then drains whatever replies arrived and turns each valid one
        /// into a DetectedDeviceInfo. The first timeout or DeviceException ends the drain and is
        /// the normal end of the scan, not an error. Returns an empty list when no unit answers.
        /// </summary>
        public IEnumerable<DetectedDeviceInfo> DetectDeviceAddresses()
        {
            // The caller's timeout is saved and put back after the scan. The 25 ms value makes the
            // drain loop end quickly once no more replies are waiting.
            var readTimeout = this.Stream.ReadTimeout;
            lock (this.StreamLock)
            {
                this.Stream.ReadTimeout = 25;

                // All 255 commands are written before any reply is read, so replies queue in the
                // receive buffer. At 5 ms per write the send phase alone takes at least about 255
                // × 5 = 1275 ms.
                foreach (var address in Enumerable.Range(1, 255))
                {
                    var commandString = BuildAddressedCommand(address, "SNR");
                    this.WriteLine(commandString);
                    Thread.Sleep(5);
                }

                var results = new List<DetectedDeviceInfo>();
                try
                {
                    var line = this.ReadLine();
                    while (line != null)
                    {
                        // Each reply line is followed by a prompt. It is consumed here so the next
                        // ReadLine starts on the next unit's reply.
                        this.ReadToUserPrompt();
                        // Lines from units that reject the command, and any line not starting with
                        // '@', are skipped without stopping the scan.
                        if (!line.Contains("@command unsupported") && line.StartsWith("@"))
                        {
                            // For '@012SNR = 4711', the address text is '012' (parsed to 12) and
                            // splitting 'SNR = 4711' into at most three words gives the serial
                            // '4711'. The limit of three keeps a serial that contains spaces
                            // whole.
                            var addressString = line.Substring(1, 3);
                            var words = line.Substring(4).Split(new[] { ' ' }, 3);
                            if (words.Length == 3)
                            {
                                var serialNumber = words[2];
                                results.Add(new DetectedDeviceInfo { RSMode = RSMode.RS485MultiChannel, SerialNumber = serialNumber, UnitAddress = byte.Parse(addressString) });
                            }
                        }

                        line = this.ReadLine();
                    }
                }
                catch (TimeoutException)
                {
                }
                catch (DeviceException)
                {
                }

                this.Stream.ReadTimeout = readTimeout;
                return results;
            }
        }

        /// <summary>
        /// Probes one address with a single SNR query under a 25 ms timeout. A timeout or
        /// DeviceException means no unit answered and yields null rather than an exception; other
        /// exceptions, such as a FormatException from a line without '@', still propagate.
        /// </summary>
        public DetectedDeviceInfo DetectAddressedDevice(int address)
        {
            var readTimeout = this.Stream.ReadTimeout;
            lock (this.StreamLock)
            {
                this.Stream.ReadTimeout = 25;
                var success = false;
                string serialNumber = null;

                try
                {
                    // The unchecked cast keeps only the low byte of the int, so 256 becomes
                    // address 0 and 300 becomes 44, while UnitAddress in the result records the
                    // int as passed.
                    serialNumber = this.ReadSerialNumber(unchecked((Byte)address));
                    success = true;
                }
                catch (TimeoutException)
                {
                }
                catch (DeviceException)
                {
                }
                finally
                {
                    // Runs whether or not the probe threw, so the caller's timeout is always
                    // restored before returning.
                    this.Stream.ReadTimeout = readTimeout;
                }

                DetectedDeviceInfo result = null;
                if (success)
                {
                    result = new DetectedDeviceInfo { RSMode = RSMode.RS485MultiChannel, SerialNumber = serialNumber, UnitAddress = address };
                }

                return result;
            }
        }

        /// <summary>
        /// Queries the single attached unit for its serial number and then its address using
        /// unaddressed commands, with a 100 ms timeout. Returns a single-channel DetectedDeviceInfo
        /// when both reads succeed and null if either fails. An InvalidOperationException from
        /// ReadSerialNumber while streaming is not caught.
        /// </summary>
        public DetectedDeviceInfo DetectUnaddressedDevice()
        {
            var readTimeout = this.Stream.ReadTimeout;
            lock (this.StreamLock)
            {
                this.Stream.ReadTimeout = 100;
                var success = false;
                string serialNumber = null;
                var unitAddress = 0;

                try
                {
                    serialNumber = this.ReadSerialNumber();
                    unitAddress = this.ReadUnitAddress();
                    success = true;
                }
                catch (TimeoutException)
                {
                }
                catch (DeviceException)
                {
                    // there seems to be a stale buffer issue where the first read finds the extra
                    // newline and discards it; so we can retry in this case failure
                    try
                    {
                        // The one retry runs after a 100 ms pause and a flush. A timeout or
                        // DeviceException in the retry also yields null.
                        Thread.Sleep(100);
                        this.Stream.Flush();
                        serialNumber = this.ReadSerialNumber();
                        unitAddress = this.ReadUnitAddress();
                        success = true;
                    }
                    catch (TimeoutException)
                    {
                    }
                    catch (DeviceException)
                    {
                    }
                }
                finally
                {
                    this.Stream.ReadTimeout = readTimeout;
                }

                DetectedDeviceInfo result = null;
                if (success)
                {
                    result = new DetectedDeviceInfo { RSMode = RSMode.RS485SingleChannel, SerialNumber = serialNumber, UnitAddress = unitAddress };
                }

                return result;
            }
        }

        public void GetToUserPrompt()
        {
            lock (this.StreamLock)
            {
                // StreamingLoop sets the stopped event before calling this method, so on the
                // streaming thread this check is false and the thread never tries to stop and join
                // itself.
                if (this.IsStreamingMeasurements)
                {
                    this.StopStreamingMeasurements();
                }

                // Two stop commands 210 ms apart, the second followed by a 50 ms pause and a
                // flush, clear the line before '#*' is sent.
                this.WriteString(BuildCommand("PS\r"));
                Thread.Sleep(210);
                this.WriteString(BuildCommand("PS\r"));
                Thread.Sleep(50);
                this.Stream.Flush();
                this.WriteLine("#*");

                var prompt = this.streamEncoding.GetBytes(UserPrompt);
                var menuEndPrompt = this.streamEncoding.GetBytes(MenuEndPrompt);
                var newLine = this.streamEncoding.GetBytes(WriteNewLine);
                // 'm_' in the first read marks the calibration-menu case. If the line read after
                // choosing '6' lacks 'exit.', choice '5' is sent as well before '#*' is repeated.
                var calibratePrompt = this.streamEncoding.GetBytes("m_");
                var exitCalibratePrompt = this.streamEncoding.GetBytes("exit.");
                var errorPrompt = this.streamEncoding.GetBytes("@command unsupported");

                var result = this.ReadTo(prompt);
                if (ByteArrayExtensions.FindByteSequence(result, calibratePrompt, 0) != -1)
                {
                    // Four reads alternating between prompt and menu-end marker skip over the menu
                    // screens before a choice is written.
                    result = this.ReadTo(prompt);
                    result = this.ReadTo(menuEndPrompt);
                    result = this.ReadTo(prompt);
                    result = this.ReadTo(menuEndPrompt);

                    Thread.Sleep(50);
                    this.WriteLine("6");
                    result = this.ReadTo(newLine);
                    this.ReadTo(menuEndPrompt);

                    if (ByteArrayExtensions.FindByteSequence(result, exitCalibratePrompt, 0) == -1)
                    {
                        Thread.Sleep(50);
                        this.WriteLine("5");
                        result = this.ReadTo(newLine);
                        result = this.ReadTo(menuEndPrompt);
                    }

                    Thread.Sleep(50);
                    this.WriteLine("#*");

                    result = this.ReadTo(prompt);
                }

                // Reads prompt-terminated chunks until one contains the unsupported-command text.
                // This loop has no exit other than that text or an exception thrown by ReadTo.
                while (ByteArrayExtensions.FindByteSequence(result, errorPrompt, 0) == -1)
                {
                    result = this.ReadTo(prompt);
                }

                // Then sends '#P' and reads to the prompt until a reply lacks the
                // unsupported-command text, leaving the unit answering normal commands.
                while (ByteArrayExtensions.FindByteSequence(result, errorPrompt, 0) != -1)
                {
                    this.WriteString(BuildCommand("P\r"));
                    result = this.ReadTo(prompt);
                }
            }
        }

        /// <summary>
        /// Sends ENQ and reads three lines. The '@'-prefixed first line is the firmware name,
        /// followed by the revision and the configured range; the trailing prompt is consumed last.
        /// ReadRangeLow and ReadRangeHigh parse ConfiguredRange from this result.
        /// </summary>
        public EnqResponse ReadEnq()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("ENQ"));
                var result = new UnitResponse(this.ReadLine());

                var firmwareName = result.Response;
                var firmamwareRevision = this.ReadLine();
                var configuredRange = this.ReadLine();
                this.ReadToUserPrompt();

                return new EnqResponse { FirmwareName = firmwareName, FirmwareRevision = firmamwareRevision, ConfiguredRange = configuredRange };
            }
        }

        /// <summary>
        /// Fills Address from the reply rather than comparing it with the request. After the
        /// exchange the firmware workaround input is sent again, adding a 25 ms pause to every
        /// call.
        /// </summary>
        public EnqResponse ReadEnq(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "ENQ");
                this.WriteLine(commandString);
                var result = new EnqResponse();
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                result.Address = response.Address;
                result.FirmwareName = response.Response;
                result.FirmwareRevision = this.ReadLine();
                result.ConfiguredRange = this.ReadLine();

                this.ReadToUserPrompt();
                this.PreventFirmwareNonResponseCondition();
                return result;
            }
        }

        public int ReadNumberOfDecimalPlaces()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("P"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                var numberString = words[0];
                var dpIndex = numberString.IndexOf('.');
                return (dpIndex == -1) ? 0 : (numberString.Length - (dpIndex + 1));
            }
        }

        /// <summary>
        /// Same digit count as the unaddressed form, but the reply's address is not compared with
        /// the requested one.
        /// </summary>
        public int ReadNumberOfDecimalPlaces(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "P");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                var numberString = words[0];
                var dpIndex = numberString.IndexOf('.');
                var ndp = (dpIndex == -1) ? 0 : (numberString.Length - (dpIndex + 1));
                return ndp;
            }
        }

        /// <summary>
        /// Splits the P reply into at most two words: the value, and everything after the first
        /// space as units. For example '-0.25 inHg' returns -0.25 with units 'inHg'. A reply with
        /// no space makes words[1] throw IndexOutOfRangeException, and units are not trimmed here,
        /// unlike in ReadUnits.
        /// </summary>
        public Double ReadMeasurement(out String units)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("P"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                units = words[1];
                return Double.Parse(words[0], this.culture);
            }
        }

        /// <summary>
        /// Parses like the unaddressed form, but a reply carrying another unit's address raises
        /// DeviceException after the prompt has been consumed.
        /// </summary>
        public Double ReadMeasurement(Byte address, out String units)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "P");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                if (response.Address != address)
                {
                    throw new DeviceException("Unexpected response.");
                }

                var words = response.Response.Split(new Char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                units = words[1];
                return Double.Parse(words[0], this.culture);
            }
        }

        /// <summary>
        /// Requests a binary reading with B and skips to the '@' marker. It then reads through CR
        /// LF plus '&gt;' and requires exactly four data bytes before that terminator, which the
        /// length check counts as part of the returned bytes. On a little-endian host the four
        /// bytes are decoded in place as a single-precision float and widened to Double.
        /// </summary>
        public Double ReadBinaryMeasurement()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("B"));
                this.ReadTo("@");
                var prompt = this.streamEncoding.GetBytes(ReadNewLine + UserPrompt);
                var bytes = this.ReadTo(prompt);
                // The terminator is 3 bytes, so exactly 4 + 3 = 7 bytes must come back; any other
                // count raises DeviceException.
                if (bytes.Length != 4 + prompt.Length)
                {
                    throw new DeviceException("Not enough data bytes in B command response.");
                }
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytes);
                }
                return BitConverter.ToSingle(bytes, 0);
            }
        }

        /// <summary>
        /// After '@', the reply holds the three ASCII address digits, four float bytes and the CR
        /// LF '&gt;' terminator. For address 7 the digits are '007', so 3 + 4 + 3 = 10 bytes are
        /// required.
        /// </summary>
        public Double ReadBinaryMeasurement(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "B");
                this.WriteLine(commandString);
                this.ReadTo("@");

                var expectedAddressBytes = this.streamEncoding.GetBytes(address.ToString("000"));
                var expectedSuffixBytes = this.streamEncoding.GetBytes(ReadNewLine + UserPrompt);
                var receivedBytes = this.ReadTo(expectedSuffixBytes);
                var expectedByteCount = expectedAddressBytes.Length + 4 + expectedSuffixBytes.Length;

                if (receivedBytes.Length != expectedByteCount)
                {
                    throw new DeviceException("Unexpected response.");
                }

                // The first three bytes must equal the requested address digits. The error text
                // lists both triples as hex byte values, for example {30,30,37} for address 7.
                if (!expectedAddressBytes.SequenceEqual(receivedBytes.Take(3)))
                {
                    throw new DeviceException(string.Format("Unexpected address in response to B command. Expected {{{0}}}; received {{{1}}}", string.Join(",", expectedAddressBytes.Select(b => b.ToString("X2"))), string.Join(",", receivedBytes.Take(3).Select(b => b.ToString("X2")))));
                }

                float result;
                if (BitConverter.IsLittleEndian)
                {
                    // The float bytes start right after the three address digits, at offset 3.
                    result = BitConverter.ToSingle(receivedBytes, 3);
                }
                else
                {
                    Array.Reverse(receivedBytes);
                    result = BitConverter.ToSingle(receivedBytes, 0);
                }

                return result;
            }
        }

        /// <summary>
        /// Reads the IIR filter setting. The reply must have exactly the form 'I = n', split into
        /// at most three words with empty entries dropped, and every part is checked before n is
        /// parsed as an integer.
        /// </summary>
        public int ReadIirFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("IFILTER"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "I"))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        public int ReadIirFilterValue(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "IFILTER");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                // Addressed replies are split without RemoveEmptyEntries, so a doubled space
                // produces an empty word and the shape check raises DeviceException.
                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "I") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Sends 'IFILTER n' and returns the number from the 'I = n' reply, not the argument, so
        /// callers get the value the unit reports.
        /// </summary>
        public int WriteIirFilterValue(Int32 value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildCommand(String.Format(this.Culture, "IFILTER {0}", value));
                this.WriteLine(commandString);
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "I"))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed form of the IIR write. The reply must come from the same address and have the
        /// exact 'I = n' shape.
        /// </summary>
        public int WriteIirFilterValue(Byte address, Int32 value)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, String.Format(this.culture, "IFILTER {0}", value));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "I") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Reads the moving-average filter setting. The command keyword is MFILTER but the reply
        /// keyword is a bare 'M', as in 'M = 8'.
        /// </summary>
        public int ReadMovingAverageFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("MFILTER"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "M"))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed read of the moving-average filter. Address, 'M' and '=' are all checked before
        /// parsing.
        /// </summary>
        public int ReadMovingAverageFilterValue(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "MFILTER");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "M") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Sends 'MFILTER n' and returns the value echoed back in the 'M = n' reply.
        /// </summary>
        public int WriteMovingAverageFilterValue(Int32 value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildCommand(String.Format(this.Culture, "MFILTER {0}", value));
                this.WriteLine(commandString);
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "M"))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed form of the moving-average write, with the same reply checks as the addressed
        /// read.
        /// </summary>
        public int WriteMovingAverageFilterValue(Byte address, Int32 value)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, String.Format(this.culture, "MFILTER {0}", value));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "M") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Reads the boxcar averaging count. Here the command and the reply keyword are both AVG,
        /// as in 'AVG = 4'.
        /// </summary>
        public int ReadBoxcarFilterValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("AVG"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "AVG"))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed boxcar read. The reply must come from the requested address.
        /// </summary>
        public int ReadBoxcarFilterValue(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "AVG");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "AVG") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Sends 'AVG n' and returns the count reported in the reply.
        /// </summary>
        public int WriteBoxcarFilterValue(Int32 value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildCommand(String.Format(this.Culture, "AVG {0}", value));
                this.WriteLine(commandString);
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "AVG"))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed boxcar write with the same exact-shape check.
        /// </summary>
        public int WriteBoxcarFilterValue(Byte address, Int32 value)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, String.Format(this.culture, "AVG {0}", value));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "AVG") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Reads the sample rate as the raw integer from a 'RATE = n' reply. The number is returned
        /// as the unit reports it, with no mapping to an enum.
        /// </summary>
        public int ReadSampleRateValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("RATE"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "RATE"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed rate read. It uses the caller's current read timeout and requires the keyword
        /// to be exactly RATE.
        /// </summary>
        public int ReadUpdateRateValue(byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "RATE");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);

                if ((response.Address != address) || (words.Length != 3) || (words[0] != "RATE") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Raises the read timeout to 8000 ms for this exchange. The finally block restores the
        /// previous value even when parsing or the reply check throws. The reply keyword only needs
        /// to end with RATE, so a prefixed keyword such as 'XRATE' also passes.
        /// </summary>
        public int WriteSampleRateValue(Int32 value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var previousReadTimeout = this.Stream.ReadTimeout;
                try
                {
                    this.Stream.ReadTimeout = 8000;

                    var commandString = BuildCommand(String.Format(this.Culture, "RATE {0}", value));
                    this.WriteLine(commandString);
                    var response = new UnitResponse(this.ReadLine());
                    this.ReadToUserPrompt();

                    var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    if ((words.Length != 3) || (words[1] != "=") || (!words[0].EndsWith("RATE")))
                    {
                        throw new DeviceException("Unexpected response.");
                    }

                    return Int32.Parse(words[2], this.culture);
                }
                finally
                {
                    this.Stream.ReadTimeout = previousReadTimeout;
                }
            }
        }

        /// <summary>
        /// Addressed rate write. Unlike the unaddressed form it keeps the caller's read timeout and
        /// requires the keyword to be exactly RATE.
        /// </summary>
        public int WriteUpdateRateValue(byte address, int value)
        {
            lock (this.StreamLock)
            {
                var commandString =
                    BuildAddressedCommand(address, String.Format(this.culture, "RATE {0}", value));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "RATE") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Accepts 'SNR =' with nothing after it and returns an empty string. When a value is
        /// present, the split limit of three keeps a serial containing spaces whole, e.g. 'SNR = AB
        /// 12' gives 'AB 12'.
        /// </summary>
        public String ReadSerialNumber()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("SNR"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2 || (words[1] != "=") || (words[0] != "SNR"))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return words.Length > 2 ? words[2] : String.Empty;
            }
        }

        /// <summary>
        /// The addressed form requires exactly three words, so an empty serial raises
        /// DeviceException here instead of returning an empty string.
        /// </summary>
        public String ReadSerialNumber(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "SNR");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "SNR") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }
                return words[2];
            }
        }

        /// <summary>
        /// The command is ALRM but the reply keyword is ALARM. The reply must have four words, e.g.
        /// 'ALARM = 100.0 PSI'; only the third is parsed and the fourth is required but ignored.
        /// </summary>
        public Double ReadAlarmValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("ALRM"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 4) || (words[1] != "=") || (words[0] != "ALARM"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Double.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed alarm read with the same four-word rule and an additional address check.
        /// </summary>
        public Double ReadAlarmValue(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "ALRM");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 4);
                if ((response.Address != address) || (words.Length != 4) || (words[0] != "ALARM") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Double.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// The reply needs four words with SHUNT first. Only a third word of exactly '1' counts as
        /// on; any other text counts as off.
        /// </summary>
        public Boolean ReadShuntValue()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("SHUNT"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 4) || (words[1] != "=") || (words[0] != "SHUNT"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return (words[2] == "1");
            }
        }

        /// <summary>
        /// The addressed reply text is checked with SHUNT as the second word, '=' as the third and
        /// the state as the fourth; only '1' counts as on.
        /// </summary>
        public Boolean ReadShuntStatus(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "SHUNT");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 4);
                if ((response.Address != address) || (words.Length != 4) || (words[1] != "SHUNT") || (words[2] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return (words[3] == "1");
            }
        }

        /// <summary>
        /// Sends 'SHUNT 1' or 'SHUNT 0'. The three-word reply only needs a keyword ending in SHUNT,
        /// and the returned state comes from the reply.
        /// </summary>
        public Boolean WriteShuntStatus(Boolean value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildCommand(String.Format(this.Culture, "SHUNT {0}", value ? "1" : "0"));
                this.WriteLine(commandString);
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (!words[0].EndsWith("SHUNT")))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return (words[2] == "1");
            }
        }

        /// <summary>
        /// The addressed write uses the same four-word layout as ReadShuntStatus, with the state in
        /// the fourth word.
        /// </summary>
        public Boolean WriteShuntStatus(Byte address, Boolean value)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, String.Format(this.culture, "SHUNT {0}", value ? "1" : "0"));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 4);
                if ((response.Address != address) || (words.Length != 4) || (words[1] != "SHUNT") || (words[2] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return (words[3] == "1");
            }
        }

        /// <summary>
        /// Byte.Parse limits the reported address to 0–255; a larger number throws
        /// OverflowException and non-digits throw FormatException.
        /// </summary>
        public Byte ReadUnitAddress()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("UADR"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "UADR"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Byte.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Addressed address read. Empty entries are dropped, so extra spaces are tolerated here.
        /// </summary>
        public Byte ReadUnitAddress(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "UADR");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "UADR") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Byte.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Sends the new address without padding, e.g. 'UADR 5', and returns the address the unit
        /// reports. The reply keyword only needs to end with UADR.
        /// </summary>
        public Byte WriteUnitAddress(Byte value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildCommand(String.Format(this.Culture, "UADR {0}", value));
                this.WriteLine(commandString);
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (!words[0].EndsWith("UADR")))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Byte.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Pads the value to three digits, e.g. 'UADR 005'. A reply from either the old or the new
        /// address is accepted.
        /// </summary>
        public Byte WriteUnitAddress(Byte address, Byte value)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, String.Format(this.culture, "UADR {0:000}", value));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 4);
                if ((response.Address != value && response.Address != address) || words.Length != 3 || (words[0] != "UADR") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Byte.Parse(words[2], this.culture);
            }
        }

        /// <summary>
        /// Casts the parsed integer straight to RSMode. Enum casts do not check range, so a number
        /// outside 0–2 yields an unnamed RSMode value rather than an exception.
        /// </summary>
        public RSMode ReadRSMode()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("RSMODE"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "RSMODE"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return unchecked((RSMode)Int32.Parse(words[2], this.culture));
            }
        }

        /// <summary>
        /// Addressed mode read with the same unchecked cast of the reply number.
        /// </summary>
        public RSMode ReadRSMode(Byte address)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "RSMODE");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "RSMODE") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return unchecked((RSMode)Int32.Parse(words[2], this.culture));
            }
        }

        /// <summary>
        /// Sends the mode as its integer, e.g. 'RSMODE 1' for RS485MultiChannel. The echoed number
        /// is parsed with Byte.Parse, so a value above 255 throws OverflowException before the
        /// cast.
        /// </summary>
        public RSMode WriteRSMode(RSMode value)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildCommand(String.Format(this.Culture, "RSMODE {0}", (int)value));
                this.WriteLine(commandString);
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[0] != "RSMODE") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return unchecked((RSMode)Byte.Parse(words[2], this.culture));
            }
        }

        /// <summary>
        /// Addressed mode write. It parses the echo with Int32.Parse, then casts it to RSMode.
        /// </summary>
        public RSMode WriteRSMode(Byte address, RSMode value)
        {
            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, String.Format(this.culture, "RSMODE {0}", (int)value));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((response.Address != address) || (words.Length != 3) || (words[0] != "RSMODE") || (words[1] != "="))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return unchecked((RSMode)Int32.Parse(words[2], this.culture));
            }
        }

        /// <summary>
        /// 'TERM = 1' means the termination resistor is enabled. Any other integer, such as 0,
        /// means disabled, and a non-integer throws FormatException.
        /// </summary>
        public Boolean ReadTerminationResistorStatus()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("TERM"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "TERM"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Addressed termination read. Unlike most addressed methods it refuses to run while
        /// streaming.
        /// </summary>
        public Boolean ReadTerminationResistorStatus(Byte address)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, "TERM");
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((response.Address != address) || (words.Length != 3) || (words[1] != "=") || (words[0] != "TERM"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Sends 'TERM 1' or 'TERM 0' and returns the state the unit reports back.
        /// </summary>
        public Boolean WriteTerminationResistorStatus(Boolean shouldEnable)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildCommand(String.Format(this.Culture, "TERM {0}", shouldEnable ? 1 : 0));
                this.WriteLine(commandString);
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "TERM"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Addressed termination write. It also refuses while streaming and checks the reply's
        /// address.
        /// </summary>
        public Boolean WriteTerminationResistorStatus(Byte address, Boolean shouldEnable)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                var commandString = BuildAddressedCommand(address, String.Format(this.Culture, "TERM {0}", shouldEnable ? 1 : 0));
                this.WriteLine(commandString);
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((response.Address != address) || (words.Length != 3) || (words[1] != "=") || (words[0] != "TERM"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Reads the analog-output enable flag from an 'ANAEN = n' reply; only 1 counts as enabled.
        /// </summary>
        public Boolean ReadAnalogOutputStatus()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("ANAEN"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "ANAEN"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Addressed analog-output read, blocked while streaming like the termination methods.
        /// </summary>
        public Boolean ReadAnalogOutputStatus(Byte address)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildAddressedCommand(address, "ANAEN"));
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((response.Address != address) || (words.Length != 3) || (words[1] != "=") || (words[0] != "ANAEN"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Sends 'ANAEN 1' or 'ANAEN 0' and returns the reported state.
        /// </summary>
        public Boolean WriteAnalogOutputStatus(Boolean shouldEnable)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand(String.Format(this.Culture, "ANAEN {0}", shouldEnable ? 1 : 0)));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((words.Length != 3) || (words[1] != "=") || (words[0] != "ANAEN"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Addressed analog-output write, with address and reply-shape checks.
        /// </summary>
        public Boolean WriteAnalogOutputStatus(Byte address, Boolean shouldEnable)
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildAddressedCommand(address, String.Format(this.Culture, "ANAEN {0}", shouldEnable ? 1 : 0)));
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if ((response.Address != address) || (words.Length != 3) || (words[1] != "=") || (words[0] != "ANAEN"))
                {
                    throw new DeviceException("Unexpected response.");
                }

                return Int32.Parse(words[2], this.culture) == 1;
            }
        }

        /// <summary>
        /// Reuses the P reading and returns only the trimmed text after the first space, discarding
        /// the numeric value.
        /// </summary>
        public String ReadUnits()
        {
            if (this.IsStreamingMeasurements)
            {
                throw new InvalidOperationException("Cannot be streaming.");
            }

            lock (this.StreamLock)
            {
                this.WriteLine(BuildCommand("P"));
                var response = new UnitResponse(this.ReadLine());
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                return words[1].Trim();
            }
        }

        /// <summary>
        /// Requires exactly two words from the addressed P reply, so a reading without units raises
        /// DeviceException instead of an index error.
        /// </summary>
        public String ReadUnits(Byte address)
        {
            lock (this.StreamLock)
            {
                this.WriteLine(BuildAddressedCommand(address, "P"));
                var response = new AddressedResponse(this.ReadLine(), this.Culture);
                this.ReadToUserPrompt();

                var words = response.Response.Split(new Char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

                if (response.Address != address || words.Length != 2)
                {
                    throw new DeviceException("Unexpected response.");
                }

                return words[1].Trim();
            }
        }

        /// <summary>
        /// Takes the first word of the ENQ range line. For a line such as '0 - 100 PSI' the low
        /// value is 0, and ReadRangeHigh takes the third word, 100.
        /// </summary>
        public Double ReadRangeLow()
        {
            var enq = this.ReadEnq();
            var rangeString = enq.ConfiguredRange.Split(new Char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[0];
            return Double.Parse(rangeString, this.culture);
        }

        public Double ReadRangeLow(Byte address)
        {
            var enq = this.ReadEnq(address);
            var rangeString = enq.ConfiguredRange.Split(new Char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[0];
            return Double.Parse(rangeString, this.culture);
        }

        /// <summary>
        /// Third word of the same range line; a line with fewer than three words throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Double ReadRangeHigh()
        {
            var enq = this.ReadEnq();
            var rangeString = enq.ConfiguredRange.Split(new Char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[2];
            return Double.Parse(rangeString, this.culture);
        }

        public Double ReadRangeHigh(Byte address)
        {
            var enq = this.ReadEnq(address);
            var rangeString = enq.ConfiguredRange.Split(new Char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[2];
            return Double.Parse(rangeString, this.culture);
        }

        /// <summary>
        /// Takes one ordinary reading first to learn the units, then sends '#PC' to begin
        /// continuous output and starts the reader thread while still holding StreamLock. The
        /// streaming check runs outside the lock.
        /// </summary>
        public void StartStreamingMeasurements()
        {
            if (this.IsStreamingMeasurements)
            {
                throw CannotBeStreamingException();
            }
            lock (this.StreamLock)
            {
                // ReadMeasurement runs before the streaming thread exists, so its own streaming
                // check passes.
                this.ReadMeasurement(out this.streamingUom);
                this.WriteLine(BuildCommand("PC"));
                this.InitialzeStreamingThread(this.StreamingLoop);
            }
        }

        /// <summary>
        /// Signals the loop and waits for it. The loop itself sends the stop command and restores
        /// the prompt before the thread ends.
        /// </summary>
        public void StopStreamingMeasurements()
        {
            this.StopStreamingThread();
        }

        protected static Exception CannotBeStreamingException()
        {
            return new InvalidOperationException("Cannot be streaming.");
        }

        /// <summary>
        /// For example, address 7 and 'SNR' give '#007SNR'. The format only pads, so an address of
        /// 1000 would produce four digits.
        /// </summary>
        protected static String BuildAddressedCommand(int address, string command)
        {
            return String.Format("{0}{1:000}{2}", SOFCommandString, address, command);
        }

        /// <summary>
        /// For example, 'P' gives '#P'. No line ending is added here; WriteLine appends the CR.
        /// </summary>
        protected static string BuildCommand(string command)
        {
            return SOFCommandString + command;
        }

        /// <summary>
        /// Resets the stopped event before Start, so IsStreamingMeasurements is already true when
        /// this returns, even if the thread has not yet run.
        /// </summary>
        protected void InitialzeStreamingThread(ThreadStart threadStart)
        {
            this.streamingThread = new Thread(threadStart);
            this.streamingThread.IsBackground = true; // allows the streaming thread to be killed on UI exit
            this.streamingThread.Name = "PX409-RS485 Streaming";
            this.StoppedStreamingEvent.Reset();
            this.streamingThread.Start();
        }

        /// <summary>
        /// Waits at most 5 s for the thread to finish. If it has already ended, Join returns at
        /// once. The request event is reset afterwards so that a later stream starts clean.
        /// </summary>
        protected void StopStreamingThread()
        {
            this.stopStreamingRequestEvent.Set();
            if (this.streamingThread != null)
            {
                this.streamingThread.Join(5000);
            }
            this.stopStreamingRequestEvent.Reset();
        }

        /// <summary>
        /// Copies the delegate to a local so that a handler removed on another thread between the
        /// null check and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void OnMeasurementsReceived(PX409RS485StreamPressureEventArgs args)
        {
            var local = this.StreamingMeasurementsReceived;
            if (local != null)
            {
                local(this, args);
            }
        }

        /// <summary>
        /// Command writes and reply reads in this class go through these virtual helpers, so a
        /// subclass can intercept the traffic by overriding them.
        /// </summary>
        protected virtual byte[] ReadTo(byte[] pattern)
        {
            return this.Stream.ReadTo(pattern);
        }

        protected virtual int Read(byte[] buffer, int offset, int count)
        {
            return this.Stream.Read(buffer, offset, count);
        }

        protected virtual void WriteString(String value)
        {
            this.Stream.WriteString(value, this.streamEncoding);
        }

        /// <summary>
        /// Appends CR only, matching WriteNewLine, since commands are not terminated with CR LF.
        /// </summary>
        protected virtual void WriteLine(String value)
        {
            this.Stream.WriteString(value + WriteNewLine, this.streamEncoding);
        }

        protected virtual string ReadTo(string value)
        {
            return this.Stream.ReadTo(value, this.streamEncoding);
        }

        /// <summary>
        /// Reads up to CR LF. Callers pass the result to UnitResponse or AddressedResponse, which
        /// require it to start with '@'.
        /// </summary>
        protected virtual string ReadLine()
        {
            return this.ReadTo(ReadNewLine);
        }

        protected string ReadToUserPrompt()
        {
            return this.ReadTo(UserPrompt);
        }

        /// <summary>
        /// Stops a running stream before the events are disposed, because the streaming thread
        /// still sets and polls them. It then calls the base Dispose.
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

        private void PreventFirmwareNonResponseCondition()
        {
            // There is firmware known bug that can lead to non-responsiveness, but it is avoidable
            // by sending some invalid input before commands. We use 000 which is understood to mean
            // 'all devices' but without a command in the protocol it is itself invalid, although it
            // sets the firmware's mode in a way that avoids the non-responsiveness behavior.
            this.WriteLine("000");
            // The 25 ms pause separates this input from the command that follows it.
            Thread.Sleep(25);
        }

        /// <summary>
        /// Catches every exception from subscribers and traces it, so a faulty handler cannot end
        /// StreamingLoop.
        /// </summary>
        private void SafelyRaiseMeasurementsReceived(PX409RS485StreamPressureEventArgs args)
        {
            try
            {
                this.OnMeasurementsReceived(args);
            }
            catch (Exception exception)
            {
                Trace.TraceError("Error in StreamingMeasurementsReceived handler: {0}", exception);
            }
        }

        /// <summary>
        /// Runs on the background thread, reading raw bytes into a buffer created with 4096 until a
        /// stop is requested. Whenever at least 6 bytes are buffered, the buffer is asked for
        /// parsed values and a non-empty batch is raised as one event; an empty parse result
        /// discards the buffered bytes. On exit the loop sends the stop command. The finally block
        /// marks streaming stopped before restoring the prompt, so any failure still leaves
        /// IsStreamingMeasurements false.
        /// </summary>
        private void StreamingLoop()
        {
            try
            {
                this.StoppedStreamingEvent.Reset();

                var streamingBuffer = new UsbhStreamingMeasurementsBuffer(4096);
                while (!this.StreamingCancelRequested)
                {
                    this.TryToReadToBuffer(streamingBuffer);

                    // Parsing waits for at least 6 buffered bytes; below that the loop simply
                    // reads again.
                    if (streamingBuffer.Count >= 6)
                    {
                        List<double> result = streamingBuffer.ParseMeasurements().ToList();
                        if (result.Any())
                        {
                            this.SafelyRaiseMeasurementsReceived(new PX409RS485StreamPressureEventArgs(result, this.streamingUom));
                        }
                        else
                        {
                            streamingBuffer.ClearBuffer();
                        }
                    }
                }

                // stop streaming
                this.WriteString("#PS\r");
                Thread.Sleep(210);
                this.Stream.Flush();
            }
            catch (Exception exception)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0, "PX409-RS485: Streaming Stopped: " + exception);
            }
            finally
            {
                // Set before GetToUserPrompt so that call sees streaming as stopped and does not
                // try to stop and join this same thread.
                this.StoppedStreamingEvent.Set();

                try
                {
                    this.GetToUserPrompt();
                }
                catch (Exception exception)
                {
                    Tracing.DeviceSource.TraceEvent(TraceEventType.Error, 0, "PX409-RS485: Error getting to user prompt after streaming: " + exception);
                }
            }
        }

        /// <summary>
        /// Handles only an Ftd2xxException from the read. If the stream is an Ftd2xxStream, it is
        /// reinitialised up to five times with 100 ms between failed attempts, and the fifth
        /// failure is rethrown to end StreamingLoop. On other stream types the exception is traced
        /// and swallowed, and the loop reads again.
        /// </summary>
        private void TryToReadToBuffer(UsbhStreamingMeasurementsBuffer buffer)
        {
            try
            {
                buffer.ReadFrom(this.Read);
            }
            catch (Ftd2xxException exception)
            {
                Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "PX409-RS232: Restarting Stream: " + exception);
                var stream = this.Stream as Ftd2xxStream;
                if (stream != null)
                {
                    // A successful Reinitialize breaks out at once with no pause. After failures 1
                    // to 4 the error is traced and the loop sleeps 100 ms, so a run that ends in
                    // the rethrow spends about 400 ms sleeping.
                    for (int retryCount=1; retryCount<=5; retryCount++)
                    {
                        try
                        {
                            stream.Reinitialize();
                            break;
                        }
                        catch (Exception reinitializeException)
                        {
                            if (retryCount >= 5)
                            {
                                throw;
                            }
                            Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, "PX409-RS232: Re-restarting Stream: " + reinitializeException);
                        }
                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// Address is filled only by the addressed ReadEnq; the unaddressed form leaves it at 0.
        /// </summary>
        public class EnqResponse
        {
            public byte Address { get; set; }
            public string FirmwareName { get; set; }
            public String FirmwareRevision { get; set; }
            public String ConfiguredRange { get; set; }
        }

        /// <summary>
        /// RSMode records which detection path found the unit: single-channel for unaddressed
        /// detection and multi-channel for address probes.
        /// </summary>
        public class DetectedDeviceInfo
        {
            public RSMode RSMode { get; set; }
            public int UnitAddress { get; set; }
            public String SerialNumber { get; set; }
        }

        protected class UnitResponse
        {
            public UnitResponse(string line)
            {
                if (!line.StartsWith(SOFResponseString))
                {
                    throw new FormatException("Invalid unaddressed response.");
                }

                this.Response = line.Substring(SOFResponseString.Length);
            }

            public string Response { get; private set; }
        }

        protected class AddressedResponse
        {
            public AddressedResponse(string line, IFormatProvider provider)
            {
                if (!line.StartsWith(SOFResponseString))
                {
                    throw new FormatException("Invalid addressed response.");
                }
                string addressString = line.Substring(SOFResponseString.Length, 3);
                this.Address = byte.Parse(addressString, provider);
                this.Response = line.Substring(SOFResponseString.Length + 3);
            }

            public byte Address { get; private set; }
            public string Response { get; private set; }
        }
    }
}
