/*
 * Managed COM declaration of the VISA serial session interface. It adds line settings, a byte
 * count and a buffer flush to IVisaSession.
 */
using System;
using System.Runtime.InteropServices;


namespace Ivi.Visa.Interop
{
    /// <summary>
    /// This is a managed definition of the ISerial interop interface.
    /// </summary>
    [ComImport, Guid("DB8CBF0C-D6D3-11D4-AA51-00A024EE30BD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISerial : IVisaSession
    {
        /// <summary>
        /// The interface is IUnknown-based, so calls bind by slot order, and these members must
        /// stay in this order.
        /// </summary>
        [DispId(1610743809)]
        int BaudRate { get; set; }

        short DataBits { get; set; }

        SerialParity Parity { get; set; }

        SerialStopBits StopBits { get; set; }

        SerialFlowControl FlowControl { get; set; }

        int BytesAvailable { get; }

        void Flush(BufferMask mask, bool discard);
    }
}
