using System;
using System.Linq;

namespace Peldenor.Devices
{
    using System.IO;

    using Peldenor.Devices.IO;

    /// <summary>
    ///    Builds an instance of an object derived from <see cref="IStreamProtocol"/>.
    /// </summary>
    /// <typeparam name="T">The type of <see cref="IStreamProtocol"/> class used for protocol 
    /// communication over a stream.</typeparam>
    public class StreamProtocolFactory<T> : IStreamProtocolFactory<T>
        where T : class, IStreamProtocol
    {
        #region IProtocolFactory<T> Members

        /// <summary>
        /// Gets or sets the serial stream configuration.
        /// </summary>
        /// <value>
        /// The serial stream configuration.
        /// </value>
        public SerialStreamConfiguration SerialStreamConfiguration { get; set; }

        /// <summary>
        /// Initializes an instance of type T.
        /// </summary>
        /// <param name="resourceName">The name of the resource to use for communications.</param>
        /// <param name="driverOptions">Extra options to pass to the driver such as BaudRate etc. These will be serial Attributes of the VISA driver.</param>
        /// <returns>An instance of type <see cref="T"/>.</returns>
        public T InitializeProtocol(string resourceName, string driverOptions)
        {
            var stream = StreamFactory.InitializeStream(resourceName, driverOptions, this.SerialStreamConfiguration);
            return this.InitializeStreamProtocol(stream);
        }

        /// <summary>
        /// Initializes the T using the specified stream.
        /// </summary>
        /// <param name="stream">The stream to use for protocol communications.</param>
        /// <returns>An instance of type <see cref="T"/>.</returns>
        public virtual T InitializeStreamProtocol(Stream stream)
        {
            Type type = typeof(T);
            return Activator.CreateInstance(type, new object[] { stream }) as T;
        } 

        #endregion
    }
}
