/*
 * Code-behind that only loads the program-device page layout from XAML.
 */
using System.Windows.Controls;

namespace Peldenor.RS485DeviceWizard.Views
{
    public partial class ProgramDevicePageView : UserControl
    {
        public ProgramDevicePageView()
        {
            InitializeComponent();
        }
    }
}
