using System;
using System.Collections.Generic;
using System.Linq;
using Peldenor.Devices.IO.Ftd2xx;
using System.IO.Ports;
using Peldenor.Devices;
using System.Text;

namespace WriteFtdiSettings
{
    public class FtdiSettingsService
    {
        private static Dictionary<string, string> firmwareToDescriptionMap = new Dictionary<string, string>
        {
            { "USBPX1", "USB Pressure" },
            { "USBPX2", "USBPX2" },
        };

        /// <summary>
        /// Reads and updates the FTDI USB settings as necessary.
        /// </summary>
        /// <param name="deviceInfo">FTDI device.</param>
        /// <returns>True if updated, otherwise false.</returns>
        public static bool UpdateUsbSettings(FTDeviceInfoNode deviceInfo)
        {
            var updated = false;

            // Open a stream to the PX1 so we can read the device's firmware.
            var firmware = ReadDeviceFirmwareName(deviceInfo);

            string expectedDescription = null;
            if (firmwareToDescriptionMap.TryGetValue(firmware, out expectedDescription))
            {
                using (var device = new FtdiDevice(deviceInfo))
                {
                    device.Open();
                    var eeprom = device.ReadEeprom();

                    if (eeprom.Description != expectedDescription)
                    {
                        eeprom.Description = expectedDescription;
                        device.WriteEeprom(eeprom);
                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Finds the PX409 devices.
        /// </summary>
        /// <returns>A list of PX409 devices.</returns>
        public static IEnumerable<FTDeviceInfoNode> FindPX409Devices()
        {
            return
                from d in Ftd2xxDetection.DetectFtd2xxDevices()
                where firmwareToDescriptionMap.Values.Any(v => string.Equals(v, d.Description, StringComparison.OrdinalIgnoreCase))
                select d;
        }

        private static string ReadDeviceFirmwareName(FTDeviceInfoNode deviceInfo)
        {
            string firmware = null;

            // Figure out the type of PX409 (that is, which firmware version it has).
            // New PX1-based PX409s report themselves properly, older ones do not and have to be cycled first.
            try
            {
                // See if the device is already speaking USBPX2.
                using (var fsclient = new Ftd2xxStream(deviceInfo, 115200, Parity.None, 8, StopBits.One, Handshake.None))
                {
                    fsclient.ReadTimeout = 500;
                    fsclient.WriteString("ENQ\r", Encoding.ASCII);
                    firmware = fsclient.ReadTo("\r", Encoding.ASCII);
                }
            }
            catch (TimeoutException)
            {
                // The device timed out, so maybe it's in USBPX1-compatibility mode.
                using (var fsclient = new Ftd2xxStream(deviceInfo, 9600, Parity.None, 8, StopBits.One, Handshake.None))
                {
                    fsclient.ReadTimeout = 500;

                    // Cycle the port to reset to 115200.
                    fsclient.WriteString("ENQ\r", Encoding.ASCII);
                    fsclient.ReadTo(">", Encoding.ASCII);
                    fsclient.WriteString("ENQ\r", Encoding.ASCII);
                    firmware = fsclient.ReadTo("\r", Encoding.ASCII);
                }
            }

            return firmware;
        }
    }
}
