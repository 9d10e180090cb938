using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Peldenor.RS485DeviceWizard
{
    // Using this SafeHandle class ensures that if there's an unforeseen error that causes an exception prior to releasing resources,
    // the file handle is guaranteed to be released.
    // More info here: http://www.viva64.com/en/a/0023 (search on 'safehandle')
    // and here: http://msdn.microsoft.com/en-us/library/system.runtime.interopservices.handleref.aspx
    internal class SafeFtdiHandle : SafeHandle
    {
        public SafeFtdiHandle()
            : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid
        {
            get
            {
                return handle == IntPtr.Zero || (long)handle == -1;
            }
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.FT_Close(this.handle) == FTStatus.Ok;
        }
    }
}
