/*
 * Closes a window with a result whenever its attached DialogResult value changes; setting the same
 * value again fires no callback, and targets that are not windows are ignored.
 */
using System.Windows;

namespace Peldenor.Cake.Desktop
{
	public static class DialogClose
	{
		public static readonly DependencyProperty DialogResultProperty =
			DependencyProperty.RegisterAttached(
				"DialogResult",
				typeof(bool?),
				typeof(DialogClose), new PropertyMetadata(DialogResultChanged));

		private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is Window window)
			{
				// WPF accepts this only for a window opened with ShowDialog.
				window.DialogResult = e.NewValue as bool?;
				window.Close();
			}
		}

		public static void SetDialogResult(Window target, bool? value)
		{
			target.SetValue(DialogResultProperty, value);
		}
	}
}
