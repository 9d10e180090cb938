using System.Windows.Controls;

namespace Peldenor.UsbhInlineCalibrationWizard.Views
{
    /// <summary>
    /// Interaction logic for ScalePageView.xaml
    /// </summary>
    public partial class ScalePageView : UserControl
    {
        public ScalePageView()
        {
            InitializeComponent();
        }
    }
}
