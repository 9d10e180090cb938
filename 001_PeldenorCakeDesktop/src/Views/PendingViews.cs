// Placeholders, until the desktop program's windows and views come (issue 9), for the five that
// App.cs and MainWindow.xaml.cs open by name, so that the program builds meanwhile: each is an
// empty window or view. They are not partial, so the real classes can't build beside them: this
// file goes when they come.
using System.Windows;
using System.Windows.Controls;

namespace Peldenor.Cake.Desktop.Views
{
    public class AppCrashDialog : Window { }

    public class FirstRunWindow : Window { }

    public class SerialPortConfigurationWindow : Window { }

    public class FirmwareUpdaterWindow : Window { }

    public class DetectedSensorsView : UserControl { }
}
