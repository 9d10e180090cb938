/*
 * Provides an attached boolean for TextBox that, when true, pushes the box's current Text into its
 * binding source whenever the Return key is released. The change callback attaches or detaches the
 * KeyUp handler, and the handler calls UpdateSource on the Text binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Peldenor.Cake.Desktop
{
    public static class UpdateBindingSourceOnEnterUp
    {
        public static readonly DependencyProperty ShouldUpdateOnEnterUpProperty =
            DependencyProperty.RegisterAttached("ShouldUpdateOnEnterUp", typeof(bool), typeof(UpdateBindingSourceOnEnterUp),
                                                new PropertyMetadata(ShouldUpdateOnEnterUpProperty_Changed));

        public static bool GetShouldUpdateOnEnterUp(TextBox target)
        {
            return (bool)target.GetValue(ShouldUpdateOnEnterUpProperty);
        }

        public static void SetShouldUpdateOnEnterUp(TextBox target, bool value)
        {
            target.SetValue(ShouldUpdateOnEnterUpProperty, value);
        }

        static void ShouldUpdateOnEnterUpProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox != null)
            {
                bool oldValue = (bool)e.OldValue;
                bool newValue = (bool)e.NewValue;

                // The handler is added only on a false-to-true change and removed only on a
                // true-to-false change, so setting the same value again never subscribes twice.
                // Elements that are not TextBox are ignored.
                if (newValue && !oldValue)
                {
                    textBox.KeyUp += TextBox_KeyUp;
                }
                else if (oldValue && !newValue)
                {
                    textBox.KeyUp -= TextBox_KeyUp;
                }
            }
        }

        static void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A TextBox with no binding on Text returns null here, and the key press then does
                // nothing.
                BindingExpression be = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                    be.UpdateSource();
            }
        }
    }
}
