/*
 * Window whose close-button handler closes it; everything else it shows or binds comes from the
 * XAML that InitializeComponent loads.
 */
using System.Windows;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for SerialPortConfigurationWindow.xaml
    /// </summary>
    public partial class SerialPortConfigurationWindow : Window
    {
        public SerialPortConfigurationWindow()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
