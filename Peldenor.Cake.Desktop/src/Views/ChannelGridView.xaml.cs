/*
 * Handles mouse input for the channel grid: clicking an image opens its context menu, and the tare
 * button tells a quick click from a one-second hold. A press starts a one-shot timer for that
 * button. A release before it fires disposes the timer and runs the item's set-tare command. A
 * timer that fires runs clear-tare on the UI thread and raises a flag, so the next release skips
 * setting the tare.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldenor.Cake.Desktop.ViewModels;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for ChannelGridView.xaml
    /// </summary>
    public partial class ChannelGridView : UserControl
    {
        /// <summary>
        /// Set by the timer callback after a hold cleared the tare; the next mouse-up reads and
        /// resets it so that release does not also set the tare.
        /// </summary>
        private bool clearedTare = false;
        private static readonly TimeSpan clearTareHoldTime = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Keyed by the pressed button, so each button has at most one pending hold timer.
        /// </summary>
        private Dictionary<object, Timer> tareButtonTimers = new Dictionary<object, Timer>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ChannelGridView()
        {
            InitializeComponent();
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                var contextMenu = fe.ContextMenu;
                if (contextMenu != null)
                {
                    contextMenu.PlacementTarget = fe;
                    contextMenu.IsOpen = true;
                }
            }
        }

        private void TareButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // start a timer to check if the button is held for the hold time
            // and if so, clear the tare
            Timer old;
            // A second press before release replaces the pending timer for that button instead of
            // leaving two running.
            if (tareButtonTimers.TryGetValue(sender, out old))
            {
                old.Dispose();
            }
            // A period of -1 ms turns off repeating, so the callback fires once, one second after
            // the press, with the button as its state.
            Timer t = new Timer(TareButtonTimer_Callback, sender, clearTareHoldTime, TimeSpan.FromMilliseconds(-1));
            tareButtonTimers[sender] = t;
        }

        private void TareButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // stop the timer
            Timer t;
            if (tareButtonTimers.TryGetValue(sender, out t))
            {
                // Disposing the timer before the hold time elapses cancels the hold, so a quick
                // click only sets the tare.
                t.Dispose();
                tareButtonTimers.Remove(sender);
            }

            // check whether the button was held and we cleared the tare
            if (clearedTare)
            {
                // reset flag
                clearedTare = false;
            }
            else
            {
                // the user just clicked the button so set the tare
                var fe = sender as FrameworkElement;
                if (fe != null)
                {
                    ChannelGridViewModel.ChannelGridItemViewModel channelViewModel = fe.DataContext as ChannelGridViewModel.ChannelGridItemViewModel;
                    if (channelViewModel != null)
                    {
                        if (channelViewModel.SetTareCommand.CanExecute(null))
                        {
                            channelViewModel.SetTareCommand.Execute(null);
                        }
                    }
                }
            }
        }

        private void TareButtonTimer_Callback(object state)
        {
            var fe = state as FrameworkElement;
            if (fe != null)
            {
                // Timer callbacks run on a thread-pool thread, so reading DataContext and running
                // the command are sent to the UI thread.
                this.Dispatcher.Invoke((Action<FrameworkElement>)(e =>
                {
                    ChannelGridViewModel.ChannelGridItemViewModel channelViewModel = fe.DataContext as ChannelGridViewModel.ChannelGridItemViewModel;
                    if (channelViewModel != null)
                    {
                        if (channelViewModel.ClearTareCommand.CanExecute(null))
                        {
                            channelViewModel.ClearTareCommand.Execute(null);
                            clearedTare = true;
                        }
                    }
                }), fe);
            }
        }


    }
}
