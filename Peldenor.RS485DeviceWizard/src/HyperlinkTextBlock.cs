/*
 * Attached properties that turn a TextBlock into a single clickable hyperlink whose text, tooltip,
 * command and target all come from values attached to that same TextBlock. Setting Href, Command
 * or Text runs SetupHyperlink, which finds or creates a Hyperlink wrapping a Run. It then binds
 * Run.Text, ToolTip, Command and NavigateUri back to the four attached properties. Because these
 * bindings follow later value changes, later calls only rebind the same elements. Title has no
 * change callback, so setting Title alone never builds the hyperlink.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

namespace Peldenor.RS485DeviceWizard
{
    public static class HyperlinkTextBlock
    {

        /// <summary>
        /// Shared callback for Href, Command and Text. The cast means these properties work only on
        /// a TextBlock; on any other element it throws InvalidCastException.
        /// </summary>
        static void HyperlinkTextBlockProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SetupHyperlink((TextBlock)d);
        }


        /// <summary>
        /// Defaults to an empty string, so unlike Text and Command it does not start as null.
        /// </summary>
        public static readonly DependencyProperty HrefProperty = DependencyProperty.RegisterAttached("Href", typeof(string), typeof(HyperlinkTextBlock), new FrameworkPropertyMetadata(String.Empty, HyperlinkTextBlockProperty_Changed));
        public static void SetHref(TextBlock target, string href)
        {
            target.SetValue(HrefProperty, href);
        }
        public static string GetHref(TextBlock target)
        {
            return (string)target.GetValue(HrefProperty);
        }


        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(HyperlinkTextBlock), new FrameworkPropertyMetadata(HyperlinkTextBlockProperty_Changed));
        public static void SetText(TextBlock target, string text)
        {
            target.SetValue(TextProperty, text);
        }
        public static string GetText(TextBlock target)
        {
            return (string)target.GetValue(TextProperty);
        }


        public static readonly DependencyProperty TitleProperty = DependencyProperty.RegisterAttached("Title", typeof(string), typeof(HyperlinkTextBlock));
        public static void SetCommand(TextBlock target, ICommand title)
        {
            target.SetValue(CommandProperty, title);
        }
        public static ICommand GetCommand(TextBlock target)
        {
            return (ICommand)target.GetValue(CommandProperty);
        }


        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(HyperlinkTextBlock), new FrameworkPropertyMetadata(HyperlinkTextBlockProperty_Changed));
        public static void SetTitle(TextBlock target, string title)
        {
            target.SetValue(TitleProperty, title);
        }
        public static string GetTitle(TextBlock target)
        {
            return (string)target.GetValue(TitleProperty);
        }


        private static void SetupHyperlink(TextBlock target)
        {
            // The existing hyperlink is reused only when the first inline is a Hyperlink whose own
            // first inline is a Run. Anything else, including an empty TextBlock, gets a fresh
            // Hyperlink(Run).
            Hyperlink hyperlink = target.Inlines.FirstInline as Hyperlink;
            Run run = (hyperlink != null) ? hyperlink.Inlines.FirstInline as Run : null;
            if (hyperlink == null || run == null)
            {
                run = new Run();
                hyperlink = new Hyperlink(run);
            }

            run.SetBinding(Run.TextProperty, new Binding()
            {
                Path = new PropertyPath(TextProperty),
                Source = target,
            });

            hyperlink.SetBinding(Hyperlink.ToolTipProperty, new Binding()
            {
                Path = new PropertyPath(TitleProperty),
                Source = target,
            });

            hyperlink.SetBinding(Hyperlink.CommandProperty, new Binding()
                {
                    Path = new PropertyPath(CommandProperty),
                    Source = target,
                });

            hyperlink.SetBinding(Hyperlink.NavigateUriProperty, new Binding()
            {
                Path = new PropertyPath(HrefProperty),
                Source = target,
            });

            // Clearing first drops any other inlines and detaches a reused hyperlink, so
            // afterwards the TextBlock holds exactly one inline: the hyperlink.
            target.Inlines.Clear();
            target.Inlines.Add(hyperlink);

        }
    }
}
