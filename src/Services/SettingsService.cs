/*
 * Keeps the app's preferences in a JSON file under the local application data folder and its API
 * keys in the Windows credential vault. A static constructor fills an in-memory AppSettings from
 * the file once. Each plain-preference setter changes that object and rewrites the whole file,
 * while the key properties go to the vault on every get and set. Read and write errors are
 * swallowed, so a missing or unreadable file leaves the defaults in place.
 */
using System;
using System.IO;
using System.Text.Json;
using Microsoft.UI.Xaml;
using Windows.Security.Credentials;

namespace PixHubApp.Services
{
    public class AppSettings
    {
        // API keys are NOT stored here — they live encrypted in the Windows
        // Credential Vault (see SettingsService below). Only non-sensitive
        // preferences go in this plain JSON file.
        public string Theme { get; set; } = "Default";
        public int DefaultImageCount { get; set; } = 20;
        public string DefaultSaveLocation { get; set; } = "";
        public bool UseGemini { get; set; } = true;
        public string BgModel { get; set; } = "lite";
    }

    public class SettingsService
    {
        private static readonly string _settingsFilePath;
        private const string VaultResource = "PixHub";
        private static AppSettings _settings;

        static SettingsService()
        {
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // VaultResource also serves as the folder name, so the file lands at
            // LocalApplicationData\PixHub\settings.json.
            _settingsFilePath = Path.Combine(localAppData, VaultResource, "settings.json");
            // Defaults are set before Load, so _settings is never null even when the file is
            // missing or fails to parse.
            _settings = new AppSettings();
            Load();
        }

        private static void Load()
        {
            try
            {
                if (File.Exists(_settingsFilePath))
                {
                    var loaded = JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(_settingsFilePath));
                    // A file holding JSON null keeps the defaults, and properties absent from the
                    // JSON keep their initializer values.
                    if (loaded != null) _settings = loaded;
                }
            }
            catch { }
        }

        private static void Save()
        {
            try
            {
                var dir = Path.GetDirectoryName(_settingsFilePath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                File.WriteAllText(_settingsFilePath, JsonSerializer.Serialize(_settings));
            }
            catch { }
        }

        private static string VaultGet(string key)
        {
            try
            {
                var vault = new PasswordVault();
                // Retrieve throws when no credential matches, and the catch below turns that into
                // an empty string.
                var cred = vault.Retrieve(VaultResource, key);
                cred.RetrievePassword();          // decrypted by the OS
                return cred.Password;
            }
            catch { return ""; }                  // not found / not set
        }

        private static void VaultSet(string key, string value)
        {
            var vault = new PasswordVault();
            // Removing first means a null or empty value leaves no credential at all, so a later
            // VaultGet returns "".
            try { vault.Remove(vault.Retrieve(VaultResource, key)); } catch { }   // drop old
            if (!string.IsNullOrEmpty(value))
                vault.Add(new PasswordCredential(VaultResource, key, value));     // encrypted by OS
        }

        // ----- UI preferences (JSON) -----
        public static ElementTheme Theme
        {
            // Any other stored string, such as "Default" or an unknown one, falls back to
            // ElementTheme.Default.
            get => _settings.Theme switch
            {
                "Light" => ElementTheme.Light,
                "Dark" => ElementTheme.Dark,
                _ => ElementTheme.Default
            };
            // ElementTheme.ToString yields "Light", "Dark" or "Default", the same strings the
            // getter matches, so the value round-trips.
            set { _settings.Theme = value.ToString(); Save(); }
        }

        // ----- API keys (encrypted vault) -----
        public static string GeminiApiKey
        {
            // Nothing is cached here; each read queries the vault again.
            get => VaultGet("GeminiApiKey");
            set => VaultSet("GeminiApiKey", value);
        }
        public static string UnsplashApiKey
        {
            get => VaultGet("UnsplashApiKey");
            set => VaultSet("UnsplashApiKey", value);
        }

        // ----- Remaining plain prefs -----
        public static int DefaultImageCount
        {
            get => _settings.DefaultImageCount;
            // There is no range check, so zero or negative counts are stored and saved as given.
            set { _settings.DefaultImageCount = value; Save(); }
        }
        public static string DefaultSaveLocation
        {
            get => _settings.DefaultSaveLocation;
            set { _settings.DefaultSaveLocation = value; Save(); }
        }
        public static bool UseGemini
        {
            get => _settings.UseGemini;
            set { _settings.UseGemini = value; Save(); }
        }
        public static string BgModel
        {
            get => _settings.BgModel;
            set { _settings.BgModel = value; Save(); }
        }
    }
}
