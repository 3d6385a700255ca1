/*
 * Tests HistoryService through its static members, often resetting its private cache so that
 * Entries is read back from history.json as on a new run. They cover newest-first order, the
 * 200-entry cap, removal by Id, clearing, a null or broken file, and the display strings of
 * HistoryEntry.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixHubApp.Services;
using Xunit;

namespace PixHubApp.Tests
{
    public class HistoryServiceTests
    {
        private static string HistoryFile => Path.Combine(TestFolder.AppFolder, "history.json");

        /// <summary>Forgets the cache, so the next access reads history.json as a new run would.</summary>
        private static void Reload()
        {
            // Both private fields are reset by reflection, so the next read of Entries starts from
            // the file rather than from memory.
            TestFolder.SetStatic(typeof(HistoryService), "_cache", new List<HistoryEntry>());
            TestFolder.SetStatic(typeof(HistoryService), "_loaded", false);
        }

        private static string[] Ids() => HistoryService.Entries.Select(e => e.Id).ToArray();

        [Fact]
        public void Add_PutsNewestFirstAndWritesTheFile()
        {
            // State is static and shared across tests, so tests that count entries start by
            // clearing.
            HistoryService.Clear();
            var first = new HistoryEntry { FilePath = "/tmp/a.png" };
            var second = new HistoryEntry { FilePath = "/tmp/b.png" };
            HistoryService.Add(first);
            HistoryService.Add(second);
            Assert.Equal(new[] { second.Id, first.Id }, Ids());

            // After Reload the order and FilePath come from history.json, so a match proves that
            // Add wrote the file.
            Reload();
            Assert.Equal(new[] { second.Id, first.Id }, Ids());
            Assert.Equal("/tmp/b.png", HistoryService.Entries[0].FilePath);
        }

        [Fact]
        public void Add_Past200_DropsTheOldest()
        {
            HistoryService.Clear();
            var oldest = new HistoryEntry();
            HistoryService.Add(oldest);
            // One oldest entry plus 200 newer ones makes 201 adds; a count of 200 without the
            // oldest shows that the cap drops entries from the old end.
            for (int i = 0; i < 200; i++) HistoryService.Add(new HistoryEntry());
            Assert.Equal(200, HistoryService.Entries.Count);
            Assert.DoesNotContain(oldest.Id, Ids());
        }

        [Fact]
        public void Remove_DropsThatEntryOnly()
        {
            HistoryService.Clear();
            var a = new HistoryEntry();
            var b = new HistoryEntry();
            var c = new HistoryEntry();
            HistoryService.Add(a);
            HistoryService.Add(b);
            HistoryService.Add(c);
            // Removing the middle entry b leaves c then a, and checking after Reload shows that
            // the file holds the removal too.
            HistoryService.Remove(b.Id);
            Reload();
            Assert.Equal(new[] { c.Id, a.Id }, Ids());
        }

        [Fact]
        public void Clear_EmptiesListAndFile()
        {
            HistoryService.Add(new HistoryEntry());
            HistoryService.Clear();
            Assert.Empty(HistoryService.Entries);
            Reload();
            Assert.Empty(HistoryService.Entries);
        }

        [Fact]
        public void NullOrBrokenFile_LeavesListEmpty()
        {
            // Both the JSON literal null and unparsable text must give an empty list, and Reload
            // before each read forces the file to be parsed.
            foreach (var text in new[] { "null", "[{ broken" })
            {
                Directory.CreateDirectory(TestFolder.AppFolder);
                File.WriteAllText(HistoryFile, text);
                Reload();
                Assert.Empty(HistoryService.Entries);
            }
        }

        [Fact]
        public void DisplayRules()
        {
            Assert.Equal("500 B", new HistoryEntry { SizeBytes = 500 }.DisplaySize);
            Assert.Equal("1 KB", new HistoryEntry { SizeBytes = 1536 }.DisplaySize);
            // 1572864 is 1.5 × 1024 × 1024, and the expected text is built with ToString("F1") so
            // its decimal separator matches the current culture.
            Assert.Equal((1.5).ToString("F1") + " MB", new HistoryEntry { SizeBytes = 1572864 }.DisplaySize);

            var image = new HistoryEntry { Type = "Image" };
            Assert.Equal("IMG", image.TypeBadge);
            Assert.Equal("\uEB9F", image.GlyphCode);
            var unknown = new HistoryEntry { Type = "Video" };
            Assert.Equal("?", unknown.TypeBadge);
            Assert.Equal("\uE81C", unknown.GlyphCode);

            Assert.Equal("not a date", new HistoryEntry { Timestamp = "not a date" }.DisplayTime);
        }
    }
}
