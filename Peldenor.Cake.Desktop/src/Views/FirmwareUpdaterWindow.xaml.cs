using System.Windows;
using Peldenor.Cake.Desktop.ViewModels;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for FirmwareUpdaterWindow.xaml
    /// </summary>
    public partial class FirmwareUpdaterWindow : Window
    {
        public FirmwareUpdaterWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model outlives the window, so each opening starts from a fresh sensor list
            // and an empty programmer log.
            ((FirmwareUpdaterViewModel)DataContext).ResetViewModelCommand.Execute(null);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
