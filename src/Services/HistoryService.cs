using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PixHubApp.Services
{
    /// <summary>
    /// Type must match one of the exact strings in TypeBadge and GlyphCode; any other value shows
    /// "?" and the fallback glyph.
    /// </summary>
    public class HistoryEntry
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Timestamp { get; set; } = DateTime.Now.ToString("o");
        public string Type { get; set; } = "";
        public string FileName { get; set; } = "";
        public string FilePath { get; set; } = "";
        public string SourceUrl { get; set; } = "";
        public long SizeBytes { get; set; }

        [JsonIgnore]
        public string DisplayTime
        {
            get
            {
                // Timestamp is written in round-trip "o" format; a value that will not parse is
                // shown as stored rather than failing.
                if (DateTime.TryParse(Timestamp, out var dt))
                    return dt.ToString("MMM d, yyyy  h:mm tt");
                return Timestamp;
            }
        }

        [JsonIgnore]
        public string DisplaySize
        {
            get
            {
                if (SizeBytes < 1024) return $"{SizeBytes} B";
                // Integer division truncates, so 1536 bytes shows "1 KB", while 1572864 bytes
                // below shows "1.5 MB".
                if (SizeBytes < 1048576) return $"{SizeBytes / 1024} KB";
                return $"{SizeBytes / 1048576.0:F1} MB";
            }
        }

        [JsonIgnore]
        public string TypeBadge => Type switch
        {
            "Image"       => "IMG",
            "UI/UX"    => "UI",
            "BG Removed"  => "BG",
            "ZIP"         => "ZIP",
            _             => "?"
        };

        [JsonIgnore]
        public string GlyphCode => Type switch
        {
            "Image"      => "\uEB9F",
            "UI/UX"   => "\uE771",
            "BG Removed" => "\uE71D",
            "ZIP"        => "\uE7B8",
            _            => "\uE81C"
        };
    }

    /// <summary>
    /// Newest-first activity log, cached in memory after the first good read and rewritten in full
    /// on every change; a file that cannot be read is left as it is.
    /// </summary>
    public static class HistoryService
    {
        // Store alongside the vault-based settings in LOCALAPPDATA\PixHub\
        private static readonly string _path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "PixHub", "history.json");

        private static List<HistoryEntry> _cache = new();
        private static bool _loaded;

        public static IReadOnlyList<HistoryEntry> Entries
        {
            // Load runs before every read, so the file is read on first access no matter which
            // member is used first.
            get { Load(); return _cache.AsReadOnly(); }
        }

        public static void Add(HistoryEntry entry)
        {
            Load();
            _cache.Insert(0, entry);
            // New entries go to index 0, so trimming from index 200 drops the oldest. With 201
            // entries, one is removed.
            if (_cache.Count > 200) _cache.RemoveRange(200, _cache.Count - 200);
            Save();
        }

        public static void Remove(string id)
        {
            Load();
            _cache.RemoveAll(e => e.Id == id);
            Save();
        }

        public static void Clear()
        {
            _cache.Clear();
            // Clearing drops the stored list on purpose, so it is written even if never read.
            _loaded = true;
            Save();
        }

        private static void Load()
        {
            if (_loaded) return;
            try
            {
                if (File.Exists(_path))
                {
                    var list = JsonSerializer.Deserialize<List<HistoryEntry>>(File.ReadAllText(_path));
                    // A file holding JSON null leaves the current cache in place.
                    if (list != null) _cache = list;
                }
                // The flag is set only after a good read, so an unreadable file is tried again on
                // the next access and Save does not overwrite it.
                _loaded = true;
            }
            catch { }
        }

        private static void Save()
        {
            if (!_loaded) return;
            try
            {
                var dir = Path.GetDirectoryName(_path)!;
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(_path, JsonSerializer.Serialize(_cache, new JsonSerializerOptions { WriteIndented = true }));
            }
            catch { }
        }
    }
}
