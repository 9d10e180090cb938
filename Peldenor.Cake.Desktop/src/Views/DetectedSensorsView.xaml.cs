using System.Windows.Controls;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for DetectedSensorsView.xaml
    /// </summary>
    public partial class DetectedSensorsView : UserControl
    {
        public DetectedSensorsView()
        {
            InitializeComponent();
        }
    }
}
