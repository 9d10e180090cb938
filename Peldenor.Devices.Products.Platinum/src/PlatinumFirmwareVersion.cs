/*
 * Holds a four-part firmware version that is set once through the constructor and turned into
 * dotted text.
 */
namespace Peldenor.Devices.Products.Platinum
{
#pragma warning disable 1591
	/// <summary>
	/// Encapsulated Platinum device firmware version.
	/// </summary>
	public class PlatinumFirmwareVersion
	{
		public PlatinumFirmwareVersion(int major, int minor, int fix, int build)
		{
			Major = major;
			Minor = minor;
			Fix = fix;
			Build = build;
		}

		public int Major
		{
			get;
			private set;
		}

		public int Minor
		{
			get;
			private set;
		}

		public int Fix
		{
			get;
			private set;
		}

		public int Build
		{
			get;
			private set;
		}

		public override string ToString()
		{
			return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Fix, Build);
		}
	}
}
