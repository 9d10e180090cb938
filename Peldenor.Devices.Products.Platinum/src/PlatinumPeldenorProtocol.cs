/*
 * Sends Platinum commands as ASCII lines over the stream supplied to the base class and parses the
 * single reply line each command gets. A request is "*", a command letter (G, R, W or P in these
 * methods) and the CommandId value as three uppercase hex digits, optionally followed by
 * space-separated arguments; WriteLine terminates it with '\r'. A reply starting with "Command
 * Failed" becomes a DeviceException; otherwise, when the reply begins with the request key minus
 * its '*', that echo is cut off and the rest is parsed. Replies are paired with requests only by
 * order, so each reply must be read before the next request is sent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;

namespace Peldenor.Devices.Products.Platinum
{
#pragma warning disable 1591
	/// <summary>
	/// Platinum commands over the Peldenor ASCII protocol.
	/// </summary>
	public class PlatinumPeldenorProtocol : StreamProtocolBase
	{
		/// <summary>
		/// Values are formatted with X3 into command keys, so each member's numeric value is what
		/// reaches the device: VersionNumber 0xF20 becomes "F20" and TareMode 0x140 becomes "140".
		/// A member without an explicit value takes the previous value plus one, so inserting a
		/// member shifts the values of the ones after it.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		public enum CommandId
		{
			#region Input Parameters

			InputConfiguration = 0x100,
			FilterConstant,
			CurrentReading = 0x110, // == 256, 272
			PeakReading,
			ValleyReading,

			// TCCal = MODE
			TCCalibrationType = 0x120,
			TCCalibrationSinglePoint,
			TCCalibrationDoublePointLow,
			TCCalibrationDoublePointHigh,
			ProcessRangeReadingOneLow = 0x130,
			ProcessRangeInputOneLow,
			ProcessRangeReadingTwoHigh,
			ProcessRangeInputTwoHigh,
			TareMode = 0x140,
			TareReset,
			NumberOfLinearizationPoints,
			LinearizationReading,
			LinearizationInput,
			AnnunciatorMode,
			DisplayRounding,
			RateMode,
			ProcessType,

			#endregion
			#region Display Configuration

			DisplayConfiguration = 0x200,
			ExcitationVoltage = 0x210,
			#endregion
			#region Safety_Settings_Menu [User Calibration]

			SafetyConfiguration = 0x220,
			LoopBreakConfiguration,
			SetPointLowLimit,
			SetPointHighLimit,
			#endregion
			#region Communications_Settings_Menu

			SerialCommunicationAddress = 0x300,
			UsbCommunicationAddress,
			EthernetCommunicationAddress,
			SerialCommunicationConfig = 0x310,
			SerialDataModeConfig,

			/// <summary>
			/// These three members are given explicit offsets from 0x310 and are listed out of
			/// numeric order. Their values are 0x314, 0x312 and 0x313, after SerialDataModeConfig
			/// at 0x311.
			/// </summary>
			SerialModbusMode = 0x310 + 0x04,
			SerialDataFormat = 0x310 + 0x02,
			SerialCommunicationsParemetersConfig = 0x310 + 0x03,

			UsbCommunicationsConfiguration = 0x320,
			UsbDataModeConfiguration,

			/// <summary>
			/// UsbModbusMode is 0x323 and UsbDataFormat is 0x322; the declaration order does not
			/// set the values.
			/// </summary>
			UsbModbusMode = 0x320 + 0x03,
			UsbDataFormat = 0x320 + 0x02,

			EthernetCommunicationsConfiguration = 0x330,
			EthernetDataModeConfiguration,

			EthernetDataFormat = 0x330 + 0x02,
			EthernetModbusMode = 0x330 + 0x03,
			#endregion
			#region Setpoint Settings

			SetpointOne = 0x400,
			RemoteSetpointConfiguration,
			SetpointTwo = 0x410,
			/// <summary>
			/// The remote process range values run from 0x420 to 0x423 even though they are
			/// declared out of order; InputSetpointMin is 0x421 and InputSetpointMax is 0x423.
			/// </summary>
			RemoteProcessRangeSetpointMin = 0x420,
			RemoteProcessRangeSetpointMax = 0x422,
			RemoteProcessRangeInputSetpointMax = 0x423,
			RemoteProcessRangeInputSetpointMin = 0x421,
			#endregion
			#region PID

			PidConfiguration = 0x500,
			PidLowClampingLimit,
			PidHighClampingLimit,
			PidParameterP,
			PidParameterI,
			PidParameterD,
			#endregion
			#region Output

			OutputMode = 0x600,
			OutputType,
			OutputConfiguration = 0x610,
			OutputAlarmConfiguration = 0x620,
			HighValue,
			LowValue,
			OnDelay,
			OffDelay,
			HighHighMode,
			HighHighOffset,

			OutputRetransmissionReadingOne = 0x630,
			OutputRetransmissionOutputOne,
			OutputRetransmissionReadingTwo,
			OutputRetransmissionOutputTwo,

			OutputCycleTimePulseWidth = 0x650,
			OutputRange = 0x660,
			#endregion
			#region Time Format

			TimeFormat = 0x700,
			#endregion
			#region Multi Ramp & Soak

			MultiRampSoakConfiguration = 0x720,
			MultiRampSoakProfileConfiguration,
			MultiRampSoakSegmentEventConfiguration = 0x730,
			MultiRampSoakProfileSegmentRampTime,
			MultiRampSoakProfileSegmentSoakProcessValue,
			MultiRampSoakProfileSegmentSoakTime,
			#endregion
			#region Service Menu

			InitPassword = 0xf00,
			ProgramPassword,

			VersionNumber = 0xF20, // == 3840, 3872

			/// <summary>
			/// VersionUpgrade, BootloaderVersion and RunMode follow as 0xF21, 0xF22 and 0xF23.
			/// </summary>
			VersionUpgrade,
			BootloaderVersion,
			RunMode,

			SetFactoryDefaults = 0xF30,

			#endregion
		}

		protected const string UserPrompt = ">";

		/// <summary>
		/// The invariant culture is used to parse and format decimal numbers, so a period is the
		/// decimal separator whatever the host's regional settings.
		/// </summary>
		private readonly CultureInfo culture = CultureInfo.InvariantCulture;

		public PlatinumPeldenorProtocol(Stream stream)
			: base(stream)
		{
		}

		protected CultureInfo Culture
		{
			get { return culture; }
		}

		#region IStreamProtocol Members

		/// <summary>
		/// WriteString and ReadTo are virtual, and WriteLine and ReadLine go through them, so a
		/// subclass that overrides them changes the transport for every command in this class.
		/// </summary>
		public virtual void WriteString(string value)
		{
			Stream.WriteString(value, Encoding.ASCII);
		}

		public virtual string ReadTo(string value)
		{
			return Stream.ReadTo(value, Encoding.ASCII);
		}

		#endregion

		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		public PlatinumFirmwareVersion ReadFirmwareVersion()
		{
			// Request Firmware Version Details
			var request = string.Format("*G{0:X3}", (int)CommandId.VersionNumber);

			WriteLine(request);

			// The device sends what we requested as a response.  
			// Omit header and read only the value.
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			// Only Length - 1 characters are removed because the device echoes the key without the
			// leading '*'. Each field is then parsed as hex, so "0300051001800" gives 3, 0, 5 and
			// 16, since "10" in hex is 16.
			if (response.StartsWith(request.Substring(1)))
				response = response.Substring(request.Length - 1);

			// Example value return: 0300051001800
			// 03 Major
			// 00 Minor
			// 05 Fix
			// 10 Build
			return new PlatinumFirmwareVersion(
				int.Parse(response.Substring(0, 2), NumberStyles.HexNumber),
				int.Parse(response.Substring(2, 2), NumberStyles.HexNumber),
				int.Parse(response.Substring(4, 2), NumberStyles.HexNumber),
				int.Parse(response.Substring(6, 2), NumberStyles.HexNumber));
		}

		/// <summary>
		/// Reads the current reading with "*G110". A reply of "+nan" in any case, or anything
		/// starting with "-nan", gives NaN. Any other text is parsed with the invariant culture and
		/// any number style, so "1.234E+02" gives 123.4; text that cannot be parsed raises a
		/// DeviceException.
		/// </summary>
		public double ReadProcessMeasurement()
		{
			// Request current reading
			var request = string.Format("*G{0:X3}", (int)CommandId.CurrentReading);

			WriteLine(request);

			// The device sends what we requested as a response.  
			// Omit header and read only the value.
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(request.Substring(1)))
				response = response.Substring(request.Length - 1);

			if (string.Equals(response, "+nan", StringComparison.InvariantCultureIgnoreCase))
				return double.NaN;

			// platinum 1550 gives weird responses like
			// -nanE+00
			if (response.StartsWith("-nan", StringComparison.InvariantCultureIgnoreCase))
				return double.NaN;

			double value;
			if (!double.TryParse(response, NumberStyles.Any, culture, out value))
				throw new DeviceException("Unexpected process value: \"" + response + "\"");

			return value;
		}

		/// <summary>
		/// Reads with "*R140". The rest of the reply is parsed as a decimal integer and cast to
		/// TareMode as it stands.
		/// </summary>
		public TareMode ReadTareMode()
		{
			var request = string.Format("*R{0:X3}", (int)CommandId.TareMode);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(request.Substring(1)))
				response = response.Substring(request.Length - 1);

			return (TareMode)int.Parse(response);
		}

		/// <summary>
		/// Sends the mode's integer value after a space, so a mode with value 2 sends "*W140 2";
		/// the reply is only checked for an error.
		/// </summary>
		public void WriteTareMode(TareMode tareMode)
		{
			var key = string.Format("*W{0:X3}", (int)CommandId.TareMode);
			string request = string.Format("{0} {1}", key, (int)tareMode);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");
		}

		/// <summary>
		/// Sends "*P141 1". Here the echoed key is removed before the error check, so "P141"
		/// followed by "Command Failed" is reported as an error.
		/// </summary>
		public void ResetTare()
		{
			var key = string.Format("*P{0:X3}", (int)CommandId.TareReset);
			var request = key + " 1";

			WriteLine(request);
			var response = ReadLine();

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");
		}

		/// <summary>
		/// Controls the number of linearization points.
		/// </summary>
		public int ReadNumberOfLinearizationPoints()
		{
			var request = string.Format("*R{0:X3}", (int)CommandId.NumberOfLinearizationPoints);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(request.Substring(1)))
				response = response.Substring(request.Length - 1);

			// The count comes back in hex, so a reply of "A" means 10.
			return int.Parse(response, NumberStyles.HexNumber);
		}

		/// <summary>
		/// Controls the number of linearization points.
		/// </summary>
		/// <param name="count">Must be a number from 0 to 10</param>
		public void WriteNumberOfLinearizationPoints(int count)
		{
			// The count goes out as a single hex digit, so 10 is sent as "*W142 A"; the range
			// check keeps the value to one digit.
			if (count < 0 || count > 10)
				throw new ArgumentOutOfRangeException("count");

			var key = string.Format("*W{0:X3}", (int)CommandId.NumberOfLinearizationPoints);
			var request = string.Format(key + " {0:X1}", count);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);
		}

		/// <summary>
		/// Points are numbered 1 to 10 and sent as one hex digit, so point 10 is read with "*R143
		/// A". The reply is parsed as an invariant-culture decimal.
		/// </summary>
		public double GetLinerizationPointScale(int point)
		{
			if (point < 1 || point > 10)
				throw new ArgumentOutOfRangeException("point");

			var key = string.Format("*R{0:X3}", (int)CommandId.LinearizationReading);
			var request = string.Format(key + " {0:X1}", point);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);

			return double.Parse(response, culture);
		}

		/// <summary>
		/// Works like the scale read but for the input value, command 0x144, so point 3 is read
		/// with "*R144 3".
		/// </summary>
		public double GetLinerizationPointInput(int point)
		{
			if (point < 1 || point > 10)
				throw new ArgumentOutOfRangeException("point");

			var key = string.Format("*R{0:X3}", (int)CommandId.LinearizationInput);
			var request = string.Format(key + " {0:X1}", point);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);

			return double.Parse(response, culture);
		}

		/// <summary>
		/// The value is formatted with the invariant culture after the hex point number, so point 3
		/// with scale 1.5 sends "*W143 3 1.5".
		/// </summary>
		public void SetLinerizationPointScale(int point, double scale)
		{
			if (point < 1 || point > 10)
				throw new ArgumentOutOfRangeException("point");

			var key = string.Format("*W{0:X3}", (int)CommandId.LinearizationReading);
			var request = string.Format(culture, key + " {0:X1} {1}", point, scale);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);
		}

		/// <summary>
		/// Writes the input value for a point with command 0x144 in the same layout, so point 10
		/// with value 0.25 sends "*W144 A 0.25".
		/// </summary>
		public void SetLinerizationPointInput(int point, double value)
		{
			if (point < 1 || point > 10)
				throw new ArgumentOutOfRangeException("point");

			var key = string.Format("*W{0:X3}", (int)CommandId.LinearizationInput);
			var request = string.Format(culture, key + " {0:X1} {1}", point, value);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);
		}

		/// <summary>
		/// The reply after the echo holds five one-character fields in a fixed order: protocol,
		/// data mode, line feed flag, echo flag and separator flag. A reply of "10110" gives
		/// protocol value 1, data mode 0, line feed on, echo on and a space separator, because only
		/// "1" in the last place selects '\r'. A reply shorter than five characters makes Substring
		/// throw.
		/// </summary>
		public PeldenorProtocolSerialCommunicationConfig GetUsbCommunicationConfig()
		{
			var request = string.Format("*R{0:X3}", (int)CommandId.UsbCommunicationsConfiguration);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(request.Substring(1)))
				response = response.Substring(request.Length - 1);

			var config = new PeldenorProtocolSerialCommunicationConfig();

			int offset = 0;
			config.CommunicationProtocol = (CommunicationProtocol)int.Parse(response.Substring(offset++, 1));
			config.DataMode = (DataMode)int.Parse(response.Substring(offset++, 1));
			config.IsLineFeedEnabled = response.Substring(offset++, 1) == "1";
			config.IsEchoEnabled = response.Substring(offset++, 1) == "1";
			config.SeparationChar = response.Substring(offset++, 1) == "1" ? '\r' : ' ';

			return config;
		}

		/// <summary>
		/// Builds the same five digits in the same order as the read, so the example config writes
		/// "*W320 10110"; any separator other than '\r' is sent as 0.
		/// </summary>
		public void SetUsbCommunicationConfig(PeldenorProtocolSerialCommunicationConfig config)
		{
			var key = string.Format("*W{0:X3}", (int)CommandId.UsbCommunicationsConfiguration);
			var valueString = key + " {0}{1}{2}{3}{4}";

			var value = string.Format(valueString,
				(int)config.CommunicationProtocol,
				(int)config.DataMode,
				config.IsLineFeedEnabled ? 1 : 0,
				config.IsEchoEnabled ? 1 : 0,
				(config.SeparationChar == '\r') ? 1 : 0);

			WriteLine(value);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);
		}

		/// <summary>
		/// Uses the same five-field layout as the USB read, with command 0x330.
		/// </summary>
		public PeldenorProtocolSerialCommunicationConfig GetEthernetCommunicationConfig()
		{
			var request = string.Format("*R{0:X3}", (int)CommandId.EthernetCommunicationsConfiguration);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(request.Substring(1)))
				response = response.Substring(request.Length - 1);

			var config = new PeldenorProtocolSerialCommunicationConfig();

			int offset = 0;
			config.CommunicationProtocol = (CommunicationProtocol)int.Parse(response.Substring(offset++, 1));
			config.DataMode = (DataMode)int.Parse(response.Substring(offset++, 1));
			config.IsLineFeedEnabled = response.Substring(offset++, 1) == "1";
			config.IsEchoEnabled = response.Substring(offset++, 1) == "1";
			config.SeparationChar = response.Substring(offset++, 1) == "1" ? '\r' : ' ';

			return config;
		}

		/// <summary>
		/// Mirrors the Ethernet read, sending "*W330" followed by the same five digits.
		/// </summary>
		public void SetEthernetCommunicationConfig(PeldenorProtocolSerialCommunicationConfig config)
		{
			var key = string.Format("*W{0:X3}", (int)CommandId.EthernetCommunicationsConfiguration);
			var valueString = key + " {0}{1}{2}{3}{4}";

			var value = string.Format(valueString,
				(int)config.CommunicationProtocol,
				(int)config.DataMode,
				config.IsLineFeedEnabled ? 1 : 0,
				config.IsEchoEnabled ? 1 : 0,
				(config.SeparationChar == '\r') ? 1 : 0);

			WriteLine(value);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);
		}

		/// <summary>
		/// Uses the same five-field layout again, read with command 0x310.
		/// </summary>
		public PeldenorProtocolSerialCommunicationConfig GetSerialCommunicationConfig()
		{
			var request = string.Format("*R{0:X3}", (int)CommandId.SerialCommunicationConfig);

			WriteLine(request);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(request.Substring(1)))
				response = response.Substring(request.Length - 1);

			var config = new PeldenorProtocolSerialCommunicationConfig();

			int offset = 0;
			config.CommunicationProtocol = (CommunicationProtocol)int.Parse(response.Substring(offset++, 1));
			config.DataMode = (DataMode)int.Parse(response.Substring(offset++, 1));
			config.IsLineFeedEnabled = response.Substring(offset++, 1) == "1";
			config.IsEchoEnabled = response.Substring(offset++, 1) == "1";
			config.SeparationChar = response.Substring(offset++, 1) == "1" ? '\r' : ' ';

			return config;
		}

		/// <summary>
		/// Writes the serial settings as "*W310" followed by the five digits.
		/// </summary>
		public void SetSerialCommunicationConfig(PeldenorProtocolSerialCommunicationConfig config)
		{
			var key = string.Format("*W{0:X3}", (int)CommandId.SerialCommunicationConfig);
			var valueString = key + " {0}{1}{2}{3}{4}";

			var value = string.Format(valueString,
				(int)config.CommunicationProtocol,
				(int)config.DataMode,
				config.IsLineFeedEnabled ? 1 : 0,
				config.IsEchoEnabled ? 1 : 0,
				(config.SeparationChar == '\r') ? 1 : 0);

			WriteLine(value);
			var response = ReadLine();

			if (CheckResponseForError(response))
				throw new DeviceException("Unexpected response to command: \"" + response.Trim() + "\"");

			if (response.StartsWith(key.Substring(1)))
				response = response.Substring(key.Length - 1);
		}

		/// <summary>
		/// Sends the firmware query straight to the stream, bypassing WriteLine, and waits up to 50
		/// ms for a '\r'-terminated line. Any such line counts as detection, and its content is
		/// ignored. Only a timeout yields false; other exceptions propagate after the original
		/// timeout is restored.
		/// </summary>
		public bool IsPeldenorProtocol()
		{
			// Comms detection
			bool detected = false;

			// How much time do we give the Platinum to respond?
			var originalTimeout = Stream.ReadTimeout;
			try
			{
				// FirmwareVersion Command
				Stream.ReadTimeout = 50;
				Stream.WriteString("*GF20\r", Encoding.ASCII);

				// Don't need this value, but we're checking for any error
				// here because some Platinum devices use *GF20\n, while
				// other use *GF20\r
				Stream.ReadTo("\r", Encoding.ASCII);
				detected = true;
			}
			catch (TimeoutException)
			{
			}
			finally
			{
				Stream.ReadTimeout = originalTimeout;
			}

			return detected;
		}

		#region Protocol Helpers

		/// <summary>
		/// Runs a case-insensitive prefix test; a null reply is not treated as an error.
		/// </summary>
		protected static bool CheckResponseForError(string response)
		{
			return (response != null && response.StartsWith("Command Failed", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Commands end with a carriage return, and ReadLine reads replies up to the next carriage
		/// return.
		/// </summary>
		protected void WriteLine(string value)
		{
			WriteString(value + '\r');
		}

		protected string ReadLine()
		{
			return ReadTo("\r");
		}

		#endregion
	}
}
