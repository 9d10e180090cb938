using System.Windows.Controls;

namespace Peldenor.UsbhInlineCalibrationWizard.Views
{
    /// <summary>
    /// Interaction logic for OutputPageView.xaml
    /// </summary>
    public partial class OutputPageView : UserControl
    {
        public OutputPageView()
        {
            InitializeComponent();
        }
    }
}
