using System;
using System.IO;

namespace Peldenor.Devices
{
    /// <summary>
    /// Base class for device protocols that communicate over a stream.
    /// </summary>
    public abstract class StreamProtocolBase : IStreamProtocol
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamProtocolBase"/> class.
        /// </summary>
        /// <param name="stream">The stream used to communicate with the device.</param>
        protected StreamProtocolBase(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            Stream = stream;
        }

        /// <summary>
        /// Gets the stream used to communicate with the device.
        /// </summary>
        public Stream Stream { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Stream.Dispose();
        }
    }
}
