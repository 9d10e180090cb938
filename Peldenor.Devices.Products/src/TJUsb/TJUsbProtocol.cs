/*
 * Reads process and ambient temperatures and the filter settings of a probe over a line-based
 * ASCII protocol. Commands end in CR LF, each reply line is read to CR LF with the ANSI
 * clear-screen sequence stripped, and the trailing '>' prompt is read off before parsing. Replies
 * without the expected token layout, or whose temperature numbers do not parse, are reported as
 * DeviceException. Each filter command has a read form and a write form, and both return the value
 * the device echoes.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using Peldenor.Devices.IO;
namespace Peldenor.Devices.Products.TJUsb
{
	public class TJUsbProtocol : StreamProtocolBase
	{
		protected const String UserPrompt = ">";

		private readonly CultureInfo culture = CultureInfo.InvariantCulture;
		
		public TJUsbProtocol(System.IO.Stream stream)
			: base(stream)
		{}
		
		protected CultureInfo Culture
		{
			get { return this.culture; }
		}
		
		public virtual void WriteString(String value)
		{
			Stream.WriteString(value, Encoding.ASCII);
		}

		public virtual string ReadTo(String value)
		{
			return Stream.ReadTo(value, Encoding.ASCII);
		}

		/// <summary>
		/// The ENQ reply comes as three lines in this order: name, serial number, revision.
		/// </summary>
		public EnqResponse ReadEnq()
		{
			WriteLine("ENQ");
			var firmwareName = ReadLine();
			var serialNumber = ReadLine();
			var firmwareRevision = ReadLine();
			ReadToUserPrompt();
			return new EnqResponse()
			{
				FirmwareName = firmwareName,
				SerialNumber = serialNumber,
				FirmwareRevision = firmwareRevision,
			};
		}
		
		public class EnqResponse
		{
			public string FirmwareName { get; set; }
			public string SerialNumber { get; set; }
			public string FirmwareRevision { get; set; }
		}
		
		public double ReadTemperatureInCelsius()
		{
			WriteLine("C");
			var readLine = ReadLine();
			ReadToUserPrompt();
			
			var tokens = readLine.Split(new[] { ' ' }, 2);
			// Only FormatException is wrapped; the text before the first space is parsed, so
			// "21.75 C" gives 21.75.
			try
			{
				return Double.Parse(tokens[0], this.Culture);
			}
			catch (FormatException x)
			{
				throw new DeviceException("Unexpected response.", x);
			}
		}
		
		public double ReadTemperatureInFahrenheit()
		{
			WriteLine("F");
			var readLine = ReadLine();
			ReadToUserPrompt();
			
			var tokens = readLine.Split(new[] {' '}, 2);
			try
			{
				return Double.Parse(tokens[0], this.Culture);
			}
			catch (FormatException x)
			{
				throw new DeviceException("Unexpected response.", x);
			}
		}

		public PAResponse ReadProcessAndAmbientTemperatures()
		{
			WriteLine("PA");
			var readLine = ReadLine();
			ReadToUserPrompt();
			var tokens = readLine.Split(new Char[] { ',' }, 2);
			// A reply with no comma splits into a single token and is rejected before any parsing.
			if (tokens.Length != 2)
			{
				throw new DeviceException("Unexpected response.");
			}
			try
			{
				var process = Double.Parse(tokens[0], this.Culture);
				// Only the second value is trimmed; for "24.1, 22.8" the tokens are "24.1" and "
				// 22.8".
				var ambient = Double.Parse(tokens[1].Trim(), this.Culture);
				return new PAResponse(process, ambient);
			}
			catch (FormatException x)
			{
				throw new DeviceException("Unexpected response.", x);
			}
		}

		public class PAResponse
		{
			public PAResponse(Double process, Double ambient)
			{
				this.ProcessTemperature = process;
				this.AmbientTemperature = ambient;
			}

			public Double ProcessTemperature { get; private set; }

			public Double AmbientTemperature { get; private set; }
		}

		/// <summary>
		/// Int32.Parse errors are not wrapped, so a bad number reaches the caller as
		/// FormatException.
		/// </summary>
		public int ReadIirFilterValue()
		{
			WriteLine("IFILTER");
			var line = ReadLine();
			ReadToUserPrompt();
			
			// A reply such as "I = 4" splits into "I", "=", "4" and returns 4. The leading letter
			// must match the filter that was asked for.
			var tokens = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "I")
			{
				throw new DeviceException("Unexpected response.");
			}
			return Int32.Parse(tokens[2], this.Culture);
		}

		public int WriteIirFilterValue(int value)
		{
			// Formats the value with the invariant culture, for example "IFILTER 2". The reply has
			// the same "I = n" layout as a read and returns the echoed value.
			var command = String.Format(this.Culture, "IFILTER {0}", value);
			WriteLine(command);
			var line = ReadLine();
			ReadToUserPrompt();
			
			var tokens = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "I")
			{
				throw new DeviceException("Unexpected response.");
			}
			return Int32.Parse(tokens[2], this.Culture);
		}

		public int ReadMovingAverageFilterValue()
		{
			WriteLine("MFILTER");
			var line = ReadLine();
			ReadToUserPrompt();
			
			var tokens = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			// Same layout as the IIR filter reply, but the leading letter must be "M".
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "M")
			{
				throw new DeviceException("Unexpected response.");
			}
			return Int32.Parse(tokens[2], this.Culture);
		}

		public int WriteMovingAverageFilterValue(int value)
		{
			var command = String.Format(this.Culture, "MFILTER {0}", value);
			WriteLine(command);
			var line = ReadLine();
			ReadToUserPrompt();
			
			var tokens = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length != 3 || tokens[1] != "=" || tokens[0] != "M")
			{
				throw new DeviceException("Unexpected response.");
			}
			return Int32.Parse(tokens[2], this.Culture);
		}

		protected void WriteLine(String value)
		{
			this.WriteString(value + "\r\n");
		}
		
		protected String ReadLine()
		{
			// Removes the ANSI clear-screen escape wherever it appears in the line, before any
			// caller parses it.
			return this.ReadTo("\r\n").Replace("\u001b[2J", String.Empty);
		}
		
		protected String ReadToUserPrompt()
		{
			return this.ReadTo(UserPrompt);
		}
	}
}
