/*
 * Base for serial devices reached through an FTDI USB bridge, adding a USB description and serial
 * number and a way to discover attached units. DetectDevices lists the FTDI devices and opens each
 * unopened one whose description matches. It asks each for its COM port number and yields a new
 * driver of the requested type with the port name and USB identity filled in. The FTDI handle
 * serves only this discovery and is closed before each driver is handed out.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace Peldenor.Products.Usb
{
    public abstract class UsbDriverBase : SerialDeviceBase
    {
        /// <summary>
        /// A single trace source, shared by all instances, records detected devices and failures to
        /// open a device or find its port.
        /// </summary>
        static TraceSource ts = new TraceSource("Peldenor.Products");

        #region Fields

        string usbDescription;
        string usbSerialNumber;

        #endregion

        #region Public properties

        public string UsbDescription
        {
            get { return this.usbDescription; }
        }

        public string UsbSerialNumber
        {
            get { return this.usbSerialNumber; }
        }

        /// <summary>
        /// Virtual so a subclass can report a serial number other than the USB one.
        /// </summary>
        public virtual string SerialNumber
        {
            get { return this.UsbSerialNumber; }
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// An iterator, so nothing is scanned until the caller enumerates. If the caller stops
        /// enumerating early, the finally block still runs for the device being handled.
        /// </summary>
        internal static IEnumerable<T> DetectDevices<T>(string usbDescription) where T : UsbDriverBase
        {
            NativeMethods.FTStatus status;
            uint numDevs;
            status = NativeMethods.FT_CreateDeviceInfoList(out numDevs);

            // Add all connected FTDI USB devices.
            var devs = new NativeMethods.FTDeviceListInfoNode[numDevs];
            // The two StringBuilders are reused for every device, and their contents are copied
            // into the node right after each call.
            var serialNumber = new StringBuilder(16);
            var description = new StringBuilder(64);
            for (uint i = 0; i < numDevs; ++i)
            {
                NativeMethods.FT_GetDeviceInfoDetail(
                    i,
                    out devs[i].flags,
                    out devs[i].type,
                    out devs[i].id,
                    out devs[i].locId,
                    serialNumber,
                    description,
                    out devs[i].ftHandle);
                // Strings are copied only for devices not opened elsewhere; opened ones keep null
                // strings and are skipped below.
                if ((devs[i].flags & NativeMethods.DeviceInfoFlags.FT_FLAGS_OPENED) != NativeMethods.DeviceInfoFlags.FT_FLAGS_OPENED)
                {
                    devs[i].serialNumber = serialNumber.ToString();
                    devs[i].description = description.ToString();

                    ts.TraceInformation(
                        "Detected usb device. description={0}; serial number={1}; locId={2}",
                        devs[i].description,
                        devs[i].serialNumber,
                        devs[i].locId);
                }
            }

            // We will enumerate over each node and test for existence of devices.
            // If we find a device that matches our description we will use it.
            foreach (var node in devs)
            {
                // This node is already opened, skip it.
                if ((node.flags & NativeMethods.DeviceInfoFlags.FT_FLAGS_OPENED) == NativeMethods.DeviceInfoFlags.FT_FLAGS_OPENED ||
                    node.description != usbDescription)
                {
                    continue;
                }

                NativeMethods.SafeFtdiHandle ftHandle;

                // A non-zero location id is used first for opening, then the serial number, and
                // the description only when both are absent.
                if (node.locId == 0)
                {
                    // No location id; open using serial number if non-empty,
                    // otherwise open using description.
                    if (String.IsNullOrEmpty(node.serialNumber))
                    {
                        // No serial number string - open by description
                        status = NativeMethods.FT_OpenEx(
                            node.description,
                            NativeMethods.FtdiOpenExFlags.FT_OPEN_BY_DESCRIPTION,
                            out ftHandle);
                    }
                    else
                    {
                        // Serial number string - open by serial number
                        status = NativeMethods.FT_OpenEx(
                            node.serialNumber,
                            NativeMethods.FtdiOpenExFlags.FT_OPEN_BY_SERIAL_NUMBER,
                            out ftHandle);
                    }
                }
                else
                {
                    // Location identifier is non-zero; open by location.
                    status = NativeMethods.FT_OpenEx(
                        node.locId,
                        NativeMethods.FtdiOpenExFlags.FT_OPEN_BY_LOCATION,
                        out ftHandle);
                }

                // A device that cannot be opened is logged as a warning and skipped, so one busy
                // or failing unit does not stop detection of the rest.
                if (status != NativeMethods.FTStatus.Ok)
                {
                    ts.TraceEvent(
                        TraceEventType.Warning,
                        0,
                        "Unable to open connection to usb device. description={0}; serial number={1}; locId={2}; status={3}",
                        node.description,
                        node.serialNumber,
                        node.locId,
                        status);
                    continue;
                }

                var detectedDev = ftHandle;
                try
                {
                    status = NativeMethods.FT_GetComPortNumber(ftHandle, out uint portNumber);
                    // Port numbers of zero and uint.MaxValue both count as having no COM port, and
                    // such a device is only logged.
                    if (status == NativeMethods.FTStatus.Ok && portNumber != 0 && portNumber != uint.MaxValue)
                    {
                        // T needs a public parameterless constructor; the private USB fields can
                        // be set here because this code is inside UsbDriverBase.
                        var filteredDevice =
                            Activator.CreateInstance(typeof(T)) as T;

                        filteredDevice.usbDescription = node.description;
                        filteredDevice.usbSerialNumber = node.serialNumber;

                        var portName = string.Format("COM{0}", portNumber);
                        filteredDevice.Port.PortName = portName;

                        // The discovery handle is closed before yielding, so this code does not
                        // hold the device open while the caller uses it through the COM port;
                        // nulling detectedDev keeps the finally block from disposing it a second
                        // time.
                        detectedDev.Dispose();
                        detectedDev = null;
                        yield return filteredDevice;
                    }
                    else
                    {
                        ts.TraceEvent(
                            TraceEventType.Warning,
                            0,
                            "Unable to get port number for usb device. description={0}; serial number={1}; locId={2}; status={3}",
                            node.description,
                            node.serialNumber,
                            node.locId,
                            status);
                    }
                }
                finally
                {
                    // Closes the handle when no driver was produced or an exception occurred.
                    if (detectedDev != null)
                    {
                        detectedDev.Dispose();
                        detectedDev = null;
                    }
                }
            }
        }
        #endregion

        protected UsbDriverBase()
        {
        }
    }
}
