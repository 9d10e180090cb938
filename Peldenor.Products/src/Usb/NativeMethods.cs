/*
 * Declares the interop surface for the ftd2xx driver library: a device-list node layout, the flag,
 * device-type, status and open-mode codes the driver uses, a SafeHandle that closes device
 * handles, and the imported entry points. A typical path builds the device list, reads each node's
 * details by index, opens a device by location, serial number or description into a
 * SafeFtdiHandle, and queries its COM port number. Every numeric enum value and struct layout here
 * has to match the native library, because values cross the boundary as raw integers and bytes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Peldenor.Products.Usb
{
    static class NativeMethods
    {
        const string Ftd2xxDll = "ftd2xx.dll";

        #region Win32 Structures

        /// <summary>
        /// Sequential layout with ANSI strings in fixed 16- and 64-character buffers mirrors the
        /// native node. Reordering or resizing any field would shift every field after it during
        /// marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 0)]
        internal struct FTDeviceListInfoNode : IDisposable
        {
            public DeviceInfoFlags flags;
            public FTDeviceType type;
            public uint id;
            public uint locId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public String serialNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public String description;
            public IntPtr ftHandle;

            /// <summary>
            /// Closes the handle only when it is nonzero, and ignores the status FT_Close returns.
            /// Each copy of this struct holds the same handle value.
            /// </summary>
            public void Dispose()
            {
                if (ftHandle != IntPtr.Zero)
                    FT_Close(ftHandle);
            }
        };

        #endregion

        #region Enums

        /// <summary>
        /// Values combine bitwise: 3 means opened and high-speed together.
        /// </summary>
        [Flags]
        internal enum DeviceInfoFlags : uint
        {
            FT_FLAGS_OPENED = 0x00000001,
            FT_FLAGS_HISPEED = 0x00000002
        };

        internal enum FTDeviceType : int
        {
            Bm = 0x00,
            Am = 0x01,
            Device100AX = 0x02,
            Unknown = 0x03,
            Device2232C = 0x04,
            Device232R = 0x05,
            Device2232H = 0x06,
            Device4232H = 0x07,
            Device232H = 0x08,
            XSeries = 0x09,
        }

        /// <summary>
        /// Every import returns one of these codes, and only Ok (0) means success, which
        /// ReleaseHandle relies on.
        /// </summary>
        internal enum FTStatus : int
        {
            Ok = 0x00,
            InvalidHandle = 0x01,
            DeviceNotFound = 0x02,
            DeviceNotOpened = 0x03,
            IoError = 0x04,
            InsufficientResources = 0x05,
            InvalidParameter = 0x06,
            InvalidBaudRate = 0x07,

            DeviceNotOpenedForErase = 0x08,
            DeviceNotOpenedForWrite = 0x09,
            FailedToWriteDevice = 0x0a,
            EepromReadFailed = 0x0b,
            EepromWriteFailed = 0x0c,
            EepromEraseFailed = 0x0d,
            EepromNotPresent = 0x0e,
            EepromNotProgrammed = 0x0f,
            InvalidArguments = 0x10,
            NotSupported = 0x11,
            OtherError = 0x12,

            DeviceListNotReady = 0x13
        }

        /// <summary>
        /// Tells FT_OpenEx how to read its first argument, so each flag must be paired with the
        /// matching overload below.
        /// </summary>
        internal enum FtdiOpenExFlags : int
        {
            FT_OPEN_BY_SERIAL_NUMBER = 0x00000001,
            FT_OPEN_BY_DESCRIPTION = 0x00000002,
            FT_OPEN_BY_LOCATION = 0x00000004,
        }

        #endregion

        #region Safe Handles

        internal class SafeFtdiHandle : SafeHandle
        {
            /// <summary>
            /// The marshaller needs this parameterless constructor to create the handle object
            /// filled in by the out parameters of FT_OpenEx. Passing true means the handle is owned
            /// and released through ReleaseHandle.
            /// </summary>
            public SafeFtdiHandle()
                : base(IntPtr.Zero, true)
            { }

            public override bool IsInvalid
            {
                // Both zero and all-bits-set are treated as invalid, so no close is attempted for
                // either value.
                get { return (handle == IntPtr.Zero) || ((long)handle == -1); }
            }

            protected override bool ReleaseHandle()
            {
                // Returns false when the driver reports any status other than Ok.
                return FT_Close(handle) == FTStatus.Ok;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Overload for FT_OPEN_BY_LOCATION, where the first argument is a numeric location ID.
        /// </summary>
        [DllImport(Ftd2xxDll, EntryPoint = "FT_OpenEx")]
        internal static extern FTStatus FT_OpenEx(
            UInt32 locationId,
            FtdiOpenExFlags flags,
            out SafeFtdiHandle handle);

        /// <summary>
        /// Overload for opening by serial number or description string, sharing the same native
        /// entry point.
        /// </summary>
        [DllImport(Ftd2xxDll, EntryPoint = "FT_OpenEx")]
        internal static extern FTStatus FT_OpenEx(
            String serialOrDescription,
            FtdiOpenExFlags flags,
            out SafeFtdiHandle handle);

        [DllImport(Ftd2xxDll, EntryPoint = "FT_Close")]
        internal static extern FTStatus FT_Close(IntPtr ftdiHandle);

        /// <summary>
        /// Builds the driver's device list and returns its count. The index passed to
        /// FT_GetDeviceInfoDetail ranges from 0 to numDevs minus 1.
        /// </summary>
        [DllImport(Ftd2xxDll, EntryPoint = "FT_CreateDeviceInfoList")]
        internal static extern FTStatus FT_CreateDeviceInfoList(out UInt32 numDevs);

        /// <summary>
        /// BestFitMapping off with ThrowOnUnmappableChar on makes a character with no ANSI
        /// equivalent throw instead of being replaced by a look-alike. The caller provides the
        /// StringBuilder buffers.
        /// </summary>
        [DllImport(Ftd2xxDll, CharSet = CharSet.Ansi, EntryPoint = "FT_GetDeviceInfoDetail", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern FTStatus FT_GetDeviceInfoDetail(
            UInt32 index,
            out DeviceInfoFlags flags,
            out FTDeviceType type,
            out UInt32 id,
            out UInt32 locId,
            StringBuilder serialNumber,
            StringBuilder description,
            out IntPtr ftHandle);

        /// <summary>
        /// Taking the SafeFtdiHandle rather than an IntPtr keeps the handle from being released
        /// while the call runs.
        /// </summary>
        [DllImport(Ftd2xxDll, EntryPoint = "FT_GetComPortNumber")]
        internal static extern FTStatus FT_GetComPortNumber(SafeFtdiHandle ftHandle, out UInt32 comPortNumber);

        #endregion
    }
}
