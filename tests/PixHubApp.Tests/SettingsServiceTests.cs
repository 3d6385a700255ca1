/*
 * Tests SettingsService by reading back the text of settings.json after each setter, and drive
 * loading by writing that file, resetting the private _settings field to a new AppSettings and
 * invoking the private static Load method by reflection. They cover how stored theme names map to
 * ElementTheme and check that API keys read back correctly but are not written into settings.json.
 */
using System.IO;
using System.Reflection;
using Microsoft.UI.Xaml;
using PixHubApp.Services;
using Xunit;

namespace PixHubApp.Tests
{
    public class SettingsServiceTests
    {
        private static string SettingsFile => Path.Combine(TestFolder.AppFolder, "settings.json");

        /// <summary>Reads settings.json holding this text, as the service does at start.</summary>
        private static void LoadFile(string json)
        {
            Directory.CreateDirectory(TestFolder.AppFolder);
            File.WriteAllText(SettingsFile, json);
            // Resetting _settings first keeps values from earlier tests from surviving when the
            // file lacks them or fails to parse.
            TestFolder.SetStatic(typeof(SettingsService), "_settings", new AppSettings());
            typeof(SettingsService).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);
        }

        [Fact]
        public void SetPreference_IsWrittenToSettingsFile()
        {
            SettingsService.BgModel = "full";
            SettingsService.Theme = ElementTheme.Dark;
            var json = File.ReadAllText(SettingsFile);
            Assert.Contains("\"BgModel\":\"full\"", json);
            Assert.Contains("\"Theme\":\"Dark\"", json);
        }

        [Fact]
        public void Theme_MapsStoredNames_AndFallsBackToDefault()
        {
            LoadFile("{\"Theme\":\"Light\"}");
            Assert.Equal(ElementTheme.Light, SettingsService.Theme);
            LoadFile("{\"Theme\":\"Dark\"}");
            Assert.Equal(ElementTheme.Dark, SettingsService.Theme);
            LoadFile("{\"Theme\":\"Blue\"}");
            Assert.Equal(ElementTheme.Default, SettingsService.Theme);
            LoadFile("not json");
            Assert.Equal(ElementTheme.Default, SettingsService.Theme);
        }

        [Fact]
        public void ApiKeys_KeptApartAndNeverInSettingsFile()
        {
            SettingsService.GeminiApiKey = "gemini-key-1";
            SettingsService.UnsplashApiKey = "unsplash-key-1";
            SettingsService.DefaultImageCount = 30;
            Assert.Equal("gemini-key-1", SettingsService.GeminiApiKey);
            Assert.Equal("unsplash-key-1", SettingsService.UnsplashApiKey);

            SettingsService.GeminiApiKey = "gemini-key-2";
            Assert.Equal("gemini-key-2", SettingsService.GeminiApiKey);

            // Setting an empty Gemini key must leave the Unsplash key unchanged, which shows that
            // the two are stored apart.
            SettingsService.GeminiApiKey = "";
            Assert.Equal("", SettingsService.GeminiApiKey);
            Assert.Equal("unsplash-key-1", SettingsService.UnsplashApiKey);

            var json = File.ReadAllText(SettingsFile);
            // Both key values contain "key-", so this one check covers both keys.
            Assert.DoesNotContain("key-", json);
            Assert.Contains("\"DefaultImageCount\":30", json);
        }
    }
}
