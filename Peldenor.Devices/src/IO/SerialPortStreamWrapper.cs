/*
 * Adapts a SerialPort to the Stream contract, so code written against Stream can read from and
 * write to the port. The read, write and timeout members forward to the port. The length,
 * position, seek and resize members throw NotSupportedException. The wrapper opens the port if
 * needed and takes ownership of it, disposing it along with itself.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.Ports;

namespace Peldenor.Devices.IO
{
    /// <summary>
    /// Represents a serial port that can be read from or written to.
    /// </summary>
    public class SerialPortStreamWrapper : Stream
    {
        /// <summary>
        /// Rejects a null port, then opens it only if it is closed. An already open port is used as
        /// is. Any error from Open propagates, and no wrapper is created.
        /// </summary>
        public SerialPortStreamWrapper(SerialPort serialPort)
        {
            if (serialPort == null)
                throw new ArgumentNullException("serialPort");

            this.SerialPort = serialPort;
            if (!this.SerialPort.IsOpen)
                this.SerialPort.Open();
        }

        /// <summary>
        /// Gets the serial port used by this instance.
        /// </summary>
        public SerialPort SerialPort { get; private set; }

        public override bool CanRead { get { return true; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return true; } }

        /// <summary>
        /// This operation is not supported for a serial port.
        /// </summary>
        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// This operation is not supported for a serial port.
        /// </summary>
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
        /// Reports timeout support because both timeout properties forward directly to the port.
        /// Changing them here changes the port's own settings.
        /// </summary>
        public override bool CanTimeout { get { return true; } }

        public override int ReadTimeout
        {
            get
            {
                return this.SerialPort.ReadTimeout;
            }
            set
            {
                this.SerialPort.ReadTimeout = value;
            }
        }

        public override int WriteTimeout
        {
            get
            {
                return this.SerialPort.WriteTimeout;
            }
            set
            {
                this.SerialPort.WriteTimeout = value;
            }
        }

        /// <summary>
        /// SerialPort.Read waits until at least one byte is available or ReadTimeout expires, in
        /// which case it throws TimeoutException. This method therefore returns the byte read and
        /// does not report end of stream.
        /// </summary>
        public override int ReadByte()
        {
            byte[] data = new byte[1];
            this.SerialPort.Read(data, 0, 1);
            return data[0];
        }

        public override void WriteByte(byte value)
        {
            byte[] data = new byte[] { value };
            this.SerialPort.Write(data, 0, 1);
        }

        /// <summary>
        /// Discards any received but unread input before flushing the output side. Calling Flush
        /// therefore loses incoming data that has not been read yet.
        /// </summary>
        public override void Flush()
        {
            this.SerialPort.DiscardInBuffer();
            this.SerialPort.BaseStream.Flush();
        }

        /// <summary>
        /// Returns however many bytes the port delivers, which may be fewer than count. Callers
        /// needing an exact length must loop.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            return this.SerialPort.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.SerialPort.Write(buffer, offset, count);
        }

        /// <summary>
        /// Disposes the port only on explicit disposal. The port is disposed even if the caller
        /// opened it before passing it in.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.SerialPort.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
