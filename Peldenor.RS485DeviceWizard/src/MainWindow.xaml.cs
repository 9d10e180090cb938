using System.Windows;

namespace Peldenor.RS485DeviceWizard
{
    /// <summary>
    /// Hosts the wizard pages.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
