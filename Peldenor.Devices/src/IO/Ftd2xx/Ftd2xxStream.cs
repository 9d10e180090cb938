using System;
using System.IO.Ports;

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Provides a <c>Stream</c> implementation around a FTDI USB device.
    /// </summary>
    public class Ftd2xxStream : System.IO.Stream
    {
        private FtdiDevice device;
        private int readTimeout;
        private int writeTimeout;
        private int usbInTransferSize;
        private int usbOutTransferSize;
        private byte latencyTimer;

        /// <summary>
        /// Initializes a new instance of the Ftd2xxStream class.
        /// </summary>
        /// <param name="infoNode">The information associated with the FTDI device the stream will be associated with.</param>
        /// <param name="baudRate">The baud rate of the stream.</param>
        /// <param name="parity">The parity bit for the stream.</param>
        /// <param name="dataBits">The data bits per frame for the stream.</param>
        /// <param name="stopBits">The stop bits per frame for the stream.</param>
        /// <param name="handshake">The handshake protocol supported by the stream.</param>
        /// <param name="readTimeout">The read timeout, in milliseconds, for the underlying FTD2xx driver API.</param>
        /// <param name="writeTimeout">The write timeout, in milliseconds, for the underlying FTD2xx driver API.</param>
        /// <param name="inTransferSize">The inbound transfer size for the USB connection.</param>
        /// <param name="outTransferSize">The outbound transfer size for the USB connection.</param>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public Ftd2xxStream(FTDeviceInfoNode infoNode, int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handshake, int readTimeout, int writeTimeout, int inTransferSize, int outTransferSize)
        {
            this.device = new FtdiDevice(infoNode);
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.Databits = dataBits;
            this.StopBits = stopBits;
            this.Handshake = handshake;
            this.readTimeout = readTimeout;
            this.writeTimeout = writeTimeout;
            this.usbInTransferSize = inTransferSize;
            this.usbOutTransferSize = outTransferSize;
            try
            {
                InitializeDevice();
            }
            catch
            {
                this.device.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Initializes a new instance of the Ftd2xxStream class.
        /// </summary>
        /// <param name="infoNode">The information associated with the FTDI device the stream will be associated with.</param>
        /// <param name="baudRate">The baud rate of the stream.</param>
        /// <param name="parity">The parity bit for the stream.</param>
        /// <param name="dataBits">The data bits per frame for the stream.</param>
        /// <param name="stopBits">The stop bits per frame for the stream.</param>
        /// <param name="handshake">The handshake protocol supported by the stream.</param>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public Ftd2xxStream(FTDeviceInfoNode infoNode, int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handshake)
            : this(infoNode, baudRate, parity, dataBits, stopBits, handshake, 5000, 5000, 4096, 4096)
        {
        }

        /// <summary>
        /// Gets the FTDI device associated with the stream.
        /// </summary>
        public FtdiDevice FtdiDevice
        {
            get { return device; }
        }

        /// <summary>
        /// Specifies the baud rate used by the stream.
        /// </summary>
        public int BaudRate { get; private set; }

        /// <summary>
        /// Specifies the parity bit used by the stream.
        /// </summary>
        public Parity Parity { get; private set; }

        /// <summary>
        /// Specifies the number of data bits per frame used by the stream.
        /// </summary>
        public int Databits { get; private set; }

        /// <summary>
        /// Specifies the number of stop bits used by the stream.
        /// </summary>
        public StopBits StopBits { get; private set; }

        /// <summary>
        /// Specifies the handshake protocol used by the stream.
        /// </summary>
        public Handshake Handshake { get; private set; }

        #region Stream Members

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        /// <remarks>
        /// This property always returns <c>true</c>.
        /// </remarks>
        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports seeking.
        /// </summary>
        /// <remarks>
        /// This property always returns <c>false</c>.
        /// </remarks>
        public override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports writing.
        /// </summary>
        /// <remarks>
        /// This property always returns <c>true</c>.
        /// </remarks>
        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports time-outs.
        /// </summary>
        /// <remarks>
        /// This property always returns <c>true</c>.
        /// </remarks>
        public override bool CanTimeout
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Specifies the time-out, in milliseconds, that sets the read operation so that it will block until data is read or until the
        /// specified read timeout interval is completed.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public override int ReadTimeout
        {
            get
            {
                return readTimeout;
            }
            set
            {
                this.device.SetTimeouts(value, this.WriteTimeout);
                this.readTimeout = value;
            }
        }

        /// <summary>
        /// Specifies the time-out, in milliseconds, that sets the write operation so that it will block until data is read or until the
        /// specified read timeout interval is completed.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public override int WriteTimeout
        {
            get
            {
                return writeTimeout;
            }
            set
            {
                this.device.SetTimeouts(this.ReadTimeout, value);
                this.writeTimeout = value;
            }
        }

        /// <summary>
        /// Specifies the in transfer size, in bytes, that sets the USB read operation.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public int USBInTransferSize
        {
            get
            {
                return usbInTransferSize;
            }
            set
            {
                this.device.SetUsbParameters(value, this.USBOutTransferSize);
                this.usbInTransferSize = value;
            }
        }

        /// <summary>
        /// Specifies the out transfer size, in bytes, that sets the USB write operation.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public int USBOutTransferSize
        {
            get
            {
                return usbOutTransferSize;
            }
            set
            {
                this.device.SetUsbParameters(this.USBInTransferSize, value);
                this.usbOutTransferSize = value;
            }
        }

        /// <summary>
        /// Specifies the time interval, in milliseconds, at which accumulated
        /// data will be sent to the Host by the USB driver, if the amount of 
        /// data accumulated is less than the USBInTransferSize.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public byte LatencyTimer
        {
            get
            {
                latencyTimer = device.LatencyTimer;
                return latencyTimer;
            }
            set
            {
                this.latencyTimer = value;
                device.LatencyTimer = value;
            }
        }

        /// <summary>
        /// Gets the length in bytes of the stream.
        /// </summary>
        /// <remarks>
        /// For compatibility with existing classes and applications that use streams, the
        /// Length property does not raise an exception for unsupported stream types like
        /// NetworkStreams. However, the Length property is not meaningful unless CanSeek
        /// is true.
        /// </remarks>
        /// <exception cref="NotSupportedException">An attempt was made to set the value of the property, because the stream does not support seeking.</exception>
        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets or sets the position within the current stream.
        /// </summary>
        /// <remarks>
        /// For compatibility with existing classes and applications that use streams, the
        /// Position property does not raise an exception for unsupported stream types like
        /// NetworkStreams. However, the Position property is not meaningful unless CanSeek
        /// is true.
        /// </remarks>
        /// <exception cref="NotSupportedException">An attempt was made to set the value of the property, because the stream does not support seeking.</exception>
        public override long Position
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the operation on this type has been disposed.
        /// </summary>
        /// <value>
        /// <c>true</c> if the object is disposed; otherwise, <c>false</c>.
        /// </value>
        public bool Disposed
        {
            get;
            private set;
        }

        /// <summary>
        /// Flushes the stream.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Reads a byte from the stream and advances the position within the stream by one byte, or returns -1 if at the end of the stream.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        /// <returns>
        /// The unsigned byte cast to an Int32, or -1 if at the end of the stream.
        /// </returns>
        public override int ReadByte()
        {
            int res = device.ReadByte();
            if (res == -1)
            {
                throw new TimeoutException();
            }
            return res;
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the stream by the 
        /// number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from the current stream.</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        /// <returns>
        /// The total number of bytes read into the buffer.
        /// </returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] b = new byte[count];
            int readAmt = device.ReadBytes(b, count);
            Buffer.BlockCopy(b, 0, buffer, offset, readAmt);
            return readAmt;
        }

        /// <summary>
        /// When overridden in a derived class, sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A value of type System.IO.SeekOrigin indicating the reference point used to obtain the new position.</param>
        /// <exception cref="NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output.</exception>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// When overridden in a derived class, sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        /// <exception cref="NotSupportedException">The stream does not support both writing and seeking, such as if the stream is constructed 
        /// from a pipe or console output.</exception>
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within 
        /// this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] useBuffer = new byte[count];
            Buffer.BlockCopy(buffer, offset, useBuffer, 0, count);
            device.WriteBytes(useBuffer, count);
        }

        /// <summary>
        /// Reinitializes the FTD2xx device instance.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred in reinitializing the device.</exception>
        public void Reinitialize()
        {
            if (device != null)
            {
                device.Dispose();
                System.Threading.Thread.Sleep(100);
                device = new FtdiDevice(device.Node);
                InitializeDevice();
                LatencyTimer = latencyTimer;
            }
        }

        #endregion

        /// <summary>
        /// Responsible for performing free, release, or reset operations.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources, <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (device != null)
                {
                    device.Dispose();
                }
                device = null;
                Disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the FTD2xx device for use by the stream.
        /// </summary>
        /// <exception cref="Ftd2xxException">An FTD2xx device exception occurred with the operation.</exception>
        private void InitializeDevice()
        {
            device.Open();
            device.SetBaudRate(BaudRate);
            device.SetDataCharacteristics(Databits, StopBits, Parity);
            device.SetFlowControl(Handshake);
            device.SetTimeouts(readTimeout, writeTimeout);
            device.SetUsbParameters(USBInTransferSize, USBOutTransferSize);
        }
    }
}
