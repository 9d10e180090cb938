/*
 * Talks to a device over a byte stream with an ASCII line protocol: commands go out ending in
 * "\r", replies come back as "\r\n"-terminated lines, and each exchange finishes by reading up to
 * the ">" prompt. The constructor calls GetToUserPrompt so the link is at a known prompt before
 * any command is sent. Every query and setting method follows the same write, read reply, read to
 * prompt, tokenize and parse pattern, and refuses to run while streaming. Streaming reads the
 * units once, sends "PC", then hands the stream to a background thread that parses buffered bytes
 * into measurements and raises StreamingMeasurementsReceived. Two ManualResetEvents shared between
 * the caller and that thread mark a stop request and the stopped state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Peldenor.Devices.IO.Ftd2xx;

namespace Peldenor.Devices.Products.PX409RS232
{
	/// <summary>
	/// Stream and the base Dispose come from StreamProtocolBase; every read and write below goes
	/// through the convenience wrappers near the end of the class.
	/// </summary>
	public class PX409RS232Protocol : StreamProtocolBase
	{
		/// <summary>
		/// Members take the implicit values 0 through 8 in declaration order.
		/// </summary>
		public enum PX409SampleRate : int
		{ Sps5, Sps10, Sps20, Sps40, Sps80, Sps160, Sps320, Sps640, Sps1000 }

		/// <summary>
		/// ReadRSMode casts the device's number straight to this enum, so these values must match
		/// the numbers the device reports; a number outside 0–2 becomes an unnamed enum value
		/// without any error.
		/// </summary>
		public enum RSMode : int
		{ 
		    RS485SingleChannel,     // 0
            RS485MultiChannel,      // 1
            RS232,                  // 2
		}

		/// <summary>
		/// Holds the three lines that follow the ENQ command, kept verbatim and in the order they
		/// arrive.
		/// </summary>
		public class EnqResponse
		{
			public string FirmwareName { get; set; }
			public string FirmwareRevision { get; set; }
			public string ConfiguredRange { get; set; }
		}

		public const string UserPrompt = ">";
		public const string ReadNewLine = "\r\n";
		public const string WriteNewLine = "\r";
		/// <summary>
		/// GetToUserPrompt uses this as the delimiter that ends each menu screen it reads through.
		/// </summary>
		public const string MenuEndPrompt = "\x1B[0;37;40m";

		/// <summary>
		/// Starts unset. StopStreamingThread sets it to ask StreamingLoop to exit, then resets it
		/// so that a later streaming session is not cancelled at once.
		/// </summary>
		private ManualResetEvent stopStreamingRequestEvent;
		/// <summary>
		/// Starts set, meaning not streaming. StreamingLoop resets it on entry and sets it again on
		/// exit, and IsStreamingMeasurements reports the inverse of this event.
		/// </summary>
		private ManualResetEvent stoppedStreamingEvent;
		private Thread streamingThread;
		/// <summary>
		/// Captured from the "P" reply when streaming starts, and attached to every event raised
		/// during that session.
		/// </summary>
		private string streamingUom;
		private readonly CultureInfo culture = CultureInfo.InvariantCulture;
		private readonly Encoding streamEncoding = Encoding.ASCII;

		public PX409RS232Protocol(Stream stream)
			: base(stream)
		{
			stopStreamingRequestEvent = new ManualResetEvent(false);
			stoppedStreamingEvent = new ManualResetEvent(true);
			GetToUserPrompt();
		}

		public event EventHandler<PX409RS232StreamPressureEventArgs> StreamingMeasurementsReceived;

		public static IEnumerable<string> AvailableUnits
		{ get { return PX409RS232Uom.StringToUnit.Keys; } }

		/// <summary>
		/// WaitOne(0) only tests the event's state and never blocks.
		/// </summary>
		public bool IsStreamingMeasurements
		{ get { return !stoppedStreamingEvent.WaitOne(0); } }

		protected bool StreamingCancelRequested
		{ get { return stopStreamingRequestEvent.WaitOne(0); } }

		protected ManualResetEvent StoppedStreamingEvent
		{ get { return stoppedStreamingEvent; } }

		protected CultureInfo Culture
		{ get { return culture; } }

		public void GetToUserPrompt()
		{
			if (IsStreamingMeasurements)
				StopStreamingMeasurements();

			// send cancel.
			WriteString("PS" + WriteNewLine);
			Thread.Sleep(210);

			// send cancel again.
			WriteString("PS" + WriteNewLine);
			Thread.Sleep(50);

			// send the "escape the menu" sequence.
			WriteLine("*");

			byte[] promptBytes = streamEncoding.GetBytes(UserPrompt);
			byte[] menuEndBytes = streamEncoding.GetBytes(MenuEndPrompt);
			byte[] wrNewLineBytes = streamEncoding.GetBytes(WriteNewLine);
			byte[] m_Bytes = streamEncoding.GetBytes("m_");
			byte[] exitBytes = streamEncoding.GetBytes("exit.");
			byte[] cmdUnsupported = streamEncoding.GetBytes("@command unsupported");

			// If the first prompt-terminated chunk contains "m_", the device is inside a menu, and
			// the fixed sequence of prompt and menu-end reads below consumes its screens before
			// "6" (and "5" if needed) and "*" are sent.
			byte[] data = ReadTo(promptBytes);
			if (data.FindByteSequence(m_Bytes, 0) != -1)
			{
				data = ReadTo(promptBytes);
				data = ReadTo(menuEndBytes);

				data = ReadTo(promptBytes);
				data = ReadTo(menuEndBytes);

				Thread.Sleep(50);

				WriteLine("6");
				data = ReadTo(wrNewLineBytes);
				ReadTo(menuEndBytes);
				// Only when the line echoed after "6" lacks "exit." is "5" sent as well.
				if (data.FindByteSequence(exitBytes, 0) == -1)
				{
					Thread.Sleep(50);
					WriteLine("5");
					data = ReadTo(wrNewLineBytes);
					data = ReadTo(menuEndBytes);
				}

				Thread.Sleep(50);
				WriteLine("*");
				data = ReadTo(promptBytes);
			}

			// Keeps reading prompt-terminated chunks until one contains the unsupported-command
			// text. The "*" already sent is expected to produce it, and the wait blocks as long as
			// ReadTo does.
			while (data.FindByteSequence(cmdUnsupported, 0) == -1)
				data = ReadTo(promptBytes);

			// Resends "P" until a reply comes back without the error text. The loop exits
			// immediately after that successful prompt.
			while (data.FindByteSequence(cmdUnsupported, 0) != -1)
			{
				WriteString("P" + WriteNewLine);
				data = ReadTo(promptBytes);
			}
		}

		public EnqResponse ReadEnq()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("ENQ");
			var firmwareName = ReadLine();
			var firmwareRevision = ReadLine();
			var configRange = ReadLine();
			ReadToUserPrompt();

			return new EnqResponse
				{
					FirmwareName = firmwareName,
					FirmwareRevision = firmwareRevision,
					ConfiguredRange = configRange,
				};
		}

		/// <summary>
		/// Uses the "P" reading and counts the digits after the '.' in its first token. For "12.345
		/// PSI G", the index of '.' is 2 and the length is 6, so the result is 6 − 3 = 3. A token
		/// without '.' yields 0.
		/// </summary>
		public int ReadNumberOfDecimalPlaces()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("P");
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			var decimalPlaceIndex = tokens[0].IndexOf('.');
			if (decimalPlaceIndex != -1)
				return tokens[0].Length - (decimalPlaceIndex + 1);

			return 0;
		}

		public double ReadMeasurement(out string units)
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("P");
			var response = ReadLine();
			ReadToUserPrompt();

			// A split count of 2 keeps multi-word units such as "PSI G" together in tokens[1]. A
			// reply with no space throws IndexOutOfRangeException.
			var tokens = response.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			units = tokens[1];

			return double.Parse(tokens[0], Culture);
		}

		/// <summary>
		/// Sends "B" and expects a binary reply of at least 6 and at most 10 bytes. The two header
		/// bytes are checked first, then more bytes are read until TryParseUsbh3BPacket succeeds.
		/// Reaching 10 bytes without a successful parse throws DeviceException. No prompt is read
		/// afterwards.
		/// </summary>
		public double ReadBinaryMeasurement()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("B");

			byte[] data = new byte[10];
			var bytesReceived = Read(data, 0, data.Length);

			while (bytesReceived < 6)
				bytesReceived += Read(data, bytesReceived, data.Length - bytesReceived);

			if (data[0] != 0xAA || data[1] != 0x3B)
				throw new DeviceException("Unexpected response.");

			float value;
			int remainingBytes;
			while (!data.TryParseUsbh3BPacket(0, bytesReceived, out value, out remainingBytes))
			{
				if (bytesReceived >= 10)
					throw new DeviceException("Unexpected response.");
				bytesReceived += Read(data, bytesReceived, 10 - bytesReceived);
			}

			return value;
		}

		public int ReadIirFilterValue()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("IFILTER");
			var response = ReadLine();
			ReadToUserPrompt();

			// Expects exactly three tokens, name "=" value. For example, "I = 4" splits into ["I",
			// "=", "4"] and returns 4. Any other shape throws DeviceException.
			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "I")
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		/// <summary>
		/// Returns the value the device reports back after the write, parsed from its reply, not
		/// the argument that was passed in.
		/// </summary>
		public int WriteIirFilterValue(int value)
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			var command = string.Format(Culture, "IFILTER {0}", value);
			WriteLine(command);
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "I")
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		public int ReadMovingAverageFilterValue()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("MFILTER");
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "M")
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		public int WriteMovingAverageFilterValue(int value)
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			var command = string.Format(Culture, "MFILTER {0}", value);
			WriteLine(command);
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "M")
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		public int ReadBoxcarFilterValue()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("AVG");
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "AVG")
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		public int WriteBoxcarFilterValue(int value)
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			var data = string.Format(Culture, "AVG {0}", value);
			WriteLine(data);
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "AVG")
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		public int ReadSampleRateValue()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("RATE");
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "RATE")
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		/// <summary>
		/// The first reply line is read and discarded. The name token only has to end with "RATE",
		/// unlike ReadSampleRateValue, which requires an exact "RATE".
		/// </summary>
		public int WriteSampleRateValue(int value)
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			var command = string.Format(Culture, "RATE {0}", value);
			WriteLine(command);
			var ignoredResponse = ReadLine();
			var response = ReadLine();
			ReadToUserPrompt();
			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || !tokens[0].EndsWith("RATE"))
				throw new DeviceException("Unexpected response.");

			return int.Parse(tokens[2], Culture);
		}

		public string ReadSerialNumber()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("SNR");
			var response = ReadLine();
			ReadToUserPrompt();
			// With a count of 4, tokens[3] keeps the rest of the line, spaces included, for
			// "SERIAL NUMBER = value". A reply that stops at "=" returns an empty string instead
			// of throwing.
			var tokens = response.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length < 3 || tokens[2] != "=" || tokens[0] != "SERIAL" || tokens[1] != "NUMBER")
				throw new DeviceException("Unexpected response.");

			if (tokens.Length <= 3)
				return string.Empty;

			return tokens[3];
		}

		public double ReadAlarmValue()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("ALRM");
			var response = ReadLine();
			ReadToUserPrompt();

			// Requires exactly four tokens with "=" second. The number in the third token is
			// returned and the fourth token is dropped.
			var tokens = response.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 4 || tokens[1] != "=" || tokens[0] != "ALARM")
				throw new DeviceException("Unexpected response.");

			return double.Parse(tokens[2], Culture);
		}

		public string ReadUnits()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("P");
			var response = ReadLine();
			ReadToUserPrompt();

			return response.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
		}

		/// <summary>
		/// Each call performs a full ENQ exchange and parses the first whitespace-separated token
		/// of the range line, so reading the low and high values costs two round trips. ReadEnq's
		/// streaming check applies here too.
		/// </summary>
		public double ReadRangeLow()
		{
			return double.Parse(ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[0], Culture);
		}

		public double ReadRangeHigh()
		{
			// Parses the third token of the same range line.
			return double.Parse(ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[2], Culture);
		}

		public RSMode ReadRSMode()
		{
			if (IsStreamingMeasurements)
				throw new InvalidOperationException("Cannot be streaming.");

			WriteLine("RSMODE");
			var response = ReadLine();
			ReadToUserPrompt();

			var tokens = response.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "RSMODE")
				throw new DeviceException("Unexpected response.");

			return (RSMode)int.Parse(tokens[2], Culture);
		}

		/// <summary>
		/// The units must be read before "PC" is sent, because ReadMeasurement refuses to run once
		/// streaming. The stopped event is reset only when the new thread begins running, so
		/// IsStreamingMeasurements can still read false for a moment after this returns.
		/// </summary>
		public void StartStreamingMeasurements()
		{
			if (IsStreamingMeasurements)
				throw CannotBeStreamingException();

			ReadMeasurement(out streamingUom); // get units of measurement.
			WriteLine("PC");

			// init streaming thread
			InitialzeStreamingThread(StreamingLoop);
		}

		public void StopStreamingMeasurements()
		{
			StopStreamingThread();
		}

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
			// A background thread does not keep the process alive if the caller never stops
			// streaming.
			streamingThread = new Thread(threadStart);
			streamingThread.IsBackground = true;
			streamingThread.Name = "PX409-RS232 Streaming";
			streamingThread.Start();
		}

		/// <summary>
		/// Skips signalling when called on the streaming thread itself. That happens when
		/// StreamingLoop's finally block calls GetToUserPrompt while the stopped event is still
		/// reset, and joining there would wait on itself. Otherwise it waits up to 5000 ms for the
		/// loop to exit.
		/// </summary>
		protected void StopStreamingThread()
		{
			if (streamingThread != null && streamingThread != Thread.CurrentThread)
			{
				stopStreamingRequestEvent.Set();
				streamingThread.Join(5000);
			}

			stopStreamingRequestEvent.Reset();
		}

		protected void OnMeasurementsReceived(PX409RS232StreamPressureEventArgs args)
		{
			// Copying the handler to a local keeps an unsubscribe between the null check and the
			// call from causing a null invocation.
			var handler = StreamingMeasurementsReceived;
			if (handler != null)
				handler(this, args);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Streaming is stopped before the events are disposed, because the loop still sets
				// stoppedStreamingEvent when it finishes. The ObjectDisposedException catch in
				// StreamingLoop covers a thread that outlives the join timeout.
				if (IsStreamingMeasurements)
					StopStreamingMeasurements();

				stopStreamingRequestEvent.Dispose();
				stoppedStreamingEvent.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Stream Convenience Methods
		/// <summary>
		/// These wrappers are virtual, so a subclass can redirect all device I/O by overriding
		/// them; every protocol method reads and writes only through them.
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
			WriteString(value + WriteNewLine);
		}

		protected virtual string ReadTo(string value)
		{
			return Stream.ReadTo(value, streamEncoding);
		}

		protected string ReadLine()
		{
			return ReadTo(ReadNewLine);
		}

		protected string ReadToUserPrompt()
		{
			return ReadTo(UserPrompt);
		}
		#endregion

		#region Device Stream "Worker" Methods
		/// <summary>
		/// Exceptions thrown by subscribers are traced rather than propagated, so a failing handler
		/// does not end the streaming loop.
		/// </summary>
		private void SafelyRaiseMeasurementsReceived(PX409RS232StreamPressureEventArgs args)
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

		/// <summary>
		/// Runs on the streaming thread until a stop is requested. When at least 6 bytes are
		/// buffered it parses them, raising one event per batch, or clears the buffer when nothing
		/// parses. Whether it ends by cancellation or by an exception, the finally block returns
		/// the device to the prompt on this thread and then marks streaming as stopped.
		/// </summary>
		private void StreamingLoop()
		{
			try
			{
				stoppedStreamingEvent.Reset();
				var buffer = new UsbhStreamingMeasurementsBuffer(4096);
				while (!StreamingCancelRequested)
				{
					TryToReadToBuffer(buffer);
					if (buffer.Count >= 6)
					{
						var measurements = buffer.ParseMeasurements().ToList();
						if (measurements.Any())
							SafelyRaiseMeasurementsReceived(new PX409RS232StreamPressureEventArgs(measurements, streamingUom));
						else
							buffer.ClearBuffer();
					}
				}
				// The finally block still runs after this return, so a normal stop also restores
				// the prompt.
				return;
			}
			catch (Exception ex)
			{
				Trace.TraceError("Streaming Error: " + ex);
			}
			finally
			{
				try
				{
					GetToUserPrompt();
				}
				catch (Exception promptEx)
				{
					Trace.TraceError("Error returning to user prompt: " + promptEx);
				}

				try
				{
					stoppedStreamingEvent.Set();
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		/// <summary>
		/// Passes Read as the buffer's source. On an Ftd2xxException from an Ftd2xxStream, it calls
		/// Reinitialize up to 5 times, sleeping 100 ms after each of the first 4 failures. The
		/// fifth failure is rethrown and ends StreamingLoop. For other stream types the
		/// Ftd2xxException is only traced and the loop keeps reading. Other exception types pass
		/// straight through.
		/// </summary>
		private void TryToReadToBuffer(UsbhStreamingMeasurementsBuffer buffer)
		{
			try
			{
				buffer.ReadFrom(Read);
			}
			catch (Ftd2xxException ex)		// Restart on Ftd2xx specific exceptions
			{
				Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, $"PX409-RS232: Restarting Stream: {ex}");

				if (Stream is Ftd2xxStream)
				{
					// Try for 500 millis to restart:
					const int RETRIES_MAX = 5;

					for(int i = 1; i <= RETRIES_MAX; i++)
					{
						try
						{
							((Ftd2xxStream)Stream).Reinitialize();
							break;
						}
						catch (Exception ex2)
						{
							if (i >= RETRIES_MAX)
								throw;

							Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, $"PX409-RS232: Re-restarting Stream: {ex2}");
						}
						Thread.Sleep(100);
					}
				}
			}
		}
		#endregion
	}
}
