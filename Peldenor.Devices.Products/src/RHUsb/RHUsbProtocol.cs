/*
 * Runs a line-based ASCII command protocol. Each command is sent with a trailing CR LF, its reply
 * lines are read up to CR LF, and the '>' prompt that follows is consumed so the next command
 * starts on a fresh reply. Numbers are parsed with the invariant culture, so a '.' decimal
 * separator is expected whatever the machine locale. Single-value replies keep only the text
 * before the first space, and the PA reply carries humidity and temperature separated by a comma.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using Peldenor.Devices.IO;
namespace Peldenor.Devices.Products.RHUsb
{
	public class RHUsbProtocol : StreamProtocolBase
	{
		protected const String UserPrompt = ">";

		private readonly CultureInfo culture = CultureInfo.InvariantCulture;
		
		public RHUsbProtocol(System.IO.Stream stream)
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

		public EnqResponse ReadEnq()
		{
			WriteLine("ENQ");
			var firmwareName = ReadLine();
			var firmwareRevision = ReadLine();
			// The prompt is read after both lines so it does not end up in front of the next
			// command's reply.
			ReadToUserPrompt();

			return new EnqResponse()
			{
				FirmwareName = firmwareName,
				FirmwareRevision = firmwareRevision,
			};
		}
		
		public class EnqResponse
		{
			public string FirmwareName { get; set; }
			public string FirmwareRevision { get; set; }
		}

		public double ReadTemperatureInCelsius()
		{
			WriteLine("C");
			var readLine = ReadLine();
			ReadToUserPrompt();
			// Splitting into at most two parts puts the number in tokens[0]; for the line "23.5
			// C", tokens[0] is "23.5".
			var tokens = readLine.Split(new[] {' '}, 2);
			var value = Double.Parse(tokens[0], this.Culture);
			return value;
		}

		public double ReadTemperatureInFahrenheit()
		{
			WriteLine("F");
			var readLine = ReadLine();
			ReadToUserPrompt();
			var tokens = readLine.Split(new[] {' '}, 2);
			var value = Double.Parse(tokens[0], this.Culture);
			return value;
		}

		public double ReadRelativeHumidity()
		{
			WriteLine("H");
			var readLine = ReadLine();
			ReadToUserPrompt();
			var tokens = readLine.Split(new[] {' '}, 2);
			var value = Double.Parse(tokens[0], this.Culture);
			return value;
		}
		
		public PAResponse ReadHumidityAndTemperature()
		{
			WriteLine("PA");
			var readLine = ReadLine();
			ReadToUserPrompt();
			// For the line "45.2,22.1", humidity is 45.2 and temperature 22.1.
			var tokens = readLine.Split(new[] {','}, 2);
			var humidity = Double.Parse(tokens[0], this.Culture);
			var temperature = Double.Parse(tokens[1], this.Culture);
			return new PAResponse(humidity, temperature);
		}
		
		public class PAResponse
		{
			public PAResponse(Double rh, Double temp)
			{
				this.RelativeHumidity = rh;
				this.Temperature = temp;
			}

			public Double RelativeHumidity { get; private set; }

			public Double Temperature { get; private set; }
		}

		/// <summary>
		/// Every command goes through here, so CR LF is appended in one place.
		/// </summary>
		protected void WriteLine(String value)
		{
			this.WriteString(value + "\r\n");
		}
		
		protected String ReadLine()
		{
			return this.ReadTo("\r\n");
		}
		
		protected String ReadToUserPrompt()
		{
			return this.ReadTo(UserPrompt);
		}
	}
}
