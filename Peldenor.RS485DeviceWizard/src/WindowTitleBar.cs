/*
 * Provides two attached properties that bind ICommands to a window's title bar. CloseWindowCommand
 * controls the Close button and WM_CLOSE, and WindowHelpCommand switches the context-help button
 * on or off and handles its click. Setting either property on a Window lazily creates one
 * WindowHook per window, kept in a static dictionary. The hook subscribes to the command's
 * CanExecuteChanged and grays or restores the system menu item and extended style through
 * NativeMethods. It also intercepts window messages so that closing is vetoed when the command
 * cannot execute, and it detaches itself when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace Peldenor.RS485DeviceWizard
{
    public static class WindowTitleBar
    {
        #region WindowHook

        /// <summary>
        /// Holds the state for one window; each of its native calls does nothing until an
        /// HwndSource is available.
        /// </summary>
        private class WindowHook
        {
            private Window window;
            private HwndSource hwndSource;
            
            private ICommand closeCommand;
            private ICommand windowHelpCommand;

            public WindowHook(Window window)
            {
                this.window = window;
                this.window.Closed += this.Window_Closed;
                // FromVisual yields no HwndSource before the window has a native handle, e.g. when
                // the property is set from XAML during construction, so hooking is deferred to
                // Loaded.
                this.hwndSource = PresentationSource.FromVisual(window) as HwndSource;

                if (this.hwndSource != null)
                {
                    this.hwndSource.AddHook(this.HWndSource_Hook);
                }
                else
                {
                    // We need to handle the loaded event so we can get to our window handle
                    // after the window has been instantiated
                    this.window.Loaded += (s, e) =>
                    {
                        this.hwndSource = PresentationSource.FromVisual(window) as HwndSource;

                        if (this.hwndSource != null)
                        {
                            // Earlier command assignments ran while hwndSource was null and
                            // changed nothing, so the current command states are applied here
                            // before hooking.
                            this.UpdateCloseButtonFromCommand();
                            this.UpdateHelpButtonFromCommand();
                            this.hwndSource.AddHook(this.HWndSource_Hook);
                        }
                    };
                }
            }

            public ICommand CloseCommand
            {
                get
                {
                    return this.closeCommand;
                }

                set
                {
                    // Moves the CanExecuteChanged subscription from the old command to the new
                    // one, then applies the new state at once; assigning null enables Close again.
                    if (this.CloseCommand != value)
                    {
                        if (this.CloseCommand != null)
                        {
                            this.CloseCommand.CanExecuteChanged -= this.CloseCommandCanExecuteChanged;
                        }

                        this.closeCommand = value;

                        if (this.CloseCommand != null)
                        {
                            this.CloseCommand.CanExecuteChanged += this.CloseCommandCanExecuteChanged;
                        }

                        this.UpdateCloseButtonFromCommand();
                    }
                }
            }

            public ICommand WindowHelpCommand
            {
                get
                {
                    return this.windowHelpCommand;
                }

                set
                {
                    if (this.WindowHelpCommand != value)
                    {
                        if (this.WindowHelpCommand != null)
                        {
                            this.WindowHelpCommand.CanExecuteChanged -= this.WindowHelpCanExecuteChanged;
                        }

                        this.windowHelpCommand = value;

                        if (this.WindowHelpCommand != null)
                        {
                            this.WindowHelpCommand.CanExecuteChanged += this.WindowHelpCanExecuteChanged;
                        }

                        this.UpdateHelpButtonFromCommand();
                    }
                }
            }

            public void CloseCommandCanExecuteChanged(object sender, EventArgs e)
            {
                this.UpdateCloseButtonFromCommand();
            }

            public void WindowHelpCanExecuteChanged(object sender, EventArgs e)
            {
                this.UpdateHelpButtonFromCommand();
            }

            /// <summary>
            /// Detaches from both commands and drops the dictionary entry, since the static
            /// dictionary would otherwise keep the closed window and its commands alive.
            /// </summary>
            private void Window_Closed(object sender, EventArgs e)
            {
                this.window.Closed -= this.Window_Closed;

                if (this.closeCommand != null)
                {
                    this.closeCommand.CanExecuteChanged -= this.CloseCommandCanExecuteChanged;
                    this.closeCommand = null;
                }

                if (this.windowHelpCommand != null)
                {
                    this.windowHelpCommand.CanExecuteChanged -= this.WindowHelpCanExecuteChanged;
                    this.windowHelpCommand = null;
                }

                WindowTitleBar.associations.Remove(this.window);
            }

            public void DisableClose()
            {
                if (this.hwndSource != null)
                {
                    IntPtr menu = NativeMethods.GetSystemMenu(this.hwndSource.Handle, false);
                    if (menu != IntPtr.Zero)
                    {
                        // 0xF060 and 1 equal NativeMethods.SC_CLOSE and MF_GRAYED; because
                        // MF_BYCOMMAND is zero, this grays the Close entry of the system menu,
                        // which also disables the title bar close button.
                        NativeMethods.EnableMenuItem(menu, 0xF060, 1);
                    }
                }
            }

            public void EnableClose()
            {
                if (this.hwndSource != null)
                {
                    IntPtr menu = NativeMethods.GetSystemMenu(this.hwndSource.Handle, false);
                    if (menu != IntPtr.Zero)
                    {
                        // Flag 0 is MF_ENABLED combined with MF_BYCOMMAND, which restores the
                        // Close entry.
                        NativeMethods.EnableMenuItem(menu, 0xF060, 0);
                    }
                }
            }

            public void DisableHelp()
            {
                if (this.hwndSource != null)
                {
                    // -20 and 0x0400 equal GWL_EXSTYLE and WS_EX_CONTEXTHELP; the
                    // read-modify-write clears only that bit and keeps the other extended styles.
                    uint exstyle = NativeMethods.GetWindowLong(this.hwndSource.Handle, -20);
                    exstyle &= ~0x0400u;
                    NativeMethods.SetWindowLong(this.hwndSource.Handle, -20, (uint)exstyle);
                }
            }

            public void EnableHelp()
            {
                if (this.hwndSource != null)
                {
                    uint exstyle = NativeMethods.GetWindowLong(this.hwndSource.Handle, -20);
                    // Sets only the context-help bit, e.g. an extended style of 0x100 becomes
                    // 0x500.
                    exstyle |= 0x0400u;
                    NativeMethods.SetWindowLong(this.hwndSource.Handle, -20, (uint)exstyle);
                }
            }

            public void Cleanup()
            {
                this.EnableClose();
            }

            /// <summary>
            /// Only a CanExecute(null) result of false disables Close; with no command, or a true
            /// result, the button is enabled.
            /// </summary>
            private void UpdateCloseButtonFromCommand()
            {
                if (this.CloseCommand != null)
                {
                    if (!this.CloseCommand.CanExecute(null))
                    {
                        this.DisableClose();
                        return;
                    }
                }

                this.EnableClose();
            }

            /// <summary>
            /// Same rule as for Close, so a window hooked only for its close command still receives
            /// the help style when this runs, e.g. from the Loaded handler.
            /// </summary>
            private void UpdateHelpButtonFromCommand()
            {
                if (this.WindowHelpCommand != null)
                {
                    if (!this.WindowHelpCommand.CanExecute(null))
                    {
                        this.DisableHelp();
                        return;
                    }
                }

                this.EnableHelp();
            }

            private IntPtr HWndSource_Hook(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
            {
                // Reads the attached property rather than the cached field. It then either
                // swallows WM_CLOSE by setting handled, which keeps the window open, or runs the
                // command and leaves handled false so normal close handling continues.
                if (msg == 0x0010) // WM_CLOSE
                {
                    // Get the close window command, given us a chance to CanExecute
                    ICommand command = WindowTitleBar.GetCloseWindowCommand(this.window);

                    if (command != null)
                    {
                        if (!command.CanExecute(null))
                        {
                            handled = true;
                        }
                        else
                        {
                            command.Execute(null);
                        }
                    }
                }
                else if (msg == 0x0112) // WM_SYSCOMMAND
                {
                    // The system uses the low four bits of wParam, so they are masked off before
                    // comparing with SC_CONTEXTHELP (0xF180).
                    int command = wparam.ToInt32() & 0xFFF0;
                    if (command == 0xF180) // SC_CONTEXTHELP
                    {
                        ICommand hcommand = WindowTitleBar.GetWindowHelpCommand(this.window);
                        if (hcommand != null)
                        {
                            if (hcommand.CanExecute(null))
                                hcommand.Execute(null);

                            // Whenever a help command is set, the message is consumed, even when
                            // CanExecute is false, so the default context-help mode never starts;
                            // without a command it passes through.
                            handled = true;
                        }
                    }
                }

                // The return value is zero either way; only handled decides whether the window
                // procedure continues.
                return IntPtr.Zero;
            }
        }

        #endregion

        public static ICommand GetCloseWindowCommand(Window target)
        {
            return (ICommand)target.GetValue(CloseWindowCommandProperty);
        }

        public static void SetCloseWindowCommand(Window target, ICommand value)
        {
            target.SetValue(CloseWindowCommandProperty, value);
        }

        public static ICommand GetWindowHelpCommand(Window target)
        {
            return (ICommand)target.GetValue(WindowHelpCommandProperty);
        }

        public static void SetWindowHelpCommand(Window target, ICommand value)
        {
            target.SetValue(WindowHelpCommandProperty, value);
        }

        /// <summary>
        /// Keyed by window; the property-changed callbacks add entries and WindowHook.Window_Closed
        /// removes them.
        /// </summary>
        private static Dictionary<Window, WindowHook> associations = new Dictionary<Window, WindowHook>();

        /// <summary>
        /// Its change callback creates or updates the window's hook; the default of null leaves a
        /// window without a hook until a value is set.
        /// </summary>
        public static readonly DependencyProperty CloseWindowCommandProperty = 
            DependencyProperty.RegisterAttached("CloseWindowCommand", typeof(ICommand), typeof(WindowTitleBar), 
            new PropertyMetadata(null, CloseWindowCommandProperty_Changed));

        private static void CloseWindowCommandProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not Windows are ignored, so the property has an effect only on
            // Window instances.
            Window window = d as Window;

            if (window != null)
            {
                WindowHook hook;
                // Whichever of the two properties is set first on a window creates its hook; the
                // other reuses it.
                if (!associations.TryGetValue(window, out hook))
                {
                    hook = new WindowHook(window);
                    associations.Add(window, hook);
                }

                ICommand command = e.NewValue as ICommand;
                // Setting the property back to null keeps the hook but unsubscribes from the old
                // command and enables Close again.
                hook.CloseCommand = command;
            }
        }

        public static readonly DependencyProperty WindowHelpCommandProperty =
            DependencyProperty.RegisterAttached("WindowHelpCommand", typeof(ICommand), typeof(WindowTitleBar),
            new PropertyMetadata(null, WindowHelpCommandProperty_Changed));

        private static void WindowHelpCommandProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;

            if (window != null)
            {
                WindowHook hook;
                if (!associations.TryGetValue(window, out hook))
                {
                    hook = new WindowHook(window);
                    associations.Add(window, hook);
                }

                ICommand command = e.NewValue as ICommand;
                // Assigning null enables the help style, since UpdateHelpButtonFromCommand treats
                // a missing command like one that can execute.
                hook.WindowHelpCommand = command;
            }
        }
    }
}
