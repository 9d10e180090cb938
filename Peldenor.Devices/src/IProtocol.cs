using System;

namespace Peldenor.Devices
{
    /// <summary>
    /// Defines a protocol used to communicate with a physical device.
    /// </summary>
    public interface IProtocol : IDisposable
    {
    }
}
