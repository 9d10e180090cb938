/*
 * Owns one native device handle and closes it through FT_Close when the handle is released. It
 * starts with a zero handle that it owns. Both zero and -1 are treated as invalid, so only a
 * handle stored later is ever closed.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldenor.Devices.IO.Ftd2xx
{
    /// <summary>
    /// Safe handle used to ensure proper release of an FTDI device handle by the garbage collector.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class SafeFtdiHandle : SafeHandle
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SafeFtdiHandle"/> class.
        /// </summary>
        public SafeFtdiHandle()
            : base(IntPtr.Zero, true)
        {
        }
        #endregion Constructors

        #region Overridden operations
        /// <summary>
        /// Both IntPtr zero and -1 count as invalid. SafeHandle skips ReleaseHandle for invalid
        /// handles, so neither value is ever passed to FT_Close.
        /// </summary>
        public override bool IsInvalid
        {
            [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
            [System.Runtime.ConstrainedExecution.PrePrepareMethod]
            get { return (this.handle == (IntPtr)0) || (this.handle == (IntPtr)(-1)); }
        }

        [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, UnmanagedCode = true)]
        protected override bool ReleaseHandle()
        {
            // Release succeeds only when FT_Close returns FTStatus.Ok. Any other status makes this
            // return false, which tells the SafeHandle machinery that release failed.
            bool returnValue = NativeMethods.FT_Close(this.handle) == FTStatus.Ok;
            return returnValue;
        }
        #endregion Overridden operations
    }
}
