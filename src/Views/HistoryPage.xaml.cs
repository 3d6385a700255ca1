/*
 * Shows saved history entries in a list by copying them from HistoryService into a bound
 * observable collection on each navigation and after a clear or delete. Refresh is the single sync
 * point: it rebuilds the collection, switches between the empty-state panel and the list, and sets
 * the count label. Row buttons carry a path or an id in their Tag.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using PixHubApp.Services;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;

namespace PixHubApp.Views
{
    public sealed partial class HistoryPage : Page
    {
        private readonly ObservableCollection<HistoryEntry> _entries = new();

        public HistoryPage()
        {
            this.InitializeComponent();
            // With caching disabled, each visit builds a new page, so the list starts from the
            // service's current entries.
            this.NavigationCacheMode = NavigationCacheMode.Disabled;
            HistoryList.ItemsSource = _entries;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Refresh();
        }

        private void Refresh()
        {
            _entries.Clear();
            foreach (var e in HistoryService.Entries)
                _entries.Add(e);
            bool empty = _entries.Count == 0;
            EmptyState.Visibility = empty ? Visibility.Visible : Visibility.Collapsed;
            HistoryList.Visibility = empty ? Visibility.Collapsed : Visibility.Visible;
            // Pluralises the label: one entry gives "1 item" and three give "3 items"; an empty
            // list shows no text.
            CountText.Text = empty ? "" : $"{_entries.Count} item{(_entries.Count == 1 ? "" : "s")}";
        }

        private void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            HistoryService.Clear();
            Refresh();
        }

        private void OpenFolder_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button b && b.Tag is string path)
            {
                try
                {
                    // A file path opens Explorer on its folder with the file selected; any other
                    // path opens as a folder only if that folder exists.
                    var dir = File.Exists(path) ? Path.GetDirectoryName(path) : path;
                    if (Directory.Exists(dir))
                    {
                        if (File.Exists(path)) Process.Start("explorer.exe", $"/select,\"{path}\"");
                        else Process.Start("explorer.exe", dir);
                    }
                }
                catch { }
            }
        }

        private void DeleteEntry_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button b && b.Tag is string id)
            {
                HistoryService.Remove(id);
                Refresh();
            }
        }
    }
}
