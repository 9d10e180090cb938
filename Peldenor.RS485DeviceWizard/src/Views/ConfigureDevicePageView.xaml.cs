/*
 * Code-behind that only loads the configure-device page layout from XAML.
 */
using System.Windows.Controls;

namespace Peldenor.RS485DeviceWizard.Views
{
    public partial class ConfigureDevicePageView : UserControl
    {
        public ConfigureDevicePageView()
        {
            InitializeComponent();
        }
    }
}
