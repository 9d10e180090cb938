/*
 * Gathers Win32 P/Invoke declarations and flag values for window activation and restore,
 * system-menu item state, keeping the system awake and resolving known folder paths.
 * GetKnownFolderPath is the one wrapper that turns a native result into a managed string and frees
 * the native buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldenor.Cake.Desktop
{
    internal static class NativeMethods
    {
        #region Constants
        /// <summary>
        /// MF_BYCOMMAND and MF_ENABLED are both zero, so MF_BYCOMMAND | MF_GRAYED equals 1 and
        /// MF_BYCOMMAND | MF_ENABLED equals 0; the item is named by command ID in both cases.
        /// </summary>
        internal const uint MF_BYCOMMAND = 0x00000000;
        internal const uint MF_GRAYED = 0x00000001;
        internal const uint MF_ENABLED = 0x00000000;
        internal const int WM_CLOSE = 0x0010;

        /// <summary>
        /// ES_CONTINUOUS keeps the requested state in effect until the next call that includes
        /// ES_CONTINUOUS, instead of resetting the idle timer once.
        /// </summary>
        internal const uint ES_CONTINUOUS = 0x80000000;
        internal const uint ES_SYSTEM_REQUIRED = 0x00000001;

        /// <summary>
        /// FOLDERID_Downloads, the user's Downloads folder.
        /// </summary>
        internal static readonly Guid KnownFolderDownloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");
        #endregion Constants

        internal enum ShowWindowConstants
        {
            /// <summary>
            /// 9 is SW_RESTORE, which restores a minimized window to its earlier size and position.
            /// </summary>
            Restore = 9
        }

        #region User32 methods

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetSystemMenu(
            IntPtr hWnd,
            bool bRevert);

        [DllImport("user32.dll")]
        internal static extern bool EnableMenuItem(
            IntPtr hMenu,
            uint uIDEnableItem,
            uint uEnable);
        #endregion User32 methods

        #region Kernel32 methods

        [DllImport("kernel32.dll")]
        internal static extern uint SetThreadExecutionState(uint esFlags);

        /// <summary>
        /// Keeps the system from sleeping while charting or logging runs, until
        /// ReleaseSystemIdleTimers.
        /// </summary>
        internal static void KeepSystemActive()
        {
            SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED);
        }

        /// <summary>
        /// Lets the system sleep again on its idle timers.
        /// </summary>
        internal static void ReleaseSystemIdleTimers()
        {
            // ES_CONTINUOUS without ES_SYSTEM_REQUIRED clears the requirement that
            // KeepSystemActive set.
            SetThreadExecutionState(ES_CONTINUOUS);
        }
        #endregion Kernel32 methods

        #region Shell32 methods

        [DllImport("shell32.dll")]
        internal static extern int SHGetKnownFolderPath(
            [MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
            uint dwFlags,
            IntPtr hToken,
            out IntPtr ppszPath);

        internal static string GetKnownFolderPath(Guid knownFolderId)
        {
            IntPtr path;
            // The HRESULT is checked before the try, so on failure an exception is thrown and
            // nothing is freed. Flags 0 and a zero token ask for the current user's folder.
            Marshal.ThrowExceptionForHR(SHGetKnownFolderPath(knownFolderId, 0, IntPtr.Zero, out path));
            try
            {
                return Marshal.PtrToStringUni(path);
            }
            finally
            {
                // The shell allocates the string with the COM task allocator, so it is freed here
                // after copying, even if the copy throws.
                Marshal.FreeCoTaskMem(path);
            }
        }
        #endregion Shell32 methods
    }
}
