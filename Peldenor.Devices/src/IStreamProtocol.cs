namespace Peldenor.Devices
{
    using System.IO;

    /// <summary>
    /// Interface for device protocol that uses a stream.
    /// </summary>
    public interface IStreamProtocol : IProtocol
    {
        /// <summary>
        /// Gets the stream.
        /// </summary>
        /// <value>The stream.</value>
        Stream Stream { get; }
    }
}
