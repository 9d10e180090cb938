using System;
using System.Globalization;
using System.IO;
using System.Text;
using Peldenor.Devices;

namespace Peldenor.Devices.Products.IRUsb
{
	/// <summary>
	/// Controller for communication with the Peldenor <see cref="IRUsbDevice"/>.
	/// </summary>
	public class IRUsbProtocol : StreamProtocolBase
	{
		#region Private members
		/// <summary>
		/// Invariant culture; used for number parsing and formatting.
		/// </summary>
		private readonly CultureInfo culture = CultureInfo.InvariantCulture;
		#endregion

		/// <summary>
		/// Create a new instance of <see cref="IRUsbProtocol"/>.
		/// </summary>
		/// <param name="stream">The stream that will be used for communication.</param>
		public IRUsbProtocol (Stream stream) : base (stream)
		{
		}

		#region Public properties
		/// <summary>
		/// Culture for parsing and formatting numbers; it is typically set to <see cref="CultureInfo.InvariantCulture"/>.
		/// </summary>
		protected CultureInfo Culture {
			get { return culture; }
		}
		#endregion
		
		#region Protocol Commands
		/// <summary>
		/// <para>
		/// Send a string to the device.
		/// </para>
		/// <para>
		/// Note that the string will be transmitted exactly as specified; if, for instance, the
		/// string does not end with a Carriage Return and/or Line Feed, the command will be stored
		/// on the device but not interpreted.
		/// </para>
		/// </summary>
		/// <param name="value">The string to send.</param>
		public virtual void WriteString (string value)
		{
			Stream.WriteString (value, Encoding.ASCII);
		}

		/// <summary>
		/// Read from the stream until a given string arrives.
		/// </summary>
		/// <param name="value">String to match; it will be consumed from the stream,
		/// but not included in the result.</param>
		/// <returns>Data up to the matched string (suitable for multiple String API reads).</returns>
		public virtual string ReadTo (string value)
		{
			return Stream.ReadTo (value, Encoding.ASCII);
		}
		
		public class EnqResponse
		{
			public string FirmwareName { get; set; }
			public string FirmwareRevision { get; set; }
		}
		
		/// <summary>
		/// Ask the device for identification (firmware name and revision).
		/// </summary>
		/// <returns>
		/// An instance of <see cref="EnqResponse"/> containing the device's currently running firmware's
		/// name and revision.
		/// </returns>
		public EnqResponse ReadEnq ()
		{
			WriteLine ("ENQ");
			var firmwareName = ReadLine ();
			var firmwareRevision = ReadLine ();
			ReadToUserPrompt ();
			return new EnqResponse
			{
				FirmwareName = firmwareName,
				FirmwareRevision = firmwareRevision,
			};
		}
		
		/// <summary>
		/// Request the value of process temperature in Celsius.
		/// </summary>
		/// <returns>Measured temperature in Celsius.</returns>
		public double ReadTemperatureInCelsius ()
		{
			WriteLine ("C");
			var temperatureStr = ReadLine ();
			ReadToUserPrompt ();
			return double.Parse (temperatureStr.Split (new[]{' '}, 2)[0], Culture);
		}

		/// <summary>
		/// Request the value of process temperature in Fahrenheit.
		/// </summary>
		/// <returns>Measured temperature in Fahrenheit.</returns>
		public double ReadTemperatureInFahrenheit ()
		{
			WriteLine ("F");
			var temperatureStr = ReadLine ();
			ReadToUserPrompt ();
			return double.Parse (temperatureStr.Split (new[]{' '}, 2)[0], Culture);
		}
		
		/// <summary>
		/// Request the value of ambient temperature in Celsius.
		/// </summary>
		/// <returns>Measured temperature in Celsius.</returns>
		public double ReadAmbientTemperatureInCelsius ()
		{
			WriteLine ("A");
			var temperatureStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = temperatureStr.Split (new[]{' '}, 4);
			if ((fields.Length != 4) || (fields[2] != "=") || (fields[0] != "SNS") || (fields[1] != "AMB"))
				throw new DeviceException ("Unexpected response.");
			return double.Parse (fields[3].Split (new[]{',', ' '}, 2, StringSplitOptions.RemoveEmptyEntries)[0], Culture);
		}

		/// <summary>
		/// Request the value of ambient temperature in Fahrenheit.
		/// </summary>
		/// <returns>Measured temperature in Fahrenheit.</returns>
		public double ReadAmbientTemperatureInFahrenheit ()
		{
			WriteLine ("A");
			var temperatureStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = temperatureStr.Split (new[]{' '}, 4);
			if ((fields.Length != 4) || (fields[2] != "=") || (fields[0] != "SNS") || (fields[1] != "AMB"))
				throw new DeviceException ("Unexpected response.");
			return double.Parse (fields[3].Split (new[]{',', ' '}, 2, StringSplitOptions.RemoveEmptyEntries)[1], Culture);
		}

		public class PAResponse
		{
			public PAResponse (double process, double ambient)
			{
				ProcessTemperature = process;
				AmbientTemperature = ambient;
			}
			public double ProcessTemperature { get; private set; }
			public double AmbientTemperature { get; private set; }
		}

