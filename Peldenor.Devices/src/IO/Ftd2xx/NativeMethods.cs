/*
 * Declares the P/Invoke surface of the FTDI D2XX driver: marshaling structs that mirror its C
 * structures, enums carrying the driver's numeric codes, and extern functions that return an
 * FTStatus instead of throwing. Enumeration runs through FT_CreateDeviceInfoList and then
 * FT_GetDeviceInfoDetail per index. A device is opened with one of the FT_OpenEx overloads, which
 * yields a SafeFtdiHandle. That handle is then passed to the configuration, read/write, queue and
 * EEPROM calls. Every declaration depends on field order, field width and string marshaling
 * matching the native side byte for byte.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

// The inline calibration wizard (010) calls the driver through these types.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("USBH_Wizard")]

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Calls into the FTDI D2XX driver (ftd2xx.dll); types are laid out as the D2XX C API lays them out.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The runtime resolves this name through the normal DLL search on the first call into any
        /// function below, so a missing driver shows up as a DllNotFoundException at that call
        /// rather than at load time.
        /// </summary>
        private const string Ftd2xxDll = "ftd2xx.dll";

        #region Structures

        /// <summary>
        /// CharSet.Ansi makes the two ByValTStr fields fixed inline single-byte character arrays,
        /// matching the native node layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct FTDeviceListInfoNode
        {
            public DeviceInfoFlags flags;
            public FTDeviceType type;
            public uint id;
            public uint locId;
            /// <summary>
            /// SizeConst counts the terminating null, so at most 15 characters of serial number
            /// come back.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string serialNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string description;
            /// <summary>
            /// IntPtr keeps this field pointer-sized, so the struct has the right size in both
            /// 32-bit and 64-bit processes.
            /// </summary>
            public IntPtr ftHandle;
        }

        /// <summary>FT_EEPROM_HEADER</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct FTEepromHeader
        {
            public FTDeviceType deviceType;
            public ushort vendorId;
            public ushort productId;
            /// <summary>
            /// Without U1 a bool marshals as a 4-byte Win32 BOOL, which would shift every following
            /// field away from the one-byte flags the C header uses.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool serialNumberEnable;
            public ushort maxPower;
            [MarshalAs(UnmanagedType.U1)]
            public bool selfPowered;
            [MarshalAs(UnmanagedType.U1)]
            public bool remoteWakeup;
            [MarshalAs(UnmanagedType.U1)]
            public bool pullDownEnable;
        }

        /// <summary>FT_EEPROM_232R</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct FTEeprom232R
        {
            /// <summary>
            /// The header must stay the first member because the driver reads the common part at
            /// offset zero and the 232R-specific fields after it.
            /// </summary>
            public FTEepromHeader common;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHighCurrent;
            [MarshalAs(UnmanagedType.U1)]
            public bool UseExtOsc;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertTXD;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertRXD;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertRTS;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertCTS;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertDTR;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertDSR;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertDCD;
            [MarshalAs(UnmanagedType.U1)]
            public bool InvertRI;
            public FT232RCBusOption Cbus0;
            public FT232RCBusOption Cbus1;
            public FT232RCBusOption Cbus2;
            public FT232RCBusOption Cbus3;
            public FT232RCBusOption Cbus4;
            /// <summary>
            /// Field order here is the layout; adding, removing or reordering members changes the
            /// size passed as eepromSize and misplaces every later field.
            /// </summary>
            public byte DriverType;
        }

        /// <summary>FT_PROGRAM_DATA</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct FTProgramData
        {
            /// <summary>
            /// The driver checks both signature words before it uses the rest of the structure.
            /// </summary>
            public uint signature1;
            public uint signature2;
            /// <summary>
            /// Tells the driver which generation of this structure it is given; FT232H is the only
            /// version this enum offers.
            /// </summary>
            public FTProgramDataVersion version;
            public ushort vendorId;
            public ushort productId;
            /// <summary>
            /// LPStr fields are marshaled as pointers to ANSI copies of the strings, unlike the
            /// inline arrays in FTDeviceListInfoNode.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string manufacturer;
            [MarshalAs(UnmanagedType.LPStr)]
            public string manufacturerId;
            [MarshalAs(UnmanagedType.LPStr)]
            public string description;
            [MarshalAs(UnmanagedType.LPStr)]
            public string serialNumber;
            public ushort maxPower;
            public ushort PnP;
            public ushort SelfPowered;
            public ushort RemoteWakeup;
            public byte Rev4;
            public byte IsoIn;
            public byte IsoOut;
            public byte PullDownEnable;
            public byte SerNumEnable;
            public byte USBVersionEnable;
            public ushort USBVersion;
            /// <summary>
            /// From here on the suffixed groups (5, R, 7, 8, H) belong to different device
            /// families. Each group must stay in place and in order, even if unused, so that later
            /// fields land at the offsets the driver expects.
            /// </summary>
            public byte Rev5;
            public byte IsoInA;
            public byte IsoInB;
            public byte IsoOutA;
            public byte IsoOutB;
            public byte PullDownEnable5;
            public byte SerNumEnable5;
            public byte USBVersionEnable5;
            public ushort USBVersion5;
            public byte AIsHighCurrent;
            public byte BIsHighCurrent;
            public byte IFAIsFifo;
            public byte IFAIsFifoTar;
            public byte IFAIsFastSer;
            public byte AIsVCP;
            public byte IFBIsFifo;
            public byte IFBIsFifoTar;
            public byte IFBIsFastSer;
            public byte BIsVCP;
            public byte UseExtOsc;
            public byte HighDriveIOs;
            public byte EndpointSize;
            public byte PullDownEnableR;
            public byte SerNumEnableR;
            public byte InvertTXD;
            public byte InvertRXD;
            public byte InvertRTS;
            public byte InvertCTS;
            public byte InvertDTR;
            public byte InvertDSR;
            public byte InvertDCD;
            public byte InvertRI;
            public FT232RCBusOption Cbus0;
            public FT232RCBusOption Cbus1;
            public FT232RCBusOption Cbus2;
            public FT232RCBusOption Cbus3;
            public FT232RCBusOption Cbus4;
            public byte RIsD2XX;
            public byte PullDownEnable7;
            public byte SerNumEnable7;
            public byte ALSlowSlew;
            public byte ALSchmittInput;
            public byte ALDriveCurrent;
            public byte AHSlowSlew;
            public byte AHSchmittInput;
            public byte AHDriveCurrent;
            public byte BLSlowSlew;
            public byte BLSchmittInput;
            public byte BLDriveCurrent;
            public byte BHSlowSlew;
            public byte BHSchmittInput;
            public byte BHDriveCurrent;
            public byte IFAIsFifo7;
            public byte IFAIsFifoTar7;
            public byte IFAIsFastSer7;
            public byte AIsVCP7;
            public byte IFBIsFifo7;
            public byte IFBIsFifoTar7;
            public byte IFBIsFastSer7;
            public byte BIsVCP7;
            public byte PowerSaveEnable;
            public byte PullDownEnable8;
            public byte SerNumEnable8;
            public byte ASlowSlew;
            public byte ASchmittInput;
            public byte ADriveCurrent;
            public byte BSlowSlew;
            public byte BSchmittInput;
            public byte BDriveCurrent;
            public byte CSlowSlew;
            public byte CSchmittInput;
            public byte CDriveCurrent;
            public byte DSlowSlew;
            public byte DSchmittInput;
            public byte DDriveCurrent;
            public byte ARIIsTXDEN;
            public byte BRIIsTXDEN;
            public byte CRIIsTXDEN;
            public byte DRIIsTXDEN;
            public byte AIsVCP8;
            public byte BIsVCP8;
            public byte CIsVCP8;
            public byte DIsVCP8;
            public byte PullDownEnableH;
            public byte SerNumEnableH;
            public byte ACSlowSlewH;
            public byte ACSchmittInputH;
            public byte ACDriveCurrentH;
            public byte ADSlowSlewH;
            public byte ADSchmittInputH;
            public byte ADDriveCurrentH;
            public byte Cbus0H;
            public byte Cbus1H;
            public byte Cbus2H;
            public byte Cbus3H;
            public byte Cbus4H;
            public byte Cbus5H;
            public byte Cbus6H;
            public byte Cbus7H;
            public byte Cbus8H;
            public byte Cbus9H;
            public byte IsFifoH;
            public byte IsFifoTarH;
            public byte IsFastSerH;
            public byte IsFT1248H;
            public byte FT1248CpolH;
            public byte FT1248LsbH;
            public byte FT1248FlowControlH;
            public byte IsVCPH;
            public byte PowerSaveEnableH;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Bit flags, so test them with a bitwise AND or HasFlag rather than with equality; a
        /// device can report both bits at once.
        /// </summary>
        [Flags]
        internal enum DeviceInfoFlags : uint
        {
            /// <summary>
            /// Set when the device is already open.
            /// </summary>
            FT_FLAGS_OPENED = 0x00000001,
            FT_FLAGS_HISPEED = 0x00000002
        }

        /// <summary>
        /// Tells FT_OpenEx how to read its first argument, so each value has to be paired with the
        /// matching overload below.
        /// </summary>
        internal enum FtdiOpenExFlags : uint
        {
            FT_OPEN_BY_SERIAL_NUMBER = 0x00000001,
            FT_OPEN_BY_LOCATION = 0x00000004
        }

        /// <summary>
        /// The value equals the number of data bits the driver is asked to use.
        /// </summary>
        internal enum FTWordLength : byte
        {
            Bits7 = 7,
            Bits8 = 8
        }

        /// <summary>
        /// These are the driver's codes rather than bit counts: one stop bit is 0, and there is no
        /// code 1.
        /// </summary>
        internal enum FTStopBits : byte
        {
            OneBit = 0,
            TwoBits = 2
        }

        internal enum FTParity : byte
        {
            None = 0,
            Odd = 1,
            Even = 2,
            Mark = 3,
            Space = 4
        }

        /// <summary>
        /// Mask values the driver expects; the xon and xoff bytes of FT_SetFlowControl matter only
        /// together with XonXoff.
        /// </summary>
        internal enum FTFlowControl : ushort
        {
            None = 0x0000,
            RtsCts = 0x0100,
            XonXoff = 0x0400
        }

        internal enum FTProgramDataVersion : uint
        {
            FT232H = 5
        }

        #endregion

        #region Methods

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_GetLibraryVersion(out uint version);

        /// <summary>
        /// Builds the driver's device list and returns its length. It must run before
        /// FT_GetDeviceInfoDetail, whose index then ranges from 0 to numDevs - 1.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_CreateDeviceInfoList(out uint numDevs);

        /// <summary>
        /// BestFitMapping off and ThrowOnUnmappableChar on make ANSI conversion throw for
        /// characters with no ANSI form instead of silently substituting them.
        /// </summary>
        [DllImport(Ftd2xxDll, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern FTStatus FT_GetDeviceInfoDetail(
            uint index,
            out DeviceInfoFlags flags,
            out FTDeviceType type,
            out uint id,
            out uint locId,
            StringBuilder serialNumber,
            StringBuilder description,
            out long ftHandle);

        /// <summary>
        /// Opens by location ID and must be called with FT_OPEN_BY_LOCATION. The marshaler wraps
        /// the returned native handle in a SafeFtdiHandle.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_OpenEx(uint locationId, FtdiOpenExFlags flags, out SafeFtdiHandle handle);

        /// <summary>
        /// Opens by serial number and must be called with FT_OPEN_BY_SERIAL_NUMBER; the string is
        /// converted to ANSI under the same mapping rules as above.
        /// </summary>
        [DllImport(Ftd2xxDll, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern FTStatus FT_OpenEx(string serialNumber, FtdiOpenExFlags flags, out SafeFtdiHandle handle);

        /// <summary>
        /// Takes a raw IntPtr rather than a SafeFtdiHandle, so it can be called with the bare
        /// handle value.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_Close(IntPtr handle);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_GetComPortNumber(SafeFtdiHandle handle, out uint comPortNumber);

        /// <summary>
        /// Makes the device re-enumerate on the USB bus.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_CyclePort(SafeFtdiHandle handle);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_SetBaudRate(SafeFtdiHandle handle, uint baudRate);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_SetDataCharacteristics(SafeFtdiHandle handle, FTWordLength wordLength, FTStopBits stopBits, FTParity parity);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_SetFlowControl(SafeFtdiHandle handle, FTFlowControl flowControl, byte xon, byte xoff);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_SetUSBParameters(SafeFtdiHandle handle, uint inTransferSize, uint outTransferSize);

        /// <summary>
        /// Both timeouts are in milliseconds.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_SetTimeouts(SafeFtdiHandle handle, uint readTimeout, uint writeTimeout);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_GetLatencyTimer(SafeFtdiHandle handle, out byte latency);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_SetLatencyTimer(SafeFtdiHandle handle, byte latency);

        /// <summary>
        /// [Out] makes the marshaler copy the received bytes back into the managed array.
        /// bytesToRead must not exceed the array length, and bytesReturned can be smaller than
        /// requested.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_Read(SafeFtdiHandle handle, [Out] byte[] buffer, uint bytesToRead, out uint bytesReturned);

        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_Write(SafeFtdiHandle handle, byte[] buffer, uint bytesToWrite, out uint bytesWritten);

        /// <summary>
        /// Reports how many bytes are waiting in the receive queue, which can size the next FT_Read
        /// so it does not wait on its timeout.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_GetQueueStatusEx(SafeFtdiHandle handle, out uint rxBytes);

        /// <summary>
        /// The struct is passed by pointer and its string fields are marshaled for the duration of
        /// the call.
        /// </summary>
        [DllImport(Ftd2xxDll)]
        internal static extern FTStatus FT_EE_Program(SafeFtdiHandle handle, ref FTProgramData data);

        /// <summary>
        /// eepromSize should be the marshaled size of FTEeprom232R. The four StringBuilders receive
        /// the EEPROM strings and need their capacity set in advance.
        /// </summary>
        [DllImport(Ftd2xxDll, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern FTStatus FT_EEPROM_Read(SafeFtdiHandle handle, ref FTEeprom232R eeprom, uint eepromSize,
            StringBuilder manufacturer, StringBuilder manufacturerId, StringBuilder description, StringBuilder serialNumber);

        /// <summary>
        /// Writes the struct and the four strings together; strings with characters that have no
        /// ANSI form throw before anything reaches the driver.
        /// </summary>
        [DllImport(Ftd2xxDll, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern FTStatus FT_EEPROM_Program(SafeFtdiHandle handle, ref FTEeprom232R eeprom, uint eepromSize,
            string manufacturer, string manufacturerId, string description, string serialNumber);

        #endregion
    }
}
