/*
 * Lets a Windows Forms common dialog be shown modally over a WPF window by wrapping the window in
 * an IWin32Window whose handle comes from WindowInteropHelper.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Peldenor.Cake.Desktop
{
    public static class WinFormsDialogExtensions
    {
        public static DialogResult ShowDialog(this CommonDialog dialog, Window owner)
        {
            // With no owner, the parameterless overload is used.
            if (owner == null)
            {
                return dialog.ShowDialog();
            }

            return dialog.ShowDialog(new Wpf32Window(owner));
        }

        internal class Wpf32Window : System.Windows.Forms.IWin32Window
        {
            private Window window;
            private WindowInteropHelper helper;

            public Wpf32Window(Window window)
            {
                this.window = window;
                this.helper = new WindowInteropHelper(this.window);
            }

            IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                // The handle is read from the helper each time it is requested, not captured when
                // the wrapper is built.
                get { return helper.Handle; }
            }
        }
    }
}
