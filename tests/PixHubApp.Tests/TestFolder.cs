using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

// The services keep static state over one shared folder, so their tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PixHubApp.Tests
{
    internal static class TestFolder
    {
        public static string AppFolder = "";

        /// <summary>Points LocalApplicationData at a fresh temp folder before any service is used.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            var root = Path.Combine(Path.GetTempPath(), "pixhub-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            AppFolder = Path.Combine(root, "PixHub");
        }

        /// <summary>Sets a private static field of a service, as a fresh process would find it.</summary>
        public static void SetStatic(Type type, string field, object value) =>
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, value);
    }
}
