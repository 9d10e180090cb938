/*
 * Code-behind for a first-run window whose only behaviour is closing itself when its OK button
 * handler runs.
 */
using System.Windows;

namespace Peldenor.Cake.Desktop.Views
{
    /// <summary>
    /// Interaction logic for FirstRunWindow.xaml
    /// </summary>
    public partial class FirstRunWindow : Window
    {
        public FirstRunWindow()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
