/*
 * Code-behind that only loads the help window layout from XAML.
 */
using System.Windows;

namespace Peldenor.RS485DeviceWizard.Views
{
    public partial class HelpWindow : Window
    {
        public HelpWindow()
        {
            InitializeComponent();
        }
    }
}
