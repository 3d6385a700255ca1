using Microsoft.UI.Xaml;
using PixHubApp.Services;
using PixHubApp.Views;

namespace PixHubApp
{
    public sealed partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
            // The saved theme applies to the whole window, page background included.
            RootFrame.RequestedTheme = SettingsService.Theme;
            RootFrame.Navigate(typeof(HistoryPage));
        }
    }
}
