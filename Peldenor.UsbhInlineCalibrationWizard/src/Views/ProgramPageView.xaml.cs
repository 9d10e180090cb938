using System.Windows.Controls;

namespace Peldenor.UsbhInlineCalibrationWizard.Views
{
    /// <summary>
    /// Interaction logic for ProgramPageView.xaml
    /// </summary>
    public partial class ProgramPageView : UserControl
    {
        public ProgramPageView()
        {
            InitializeComponent();
        }
    }
}
