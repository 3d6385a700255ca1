/*
 * Starts the app: the constructor loads its XAML resources, and on launch it creates the main
 * window and activates it.
 */
using Microsoft.UI.Xaml;

namespace PixHubApp
{
    public partial class App : Application
    {
        private Window? _window;

        public App()
        {
            this.InitializeComponent();
        }

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            _window = new MainWindow();
            _window.Activate();
        }
    }
}
