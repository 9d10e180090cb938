/*
 * Lets a WPF window refuse to close through the attached bool CanCloseWindow. The first change of
 * the property on a Window creates one hook object for it and keeps it in a static dictionary. The
 * hook greys or re-enables one system-menu item and watches the window's messages, marking
 * WM_CLOSE handled while the property is false. The window's Closed event removes the dictionary
 * entry and re-enables the item. If the property changes before the window has a native handle,
 * the hook waits for SourceInitialized and applies the current value then.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;

namespace Peldenor.Cake.Desktop
{
    public static class WindowTitleBar
    {
        /// <summary>
        /// The default is true, and WPF calls the changed callback only when the value really
        /// changes, so a window that never sets false gets no hook and closes normally.
        /// </summary>
        public static readonly DependencyProperty CanCloseWindowProperty =
            DependencyProperty.RegisterAttached("CanCloseWindow", typeof(bool), typeof(WindowTitleBar),
                                                new PropertyMetadata(true, CanCloseWindowProperty_Changed));

        public static bool GetCanCloseWindow(Window target)
        {
            return (bool)target.GetValue(CanCloseWindowProperty);
        }

        public static void SetCanCloseWindow(Window target, bool value)
        {
            target.SetValue(CanCloseWindowProperty, value);
        }

        static void CanCloseWindowProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            if (window != null)
            {
                WindowHook hook;
                // Each window gets one hook. Closed is subscribed only when that hook is created,
                // so later changes reuse it and never attach a second handler.
                if (!associations.TryGetValue(window, out hook))
                {
                    hook = new WindowHook(window);
                    associations.Add(window, hook);
                    window.Closed += Window_Closed;
                }
                // Only a true value re-enables; false disables.
                if ((e.NewValue != null) && ((bool)e.NewValue))
                {
                    hook.EnableClose();
                }
                else
                {
                    hook.DisableClose();
                }
            }
        }

        static void Window_Closed(object sender, EventArgs e)
        {
            Window window = (Window)sender;
            // Unsubscribing and removing the entry let the static dictionary drop its reference to
            // the closed window.
            window.Closed -= Window_Closed;
            WindowHook hook;
            if (associations.TryGetValue(window, out hook))
            {
                associations.Remove(window);
                hook.Cleanup();
            }
        }

        /// <summary>
        /// Keyed by window. An entry lives from the window's first property change until its Closed
        /// event.
        /// </summary>
        static Dictionary<Window, WindowHook> associations = new Dictionary<Window, WindowHook>();

        class WindowHook
        {
            private Window window;
            private HwndSource hwndSource;

            public WindowHook(Window window)
            {
                this.window = window;
                // A window that has not been shown yet has no HwndSource, so the message hook is
                // attached later from SourceInitialized.
                hwndSource = PresentationSource.FromVisual(window) as HwndSource;
                if (hwndSource != null)
                {
                    hwndSource.AddHook(HWndSource_Hook);
                }
                else
                {
                    window.SourceInitialized += Window_SourceInitialized;
                }
            }

            private void Window_SourceInitialized(object sender, EventArgs e)
            {
                window.SourceInitialized -= Window_SourceInitialized;
                hwndSource = PresentationSource.FromVisual(window) as HwndSource;
                if (hwndSource != null)
                {
                    hwndSource.AddHook(HWndSource_Hook);
                    // A DisableClose made before the handle existed did nothing, because
                    // hwndSource was still null, so the current value is applied here.
                    if (!WindowTitleBar.GetCanCloseWindow(window))
                    {
                        DisableClose();
                    }
                }
            }

            public void DisableClose()
            {
                if (hwndSource != null)
                {
                    IntPtr hmenu = NativeMethods.GetSystemMenu(hwndSource.Handle, false);
                    if (hmenu != IntPtr.Zero)
                    {
                        // Greys the system-menu item with command id 0xF060. The greying alone
                        // does not block WM_CLOSE; HWndSource_Hook does that.
                        NativeMethods.EnableMenuItem(hmenu, 0xF060, NativeMethods.MF_BYCOMMAND | NativeMethods.MF_GRAYED);
                    }
                }
            }

            public void EnableClose()
            {
                if (hwndSource != null)
                {
                    IntPtr hmenu = NativeMethods.GetSystemMenu(hwndSource.Handle, false);
                    if (hmenu != IntPtr.Zero)
                    {
                        NativeMethods.EnableMenuItem(hmenu, 0xF060, NativeMethods.MF_BYCOMMAND | NativeMethods.MF_ENABLED);
                    }
                }
            }

            public void Cleanup()
            {
                // Only the menu item is re-enabled; the message hook itself stays attached to the
                // source.
                EnableClose();
            }

            IntPtr HWndSource_Hook(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
            {
                if (msg == NativeMethods.WM_CLOSE)
                {
                    // Setting handled keeps WPF from processing WM_CLOSE further, so the window
                    // stays open. When closing is allowed, handled is false and the message passes
                    // on.
                    handled = !WindowTitleBar.GetCanCloseWindow(window);
                }
                return IntPtr.Zero;
            }
        }
    }
}
