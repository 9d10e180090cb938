using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Provides helper methods to detect FTDI devices and VCP ports.
    /// </summary>
    public static class Ftd2xxDetection
    {
        private static bool? isFtd2xxAvailable = null;
        private static long? ftd2xxLibraryVersion = null;

        /// <summary>
        /// Gets a value indicating whether the FTD2xx library is available on the 
        /// current system.
        /// </summary>
        public static bool IsFtd2xxAvailable
        {
            get
            {
                if (isFtd2xxAvailable == null)
                {
                    isFtd2xxAvailable = false;
                    try
                    {
                        isFtd2xxAvailable = (Ftd2xxLibraryVersion > 0);
                    }
                    catch (IOException)
                    {
                    }
                    catch (DllNotFoundException)
                    {
                    }
                }
                return isFtd2xxAvailable.Value;
            }
        }

        /// <summary>
        /// Gets the version number of the FTD2xx driver.
        /// </summary>
        /// <exception cref="Ftd2xxException">There was a FTD2xx error obtaining the version of the FTD2xx driver.</exception>
        public static long Ftd2xxLibraryVersion
        {
            get
            {
                if (ftd2xxLibraryVersion == null)
                {
                    uint version;
                    FTStatus status = NativeMethods.FT_GetLibraryVersion(out version);
                    if (status != FTStatus.Ok)
                    {
                        throw new Ftd2xxException("FTDI Error: " + status.ToString());
                    }
                    ftd2xxLibraryVersion = version;
                }
                return ftd2xxLibraryVersion.Value;
            }
        }

        /// <summary>
        /// Returns an IEnumerable for all FTDI devices which are currently connected to the system.
        /// </summary>
        /// <remarks>
        /// After all FTDI devices are detected, the returned IEnumerable can be examined
        /// to filter for FTDI devices with specific features. This is useful when searching for 
        /// a particular FTDI device.
        /// </remarks>
        /// <exception cref="Ftd2xxException">There was a FTD2xx error getting device information.</exception>
        /// <returns>An IEnumerable containing all FTDI devices connected to the system.</returns>
        public static IEnumerable<FTDeviceInfoNode> DetectFtd2xxDevices()
        {
            uint numDevices;
            FTStatus status = NativeMethods.FT_CreateDeviceInfoList(out numDevices);
            if (status != FTStatus.Ok)
            {
                throw new Ftd2xxException("FTDI Error: " + status.ToString());
            }
            FTDeviceInfoNode infoNode;
            for (uint i = 0; i < numDevices; i++)
            {
                NativeMethods.DeviceInfoFlags flags;
                FTDeviceType type;
                uint id;
                uint locId;
                StringBuilder serialNumber = new StringBuilder(0x40);
                StringBuilder description = new StringBuilder(0x40);
                long ftHandle;
                status = NativeMethods.FT_GetDeviceInfoDetail(i, out flags, out type, out id, out locId, serialNumber, description, out ftHandle);
                if (status != FTStatus.Ok)
                {
                    throw new Ftd2xxException("FTDI Error: " + status.ToString());
                }
                NativeMethods.FTDeviceListInfoNode nativeInfoNode = new NativeMethods.FTDeviceListInfoNode()
                {
                    flags = flags,
                    type = type,
                    id = id,
                    locId = locId,
                    serialNumber = serialNumber.ToString(),
                    description = description.ToString()
                };
                infoNode = new FTDeviceInfoNode(nativeInfoNode) { };
                yield return infoNode;
            }
        }

        /// <summary>
        /// Searches for a FTDI device with the expected protocol as determined by the description pattern.
        /// </summary>
        /// <typeparam name="T">The FTDI protocol implementation to search for.</typeparam>
        /// <returns>An IEnumerable which represents the FTDI resources of the found devices.</returns>
        /// <exception cref="Ftd2xxException">There was a FTD2xx error getting device information.</exception>
        /// <seealso cref="DetectFtd2xxDevices"/>
        public static IEnumerable<FTDeviceInfoNode> FindFtd2xxDevices<T>()
        {
            Ftd2xxProtocolAttribute attr;
            attr = (from x in typeof(T).GetCustomAttributes(typeof(Ftd2xxProtocolAttribute), false).Cast<Ftd2xxProtocolAttribute>()
                    select x).FirstOrDefault();
            if (attr != null)
            {
                string pattern = attr.DescriptionPattern;
                Regex regex = new Regex(pattern);
                foreach (var infoNode in DetectFtd2xxDevices())
                {
                    if (!infoNode.IsInUse && regex.IsMatch(infoNode.Description))
                    {
                        yield return infoNode;
                    }
                }
            }
        }

        /// <summary>
        /// Searches for a FTDI device with the expected protocol as determined by the description pattern.
        /// </summary>
        /// <typeparam name="T">The FTDI protocol implementation to search for.</typeparam>
        /// <returns>An IEnumerable which represents the FTDI resources of the found devices.</returns>
        /// <exception cref="Ftd2xxException">There was a FTD2xx error getting device information.</exception>
        /// <seealso cref="DetectFtd2xxDevices"/>
        public static IEnumerable<string> FindFtd2xxResources<T>()
        {
            foreach (var node in FindFtd2xxDevices<T>())
            {
                var portName = node.ResourceName;
                yield return portName;
            }
        }

        /// <summary>
        /// Searches for a FTDI device which both matches the expected protocol and is configured in VCP mode.
        /// </summary>
        /// <typeparam name="T">The FTDI protocol implementation to search for.</typeparam>
        /// <returns>An IEnumerable which represents the FTDI resources of the found devices.</returns>
        /// <exception cref="Ftd2xxException">There was a FTD2xx error getting device information.</exception>
        /// <seealso cref="DetectFtd2xxDevices"/>
        public static IEnumerable<string> FindFtd2xxVcpPortNames<T>()
        {
            foreach (var node in FindFtd2xxDevices<T>())
            {
                if (!node.IsInUse)
                {
                    using (FtdiDevice device = new FtdiDevice(node))
                    {
                        device.Open();
                        string portName = device.ReadPortName();
                        yield return portName;
                    }
                }
            }
        }
    }
}
