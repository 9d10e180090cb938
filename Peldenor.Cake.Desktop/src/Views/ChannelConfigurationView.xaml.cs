using System.Windows.Controls;
using System.Collections.Specialized;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for ChannelConfigurationView.xaml
    /// </summary>
    public partial class ChannelConfigurationView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ChannelConfigurationView()
        {
            InitializeComponent();
            // auto scroll to end
            ((INotifyCollectionChanged)alarmDataGrid.Items).CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                    scrollViewer.ScrollToEnd();
            };
        }
    }
}
