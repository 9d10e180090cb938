using System.Windows;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for AppCrashDialog.xaml
    /// </summary>
    public partial class AppCrashDialog : Window
    {
        public AppCrashDialog()
        {
            InitializeComponent();
        }
    }
}
