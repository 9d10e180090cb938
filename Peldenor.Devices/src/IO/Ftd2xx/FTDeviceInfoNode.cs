/*
 * Wraps one native device-list record and exposes its flags, type, ids, serial number and
 * description as read-only properties. It can also turn the record into a colon-separated resource
 * name and build a partial record back from such a name. A record built this way holds only the
 * id, location id and serial number, so its flags, type and description keep their default values.
 */
using System;
using System.Globalization;

namespace Peldenor.Devices.IO.Ftd2xx
{
    public class FTDeviceInfoNode
    {
        private readonly NativeMethods.FTDeviceListInfoNode node;

        internal FTDeviceInfoNode(NativeMethods.FTDeviceListInfoNode node)
        {
            this.node = node;
        }

        // The following proeprties mirror those of the native structure, but are given
        // the C# naming convention.
        //
        public bool IsInUse
        {
            get { return node.flags.HasFlag(NativeMethods.DeviceInfoFlags.FT_FLAGS_OPENED); }
        }

        public bool IsHighSpeed
        {
            get { return node.flags.HasFlag(NativeMethods.DeviceInfoFlags.FT_FLAGS_HISPEED); }
        }

        public FTDeviceType DeviceType
        {
            get { return node.type; }
        }

        public int Id
        {
            // The unchecked cast keeps the bit pattern, so an id of 0x80000000 becomes
            // -2147483648. ResourceName's X format prints that value back as 80000000.
            get { return unchecked((int)node.id); }
        }

        public int LocationId
        {
            get { return unchecked((int)node.locId); }
        }

        public string SerialNumber
        {
            get { return node.serialNumber; }
        }

        public string Description
        {
            get { return node.description; }
        }

        public string ResourceName
        {
            // For example, Id 0x1A2B, LocationId 0x21 and serial AB12 give
            // FTDIBUS::0x1A2B::0x21::AB12.
            get { return string.Format(CultureInfo.InvariantCulture, "FTDIBUS::0x{0:X}::0x{1:X}::{2}", Id, LocationId, SerialNumber); }
        }

        public static FTDeviceInfoNode ParseFromResourceName(string resourceName)
        {
            // A limit of four with empty entries removed turns the double colons into four fields:
            // prefix, id, location and serial.
            string[] parts = resourceName.Split(new []{':'}, 4, StringSplitOptions.RemoveEmptyEntries);
            if (!parts[0].Equals("FTDIBUS", StringComparison.InvariantCultureIgnoreCase))
                throw new ArgumentException("resource name is not an FTDI resource.");
            // Convert.ToUInt32 with base 16 accepts the 0x prefix that ResourceName writes.
            uint id = Convert.ToUInt32(parts[1], 16);
            uint locationId = Convert.ToUInt32(parts[2], 16);
            string serialNumber = parts[3];
            NativeMethods.FTDeviceListInfoNode node = new NativeMethods.FTDeviceListInfoNode
            {
                id = id,
                locId = locationId,
                serialNumber = serialNumber
            };
            return new FTDeviceInfoNode(node);
        }



    }

}
