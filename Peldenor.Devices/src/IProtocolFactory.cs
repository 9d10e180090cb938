namespace Peldenor.Devices
{
    /// <summary>
    /// Defines the interface for a factory that can create different protocol types for communicating with a physical device.
    /// </summary>
    /// <typeparam name="T">The type of protocol to create.</typeparam>
    public interface IProtocolFactory<out T> where T : IProtocol
    {
        /// <summary>
        /// Initializes an instance of type T.
        /// </summary>
        /// <param name="resourceName">The name of the serial resource to use for communications.</param>
        /// <param name="driverOptions">Extra options to pass to the driver such as BaudRate etc. These will be serial Attributes of the VISA driver.</param>
        /// <returns>An instance of type T.</returns>
        T InitializeProtocol(string resourceName, string driverOptions);
    }
}
