/*
 * Holds serial link settings as plain mutable properties; nothing here validates the values or
 * sends them anywhere.
 */
namespace Peldenor.Devices.Products.Platinum
{
	public class PeldenorProtocolSerialCommunicationConfig
	{
		public CommunicationProtocol CommunicationProtocol
		{
			get; set;
		}

		public DataMode DataMode
		{
			get; set;
		}

		public bool IsLineFeedEnabled
		{
			get; set;
		}

		public bool IsEchoEnabled
		{
			get; set;
		}

		/// <summary>
		/// Defaults to the null character until it is assigned.
		/// </summary>
		public char SeparationChar
		{
			get; set;
		}
	}
}
