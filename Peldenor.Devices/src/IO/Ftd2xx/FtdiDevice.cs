/*
 * Drives one USB serial device through a native handle and turns every non-Ok native status into
 * an Ftd2xxException. Node must be set before Open. Open then picks location-based or serial-based
 * opening, and the configuration, read and write methods all use the handle it stores. Close,
 * CyclePort and Dispose release that handle. When Simulate is set, IsOpen is true without a
 * handle. Only the latency timer, COM port name and EEPROM write honour that flag, by skipping the
 * native call. EEPROM access dispatches on the node's device type and supports only the 232R type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Runtime.InteropServices;

namespace Peldenor.Devices.IO.Ftd2xx
{
    public class FtdiDevice : IDisposable
    {
        /// <summary>
        /// Lookup table used by SetDataCharacteristics; a parity value missing from it causes an
        /// ArgumentException.
        /// </summary>
        private static readonly Dictionary<Parity, NativeMethods.FTParity> ParityMapping =
            new Dictionary<Parity, NativeMethods.FTParity>
            {
                {Parity.Even, NativeMethods.FTParity.Even},
                {Parity.Mark, NativeMethods.FTParity.Mark},
                {Parity.None, NativeMethods.FTParity.None},
                {Parity.Odd, NativeMethods.FTParity.Odd},
                {Parity.Space, NativeMethods.FTParity.Space},
            };

        /// <summary>
        /// This is null until Open runs. Close disposes it but does not clear the field, which is
        /// why IsOpen also checks IsClosed and IsInvalid.
        /// </summary>
        private SafeFtdiHandle handle;

        public FtdiDevice()
        {
        }

        public FtdiDevice(FTDeviceInfoNode node)
        {
            Node = node;
        }

        public bool Simulate { get; set; }

        public FTDeviceInfoNode Node { get; private set; }

        public bool IsOpen
        {
            // In simulation this is true even with no handle, so the open-state guards pass and
            // Open returns early.
            get { return Simulate || (handle != null && !handle.IsClosed && !handle.IsInvalid); }
        }

        public byte LatencyTimer
        {
            get
            {
                if (!IsOpen)
                    throw ConnectionMustBeOpenException();
                // In simulation no native call is made, so this default value is what gets
                // returned.
                byte value = 0x10;

                if (!Simulate)
                {
                    FTStatus status = NativeMethods.FT_GetLatencyTimer(handle, out value);
                    if (status != FTStatus.Ok)
                        throw new Ftd2xxException("FTDI Error: " + status);
                }
                return value;
            }
            set
            {
                // The range check runs before the open-state check, so 0 or 1 raises
                // ArgumentException even when the device is closed.
                if (value < 2 || value > 255)
                    throw new ArgumentException("Latency timer value must be between 2 and 255 inclusive.", "value");
                if (!IsOpen)
                    throw ConnectionMustBeOpenException();

                if (!Simulate)
                {
                    FTStatus status = NativeMethods.FT_SetLatencyTimer(handle, value);
                    if (status != FTStatus.Ok)
                        throw new Ftd2xxException("FTDI Error: " + status);
                }
            }

        }

        private string TracingId
        {
            get
            {
                // With Simulate set and serial AB12 this gives "S,AB12". A null serial falls back
                // to the location as eight hex digits, e.g. 0x21 gives "00000021".
                return string.Format("{0}{1}", Simulate ? "S," : string.Empty, 
                    Node != null ? Node.SerialNumber ?? Node.LocationId.ToString("X8") : string.Empty);
            }
        }

        public virtual void Open()
        {
            if (Node == null)
                throw new InvalidOperationException("Cannot open device before setting device node.");


            TraceVerboseFtdiEvent("FTDI ({0}) - Opening connection", TracingId);
            // The trace runs before this check, so a repeat call or a call in simulation is logged
            // but opens nothing.
            if (IsOpen)
                return;
            // FT_OpenEx overwrites this object through its out parameter below.
            handle = new SafeFtdiHandle();


            // A zero location counts as unset, as in a node parsed from a resource name with
            // location 0x0. In that case the serial number is used.
            if (Node.LocationId != 0)
            {

                uint locationId = unchecked ((uint) Node.LocationId);
                FTStatus status = NativeMethods.FT_OpenEx(locationId,
                    NativeMethods.FtdiOpenExFlags.FT_OPEN_BY_LOCATION, out handle);

                if (status != FTStatus.Ok)
                    throw new Ftd2xxException(string.Concat("FTDI Error - Open (", Node.ResourceName, "): ", status));
            }
            else
            {

                FTStatus status = NativeMethods.FT_OpenEx(Node.SerialNumber,
                    NativeMethods.FtdiOpenExFlags.FT_OPEN_BY_SERIAL_NUMBER, out handle);

                if (status != FTStatus.Ok)
                    throw new Ftd2xxException(string.Concat("FTDI Error - Open (", Node.ResourceName, "): ", status));
            }
        }

        public string ReadPortName()
        {
            if (!IsOpen)
                throw ConnectionMustBeOpenException();

            TraceVerboseFtdiEvent("FTDI ({0}) - Reading COM port name", TracingId);
            if (Simulate)
                return "COM99";
            uint portNumber;
            FTStatus status = NativeMethods.FT_GetComPortNumber(handle, out portNumber);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
            // uint.MaxValue is reported as no port name, and the method returns null.
            if (portNumber == uint.MaxValue)
                return null;
            return string.Format(CultureInfo.InvariantCulture, "COM{0}", portNumber);
        }


        public FTEeprom ReadEeprom()
        {
            FTDeviceType type = Node.DeviceType;
            if (type == FTDeviceType.Device232R)
                return ReadEeprom232R();
            throw new InvalidOperationException("Unsupported FTDI device type: " + Node.DeviceType);
        }

        public void WriteEeprom(FTEeprom eeprom)
        {
            FTDeviceType type = Node.DeviceType;
            if (type == FTDeviceType.Device232R)
            {
                var eeprom232 = eeprom as FT232REeprom;
                if (eeprom232 == null)
                    throw new ArgumentException("EEPROM does not match device type");
                // The local is typed FT232REeprom, so this resolves to the internal overload
                // rather than calling this method again.
                WriteEeprom(eeprom232);
                return;
            }
            throw new InvalidOperationException("Unsupported FTDI device type: " + Node.DeviceType);
        }

        public void CyclePort()
        {
            FTStatus status = NativeMethods.FT_CyclePort(handle);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);

            // After cycling, the connection is closed, so Open must be called again before further
            // use.
            Close();
        }

        public void SetBaudRate(int baudRate)
        {
            // None of the setters or read/write methods below check IsOpen or Simulate; they pass
            // the handle straight to the native call.
            FTStatus status = NativeMethods.FT_SetBaudRate(handle, unchecked((uint)baudRate));
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
        }

        public void SetDataCharacteristics(int wordLength, StopBits stopBits, Parity parity)
        {
            // The word length is cast without validation; only the native status reports a bad
            // value.
            var ftWordLength = unchecked((NativeMethods.FTWordLength)wordLength);

            NativeMethods.FTStopBits ftStopBits;
            switch (stopBits)
            {
                case StopBits.One:
                    ftStopBits = NativeMethods.FTStopBits.OneBit;
                    break;
                case StopBits.Two:
                    ftStopBits = NativeMethods.FTStopBits.TwoBits;
                    break;
                default:
                    throw new ArgumentException("Invalid stop bits for an FTDI device.");
            }

            NativeMethods.FTParity ftParity;
            if (!ParityMapping.TryGetValue(parity, out ftParity))
                throw new ArgumentException("Invalid parity for an FTDI device");

            FTStatus status = NativeMethods.FT_SetDataCharacteristics(handle, ftWordLength, ftStopBits, ftParity);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
        }


        public void SetFlowControl(Handshake handshake)
        {
            NativeMethods.FTFlowControl ftFlowControl;

            switch (handshake)
            {
                case Handshake.None:
                    ftFlowControl = NativeMethods.FTFlowControl.None;
                    break;
                case Handshake.RequestToSend:
                    ftFlowControl = NativeMethods.FTFlowControl.RtsCts;
                    break;
                case Handshake.RequestToSendXOnXOff:
                    ftFlowControl = unchecked((NativeMethods.FTFlowControl) 0x0500);
                    break;
                case Handshake.XOnXOff:
                    ftFlowControl = NativeMethods.FTFlowControl.XonXoff;
                    break;
                default:
                    throw new ArgumentException("Invalid handshake value for an FTDI device", "handshake");
            }

            // Both trailing arguments are zero for every handshake choice.
            FTStatus status = NativeMethods.FT_SetFlowControl(handle, ftFlowControl, 0, 0);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
        }

        public void SetUsbParameters(int inTransferSize, int outTransferSize)
        {
            // Each size must divide by 64, so 4096 passes and 100 fails. Zero also passes.
            if (inTransferSize % 64 != 0)
                throw new ArgumentException("Tranfer size must be a multiple of 64", "inTransferSize");
            if (outTransferSize % 64 != 0)
                throw new ArgumentException("Tranfer size must be a multiple of 64", "outTransferSize");

            FTStatus status = NativeMethods.FT_SetUSBParameters(handle, unchecked((uint) inTransferSize), unchecked((uint)outTransferSize));
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
        }

        public void SetTimeouts(int readTimeout, int writeTimeout)
        {
            // The unchecked casts keep the bit pattern, so -1 becomes uint.MaxValue.
            FTStatus status = NativeMethods.FT_SetTimeouts(handle, unchecked((uint) readTimeout),
                                                       unchecked((uint) writeTimeout));
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
        }

        public int ReadByte()
        {
            var buffer = new byte[1];
            uint numBytesReturned;
            FTStatus status = NativeMethods.FT_Read(handle, buffer, 1, out numBytesReturned);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
            // An Ok status with nothing returned is reported as -1 rather than an exception, which
            // ReadBytes relies on.
            if (numBytesReturned == 0)
                return -1;
            return buffer[0];
        }

        public int ReadBytes(byte[] buffer, int count)
        {
            uint bytesAvailable;
            FTStatus status = NativeMethods.FT_GetQueueStatusEx(handle, out bytesAvailable);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);

            // Math.Min here compares int and uint as long. With count 64 and 10 bytes queued it
            // reads 10, so queued data is taken without waiting for a full buffer.
            uint bytesToRead = unchecked((uint)Math.Min(count, bytesAvailable));
            if (bytesToRead == 0)
            {
                // With nothing queued, a single-byte read waits under the read timeout. An empty
                // result becomes TimeoutException, so a successful call returns at least one byte.
                int b = ReadByte();
                if (b == -1)
                    throw new TimeoutException();
                buffer[0] = unchecked((byte)b);
                return 1;
            }

            uint numBytesReturned;
            status = NativeMethods.FT_Read(handle, buffer, bytesToRead, out numBytesReturned);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);

            // The result can be less than count. Callers must loop if they need an exact length.
            return unchecked((int)numBytesReturned);
        }


        public int WriteBytes(byte[] buffer, int count)
        {
            uint numBytesWritten;
            FTStatus status = NativeMethods.FT_Write(handle, buffer, unchecked((uint)count), out numBytesWritten);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);

            // The native count of bytes written is returned as is, so it can be less than count.
            return unchecked((int) numBytesWritten);
        }

        public virtual void Close()
        {
            // Only the handle is disposed; Node and Simulate stay unchanged, so Open can be called
            // again.
            if (handle != null)
            {
                TraceVerboseFtdiEvent("FTDI ({0}) - Closing connection", TracingId);
                handle.Dispose();
            }
        }

        public void Dispose()
        {
            if (handle != null)
                Close();
        }

        internal void WriteEeprom(FT232REeprom eeprom)
        {
            if (Node.DeviceType != FTDeviceType.Device232R)
                throw new ArgumentException("Device must be 232R type", "node");
            if (!IsOpen)
                throw ConnectionMustBeOpenException();

            if (Simulate)
                return;
            uint libraryVersion;
            FTStatus status = NativeMethods.FT_GetLibraryVersion(out libraryVersion);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);

            // Library versions below 0x00030000 use the older program-data call; later ones use
            // the structure-based EEPROM call.
            if (libraryVersion < 0x00030000)
            {
                NativeMethods.FTProgramData data = eeprom.GetProgramData().ProgramData;
                Tracing.DeviceSource.TraceInformation("FTDI ({0}) - Writing FT232R EEPROM program data ({1})", TracingId, data.serialNumber);
                status = NativeMethods.FT_EE_Program(handle, ref data);
                if (status != FTStatus.Ok)
                    throw new Ftd2xxException("FTDI Error: " + status);

            }
            else
            {
                NativeMethods.FTEeprom232R ftEeprom232R = eeprom.Eeprom;
                Tracing.DeviceSource.TraceInformation("FTDI ({0}) - Writing FT232R EEPROM ({1})", TracingId, eeprom.SerialNumber);
                // The structure size is measured with Marshal.SizeOf so the native side gets the
                // marshalled length, with the four strings passed separately.
                status = NativeMethods.FT_EEPROM_Program(handle, ref ftEeprom232R, unchecked((uint)Marshal.SizeOf(ftEeprom232R)),
                    eeprom.Manufacturer, eeprom.ManufacturerId, eeprom.Description, eeprom.SerialNumber);
                if (status != FTStatus.Ok)
                    throw new Ftd2xxException("FTDI Error: " + status);
            }
        }

        internal FT232REeprom ReadEeprom232R()
        {
            var eeprom = new NativeMethods.FTEeprom232R();
            // The structure goes to the native read by ref with its device type already set to
            // 232R.
            eeprom.common.deviceType = FTDeviceType.Device232R;
            // These builders are the buffers the native read fills, with capacities 40, 16, 40 and
            // 16. Their contents become the strings of the returned FT232REeprom.
            var manufacturer = new StringBuilder(40);
            var manufacturerId = new StringBuilder(16);
            var description = new StringBuilder(40);
            var serialNumber = new StringBuilder(16);

            TraceVerboseFtdiEvent("FTDI ({0}) - Reading FT232R EEPROM", TracingId);
            FTStatus status = NativeMethods.FT_EEPROM_Read(handle, ref eeprom, unchecked((uint) Marshal.SizeOf(eeprom)), manufacturer, manufacturerId, description, serialNumber);
            if (status != FTStatus.Ok)
                throw new Ftd2xxException("FTDI Error: " + status);
            return new FT232REeprom(eeprom, manufacturer.ToString(), manufacturerId.ToString(), description.ToString(), serialNumber.ToString());
        }



        private static InvalidOperationException ConnectionMustBeOpenException()
        {
            return new InvalidOperationException("Connection must be open");
        }


        /// <summary>
        /// Without the TRACE symbol, calls to this method are removed, and their arguments,
        /// including TracingId, are never evaluated. The TraceInformation calls in WriteEeprom are
        /// not conditional.
        /// </summary>
        [Conditional("TRACE")]
        private static void TraceVerboseFtdiEvent(string format, params object[] args)
        {
            Tracing.DeviceSource.TraceEvent(TraceEventType.Verbose, 0, format, args);
        }


    }

}
