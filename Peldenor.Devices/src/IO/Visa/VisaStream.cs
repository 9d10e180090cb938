using System;
using System.IO;
using System.Linq;
using System.Text;

using Peldenor.Devices;

using Ivi.Visa.Interop;

namespace Peldenor.Devices.IO.Visa
{
    /// <summary>
    /// Provides a generic view of a VISA session.
    /// </summary>
    public class VisaStream : Stream
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisaStream"/> class.
        /// </summary>
        /// <param name="msgSession">The visa message session.</param>
        /// <exception cref="ArgumentNullException"><paramref name="msgSession"/> is <strong>null</strong>.</exception>
        [CLSCompliant(false)]
        public VisaStream(IMessage msgSession)
        {
            if (msgSession == null)
            {
                throw new ArgumentNullException("msgSession");
            }

            this.visaSession = msgSession;
            this.msgSession = msgSession;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisaStream"/> class.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <exception cref="ArgumentNullException"><paramref name="resourceName"/> is <strong>null</strong>.</exception>
        /// <exception cref="InvalidOperationException">No VISA resource found by the name or the VISA session is not a message session.</exception>
        public VisaStream(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                throw new ArgumentNullException("resourceName");
            }

            ResourceManager manager = new ResourceManager();
            try
            {
                this.visaSession = ((IResourceManager3)manager).Open(resourceName, AccessMode.NO_LOCK, 2000, "");
            }
            catch(System.Runtime.InteropServices.COMException e)
            {
                throw new InvalidOperationException("No VISA resource found by that name.", e);
            }
            this.msgSession = this.visaSession as IMessage;
            if (this.msgSession == null)
            {
                this.visaSession.Close();
                throw new InvalidOperationException("VISA session is not a message session.");
            }
        }

        /// <summary>
        /// Gets the visa session.
        /// </summary>
        /// <value>The visa session.</value>
        [CLSCompliant(false)]
        public IVisaSession VisaSession
        {
            get
            {
                return this.visaSession;
            }
        }

        #region Stream Overrides

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
        /// </summary>
        /// <returns>
        /// true if the stream supports reading; otherwise, false.
        /// </returns>
        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports seeking.
        /// </summary>
        /// <returns>
        /// true if the stream supports seeking; otherwise, false.
        /// </returns>
        public override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports writing.
        /// </summary>
        /// <returns>
        /// true if the stream supports writing; otherwise, false.
        /// </returns>
        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// When overridden in a derived class, gets the length in bytes of the stream.
        /// </summary>
        /// <returns>
        /// A long value representing the length of the stream in bytes.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">A class derived from Stream does not support seeking. </exception>
        ///   
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// When overridden in a derived class, gets or sets the position within the current stream.
        /// </summary>
        /// <returns>
        /// The current position within the stream.
        /// </returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        ///   
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking. </exception>
        ///   
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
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
        /// Gets a value that determines whether the current stream can time out.
        /// </summary>
        /// <returns>A value that determines whether the current stream can time out.</returns>
        public override bool CanTimeout
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets or sets a value, in miliseconds, that determines how long the stream will attempt to read before timing out.
        /// </summary>
        /// <returns>A value, in miliseconds, that determines how long the stream will attempt to read before timing out.</returns>
        public override int ReadTimeout
        {
            get { return this.msgSession.Timeout; }
            set { this.msgSession.Timeout = value; }
        }

        /// <summary>
        /// When overridden in a derived class, gets or sets a value, in miliseconds, that determines how long the stream will attempt to write before timing out.
        /// </summary>
        /// <returns>A value, in miliseconds, that determines how long the stream will attempt to write before timing out.</returns>
        public override int WriteTimeout
        {
            get { return this.msgSession.Timeout; }
            set { this.msgSession.Timeout = value; }
        }

        /// <summary>
        /// Gets whether or not this stream object is disposed.
        /// </summary>
        /// <value><strong>true</strong> if the stream has been disposed; otherwise, <strong>false</strong>.</value>
        public bool Disposed
        {
            get;
            private set;
        }

        /// <summary>
        /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        public override void Flush()
        {
            ISerial serial = this.msgSession as ISerial;
            if (serial != null)
            {
                serial.Flush(BufferMask.IO_IN_AND_OUT_BUFS, false);
            }
        }

        /// <summary>
        /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from the current stream.</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
        /// <returns>
        /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that number of bytes are not currently available, or zero if the end of the stream is reached.
        /// </returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            if (offset + count > buffer.Length)
            {
                throw new ArgumentException("The sum of offset and count is larger than the buffer length");
            }

            if (this.Disposed)
            {
                throw new ObjectDisposedException("VisaStream");
            }

            if (count == 0)
            {
                return 0;
            }

            try
            {
                int bytesToRead = count;
                int totalRead = 0;

                ISerial serial = this.msgSession as ISerial;
                if (serial != null)
                {
                    int bytes = serial.BytesAvailable;
                    if (bytes == 0)
                    {
                        if (bytesToRead > 0)
                        {
                            buffer[offset] = this.msgSession.Read(1)[0];
                            return 1;
                        }
                    }

                    bytes = Math.Min(bytes, bytesToRead);
                    bytesToRead = bytes;
                }

                if (bytesToRead == 0)
                {
                    return totalRead;
                }

                byte[] data = this.msgSession.Read(bytesToRead);
                Array.Copy(data, 0, buffer, offset, data.Length);

                return data.Length + totalRead;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                if (e.ErrorCode == unchecked((int)0x80040015))
                {
                    throw new TimeoutException("The operation has timed out.", e);
                }

                throw;
            }
        }

        /// <summary>
        /// When overridden in a derived class, sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A value of type SeekOrigin indicating the reference point used to obtain the new position.</param>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        ///   
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output. </exception>
        ///   
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When overridden in a derived class, sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        /// <exception cref="T:System.NotSupportedException">The stream does not support both writing and seeking, such as if the stream is constructed from a pipe or console output. </exception>
        ///   
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        ///   
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        ///   
        /// <exception cref="T:System.NotSupportedException">The stream does not support writing. </exception>
        ///   
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            try
            {
                byte[] data = new byte[count];
                Array.Copy(buffer, offset, data, 0, count);
                this.msgSession.Write(ref data, count);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                if (e.ErrorCode == unchecked((int)0x80040015))
                {
                    throw new TimeoutException("The operation has timed out.", e);
                }

                throw;
            }
        }
        #endregion
        
        /// <summary>
        /// Clears the buffers.
        /// </summary>
        public void Clear()
        {
            this.msgSession.Clear();
        }

        /// <summary>
        /// Reads up to the value.
        /// </summary>
        /// <param name="value">The string to read until.</param>
        /// <returns>The string value read without the ending value.</returns>
        public string ReadTo(string value)
        {
            return StreamExtensions.ReadTo(this, value, Encoding.ASCII);
        }

        /// <summary>
        /// Writes the string.
        /// </summary>
        /// <param name="value">The string value to write.</param>
        public void WriteString(string value)
        {
            StreamExtensions.WriteString(this, value, Encoding.ASCII);
        }

        #region IDisposable
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.IO.Stream"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !this.Disposed)
            {
                this.visaSession.Close();
                this.visaSession = null;
                this.msgSession = null;
                this.Disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion

        private IVisaSession visaSession;
        private IMessage msgSession;
    }
}
