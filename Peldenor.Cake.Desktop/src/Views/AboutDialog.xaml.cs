/*
 * Code-behind for a WPF window that builds its markup-defined content when constructed and closes
 * when its OK button handler runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            // Loads the XAML markup, which creates the controls and connects their event handlers,
            // such as the click handler below.
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // No DialogResult is set before closing, so if the window was opened with ShowDialog,
            // that call returns false.
            this.Close();
        }
    }
}