		/// <summary>
		/// Request process and ambient temperature in Celsius.
		/// </summary>
		/// <returns>Type of <see cref="PAResponse"/>.</returns>
		public PAResponse ReadProcessAndAmbient ()
		{
			WriteLine ("PA");
			var values = ReadLine ();
			ReadToUserPrompt ();
			var splitValues = values.Split (new[]{','}, 2);
			var process = double.Parse (splitValues[0], Culture);
			var ambient = double.Parse (splitValues[1], Culture);
			return new PAResponse (process, ambient);
		}
		
		/// <summary>
		/// Request emissivity value.
		/// </summary>
		/// <returns>The value of object emissivity.</returns>
		public double ReadEmissivity ()
		{
			WriteLine ("E");
			var emissivityStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = emissivityStr.Split (new[]{' '}, 3, StringSplitOptions.RemoveEmptyEntries);
			if ((fields.Length != 3) || (fields[1] != "=") || (fields[0] != "E"))
				throw new DeviceException ("Unexpected response.");
			return double.Parse (fields[2], Culture);
			
		}
		
		/// <summary>
		/// Set the object emissivity value.
		/// </summary>
		/// <param name="value">New emissivity value.</param>
		/// <returns>The newly set emissivity value.</returns>
		public double WriteEmissivity (double value)
		{
			var data = string.Format (Culture, "E {0:0.00}", value);
			WriteLine (data);
			var emissivityStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = emissivityStr.Split (new[]{' '}, 3, StringSplitOptions.RemoveEmptyEntries);
			if ((fields.Length != 3) || (fields[1] != "=") || (fields[0] != "E"))
				throw new DeviceException ("Unexpected response.");
			return double.Parse (fields[2], Culture);
			
		}
		
		/// <summary>
		/// Request IIR filter value.
		/// </summary>
		/// <returns>IIR filter value.</returns>
		public int ReadIirFilterValue ()
		{
			WriteLine ("IFILTER");
			var filterStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = filterStr.Split (new[]{' '}, 3, StringSplitOptions.RemoveEmptyEntries);
			if ((fields.Length != 3) || (fields[1] != "=") || (fields[0] != "I"))
				throw new DeviceException ("Unexpected response.");
			return int.Parse (fields[2], Culture);
			
		}
		
		/// <summary>
		/// Set the IIR filter.
		/// </summary>
		/// <param name="value">New filter value.</param>
		/// <returns>The newly set IIR filter value.</returns>
		public int WriteIirFilterValue (int value)
		{
			var data = string.Format (Culture, "IFILTER {0}", value);
			WriteLine (data);
			var filterStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = filterStr.Split (new[]{' '}, 3, StringSplitOptions.RemoveEmptyEntries);
			if ((fields.Length != 3) || (fields[1] != "=") || (fields[0] != "I"))
				throw new DeviceException ("Unexpected response.");
			return int.Parse (fields[2], Culture);
			
		}
		
		/// <summary>
		/// Request moving average filter value.
		/// </summary>
		/// <returns>Moving average filter value.</returns>
		public int ReadMovingAverageFilterValue ()
		{
			WriteLine ("MFILTER");
			var filterStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = filterStr.Split (new[]{' '}, 3, StringSplitOptions.RemoveEmptyEntries);
			if ((fields.Length != 3) || (fields[1] != "=") || (fields[0] != "M"))
				throw new DeviceException ("Unexpected response.");
			return int.Parse (fields[2], Culture);
			
		}
		
		/// <summary>
		/// Set the moving average filter.
		/// </summary>
		/// <param name="value">New filter value.</param>
		/// <returns>The newly set moving average filter value.</returns>
		public int WriteMovingAverageFilterValue (int value)
		{
			var data = string.Format (Culture, "MFILTER {0}", value);
			WriteLine (data);
			var filterStr = ReadLine ();
			ReadToUserPrompt ();
			var fields = filterStr.Split (new[]{' '}, 3, StringSplitOptions.RemoveEmptyEntries);
			if ((fields.Length != 3) || (fields[1] != "=") || (fields[0] != "M"))
				throw new DeviceException ("Unexpected response.");
			return int.Parse (fields[2], Culture);
			
		}
		#endregion
		
		#region Helpers
		/// <summary>
		/// Write a line of text to the protocol.
		/// </summary>
		/// <param name="value">
		/// Text to write.
		/// </param>
		protected void WriteLine (string value)
		{
			WriteString (value + "\r\n");
		}
		
		/// <summary>
		/// Read a "line" of text from the protocol. Throws a TimeoutException
		/// if the end of line is not found.
		/// </summary>
		/// <returns>
		/// The next text on the line (not including Carriage-Return/Line-Feed);
		/// if something other than an end-of-line is read, that is also returned.
		/// </returns>
		protected string ReadLine ()
		{
			return ReadTo ("\r\n");
		}
		
		/// <summary>
		/// Read until and including a user prompt string arrives, throw away that data.
		/// </summary>
		protected string ReadToUserPrompt ()
		{
			return ReadTo (UserPrompt);
		}
		#endregion

		#region Constants
		/// <summary>
		/// String returned by the interface after completing a command or after a timeout.
		/// </summary>
		protected const string UserPrompt = ">";
		#endregion
	}
}
