namespace Peldenor.Devices
{
    using Peldenor.Devices.IO;

    /// <summary>
    /// Defines an interface for a factory that can create protocol instances for a stream communcation.
    /// </summary>
    public interface IStreamProtocolFactory<out T> : IProtocolFactory<T>
        where T : IStreamProtocol
    {
        /// <summary>
        /// Gets or sets the serial stream configuration.
        /// </summary>
        /// <value>
        /// The serial stream configuration.
        /// </value>
        SerialStreamConfiguration SerialStreamConfiguration { get; set; }
    }
}
