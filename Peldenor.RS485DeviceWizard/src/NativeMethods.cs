/*
 * Declares the Win32 window-menu and window-style calls and the FTDI D2XX driver calls the wizard
 * uses, together with the constants, enums and struct that those signatures marshal. The user32
 * imports let title bar code gray the system Close item and switch extended window styles on or
 * off. The ftd2xx imports list attached FTDI adapters, open one by location and ask for its COM
 * port number. Every FTDI import returns FTStatus, so callers compare the result with FTStatus.Ok
 * instead of expecting exceptions.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Peldenor.RS485DeviceWizard
{
    /// <summary>
    /// Values are implicit and run in sequence from Ok = 0 to DeviceListNotReady = 19, so the
    /// members must keep this order: inserting or removing one shifts every later code that the
    /// native calls return.
    /// </summary>
    internal enum FTStatus
    {
        Ok = 0,
        InvalidHandle,
        DeviceNotFound,
        DeviceNotOpened,
        IoError,
        InsufficientResources,
        InvalidParameter,
        InvalidBaudRate,

        DeviceNotOpenedForErase,
        DeviceNotOpenedForWrite,
        FailedToWriteDevice,
        EepromReadFailed,
        EepromWriteFailed,
        EepromEraseFailed,
        EepromNotPresent,
        EepromNotProgrammed,
        InvalidArguments,
        NotSupported,
        OtherError,
        DeviceListNotReady
    };

    internal static class NativeMethods
    {
        #region Constants
        private const string FTD2XXDLL = "ftd2xx.dll";
        private const string USER32DLL = "user32.dll";
        /// <summary>
        /// MF_BYCOMMAND and MF_ENABLED are both zero, so passing either one alone to EnableMenuItem
        /// picks the item by command ID and enables it.
        /// </summary>
        internal const uint MF_BYCOMMAND = 0x00000000;
        internal const uint MF_GRAYED = 0x00000001;
        internal const uint MF_ENABLED = 0x00000000;
        internal const uint SC_CLOSE = 0xF060;
        internal const int WM_SHOWWINDOW = 0x00000018;
        internal const int WM_CLOSE = 0x0010;
        internal const uint WS_EX_CONTEXTHELP = 0x00000400;
        internal const uint WS_MINIMIZEBOX = 0x00020000;
        internal const uint WS_MAXIMIZEBOX = 0x00010000;
        internal const int GWL_STYLE = -16;
        internal const int GWL_EXSTYLE = -20;
        internal const int SWP_NOSIZE = 0x1;
        internal const int SWP_NOMOVE = 0x2;
        internal const int SWP_NOZORDER = 0x4;
        internal const int SWP_FRAMECHANGED = 0x0020;
        internal const int WM_SYSCOMMAND = 0x0112;
        internal const int SC_CONTEXTHELP = 0xF180;
        #endregion Constants

        #region User32 methods

        [DllImport("user32.dll")]
        internal static extern IntPtr GetSystemMenu(
            IntPtr hWnd,
            bool bRevert);

        [DllImport("user32.dll")]
        internal static extern bool EnableMenuItem(
            IntPtr hMenu,
            uint uIDEnableItem,
            uint uEnable);

        /// <summary>
        /// The style value travels as uint so bit masks such as ~WS_EX_CONTEXTHELP apply without
        /// sign conversion; SetWindowLong hands back the previous value as int.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern uint GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(
            IntPtr hwnd,
            int index,
            uint newStyle);

        [DllImport("user32.dll")]
        internal static extern bool SetWindowPos(
            IntPtr hwnd,
            IntPtr hwndInsertAfter,
            int x,
            int y,
            int width,
            int height,
            uint flags);
        #endregion User32 methods

        #region FTDI methods
        /// <summary>
        /// The first argument is declared as uint, so through this signature only the
        /// FT_OPEN_BY_LOCATION form of FtdiOpenExFlags supplies a meaningful value; the
        /// serial-number and description forms take a string pointer instead.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        internal static extern FTStatus FT_OpenEx(
              // a pointer to location ID
              uint locationId,
              // Indicates how the pvArg1 parameter is to be interpreted
              NativeMethods.FtdiOpenExFlags flags,
              // pointer to the FTDI device handle
              out SafeFtdiHandle handle
              );

        [DllImport("ftd2xx.dll")]
        internal static extern FTStatus FT_Close(IntPtr ftdiHandle);

        [DllImport("ftd2xx.dll")]
        internal static extern FTStatus FT_CreateDeviceInfoList(out uint numDevs);

        /// <summary>
        /// The caller allocates the node array, normally sized from the count that
        /// FT_CreateDeviceInfoList reports; [In, Out] copies the filled entries back into the
        /// managed array.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        internal static extern FTStatus FT_GetDeviceInfoList([In, Out] FTDeviceListInfoNode[] nodes, out uint numDevs);

        /// <summary>
        /// The driver writes serialNumber and description into the supplied StringBuilders, so the
        /// caller must give them enough capacity beforehand.
        /// </summary>
        [DllImport("ftd2xx.dll")]
        internal static extern FTStatus FT_GetDeviceInfoDetail(
            uint index,
            out DeviceInfoFlags flags,
            out FTDeviceType type,
            out uint id,
            out uint locId,
            StringBuilder serialNumber,
            StringBuilder description,
            out SafeFtdiHandle ftHandle);

        [DllImport("ftd2xx.dll")]
        internal static extern FTStatus FT_GetComPortNumber(SafeFtdiHandle ftHandle, out uint comPortNumber);

        #endregion FTDI methods

        internal enum FtdiOpenExFlags
        {
            FT_OPEN_BY_SERIAL_NUMBER = 1,
            FT_OPEN_BY_DESCRIPTION = 2,
            FT_OPEN_BY_LOCATION = 4
        }

        internal enum FTDeviceType
        {
            Bm = 0,
            Am = 1,
            Device100AX = 2,
            Unknown = 3,
            Device2232C = 4,
            Device232R = 5,
            Device2232H = 6,
            Device4232H = 7,
            Device232H = 8,
            XSeries = 0x9
        }

        /// <summary>
        /// Flags lets both bits be set together, e.g. 0x3 for an opened high-speed device.
        /// </summary>
        [Flags]
        internal enum DeviceInfoFlags : uint
        {
            FT_FLAGS_OPENED = 0x00000001,
            FT_FLAGS_HISPEED = 0x00000002
        }

        internal struct FTDeviceListInfoNode
        {
            public DeviceInfoFlags flags;  // Flags. Bit 0: Device is open. Bit 1: High-speed USB
            public FTDeviceType type;
            public uint id;
            public uint locId; // Physical location identifier. Will be the same for a device irrespective of the port it is plugged in to.
            /// <summary>
            /// ByValTStr embeds fixed character buffers of 16 and 64 inside the struct, so each
            /// node has a fixed size that matches the driver's record layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string serialNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string description;
            public IntPtr ftHandle; // Filled out by FT_Open(EX) if FT_FLAGS_OPENED
        }

    }
}
