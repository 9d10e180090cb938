/*
 * Code-behind that only loads the welcome page layout from XAML.
 */
using System.Windows.Controls;

namespace Peldenor.RS485DeviceWizard.Views
{
    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView()
        {
            InitializeComponent();
        }
    }
}
