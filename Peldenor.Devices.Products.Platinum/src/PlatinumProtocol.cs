using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace Peldenor.Devices.Products.Platinum
{
#pragma warning disable 1591
	/// <summary>
	/// Platinum's core communications strategy.
	/// Used will abstract this object away, however, you can dive
	/// a little deeper by using these commands directly. 
	/// </summary>
	public class PlatinumProtocol
	{
		private CommunicationProtocol protocol;
		private ModbusProtocolFormat modbusFormat;

		public PlatinumProtocol(Stream stream)
		{
			Stream = stream;
		}

		public Stream Stream
		{
			get;
			private set;
		}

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

		public virtual void WriteString(string value)
		{
			Stream.WriteString(value, Encoding.ASCII);
		}

		public virtual string ReadTo(string value)
		{
			return Stream.ReadTo(value, Encoding.ASCII);
		}

		protected void WriteLine(string value)
		{
			WriteString(value + '\r');
		}

		protected string ReadLine()
		{
			return ReadTo("\r");
		}

		/// <summary>
		/// Modbus register definitions.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1712:DoNotPrefixEnumValuesWithTypeName")]
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
		public enum ModbusRegister
		{
			DeviceId = 0x200,
			VersionNumber = DeviceId + 2
		}
	}
}
