using System;
using System.Runtime.InteropServices;


namespace Ivi.Visa.Interop
{
    /// <summary>
    /// This is a managed definition of the IVisaSession interop interface.
    /// </summary>
    [ComImport, Guid("DB8CBF03-D6D3-11D4-AA51-00A024EE30BD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVisaSession
    {
        int Timeout { get; set; }

        void Close();
    }

    /// <summary>
    /// This is a managed definition of the IMessage interop interface.
    /// </summary>
    [ComImport, Guid("DB8CBF05-D6D3-11D4-AA51-00A024EE30BD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMessage : IVisaSession
    {
        void Clear();

        byte[] Read(int count);

        int Write(ref byte[] buffer, int count);
    }

    /// <summary>
    /// This is a managed definition of the IResourceManager3 interop interface.
    /// </summary>
    [ComImport, Guid("DB8CBF20-D6D3-11D4-AA51-00A024EE30BD"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IResourceManager3
    {
        short SpecVersion { get; }

        string[] FindRsrc(string expression);

        IVisaSession Open(string resourceName, AccessMode mode, int openTimeout, string optionString);
    }

    /// <summary>
    /// This is a managed definition of the ResourceManager interop coclass.
    /// </summary>
    [ComImport, Guid("DB8CBF20-D6D3-11D4-AA51-00A024EE30BD"), CoClass(typeof(ResourceManagerClass))]
    public interface ResourceManager : IResourceManager3
    {
    }

    [ComImport, Guid("DB8CBF1C-D6D3-11D4-AA51-00A024EE30BD"), ClassInterface(ClassInterfaceType.None)]
    public class ResourceManagerClass
    {
    }

    public enum AccessMode
    {
        NO_LOCK = 0
    }

    public enum BufferMask
    {
        IO_IN_AND_OUT_BUFS = 0x30
    }

    public enum SerialParity
    {
        ASRL_PAR_NONE = 0,
        ASRL_PAR_ODD = 1,
        ASRL_PAR_EVEN = 2,
        ASRL_PAR_MARK = 3,
        ASRL_PAR_SPACE = 4
    }

    public enum SerialStopBits
    {
        ASRL_STOP_ONE = 10,
        ASRL_STOP_ONE5 = 15,
        ASRL_STOP_TWO = 20
    }

    public enum SerialFlowControl
    {
        ASRL_FLOW_NONE = 0,
        ASRL_FLOW_XON_XOFF = 1,
        ASRL_FLOW_RTS_CTS = 2,
        ASRL_FLOW_RTS_CTS_AND_XON_XOFF = 3
    }
}
