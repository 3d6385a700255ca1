// Stand-in for the Windows Credential Vault, which Uno Platform does not implement on Linux.
// Compiled into the app, it takes the place of the imported PasswordVault. Each resource's
// credentials are kept as plain JSON in vault.json, in the folder under LocalApplicationData
// that the resource names; they are not encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Windows.Security.Credentials
{
    public sealed class PasswordVault
    {
        private static string FileOf(string resource) => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), resource, "vault.json");

        private static Dictionary<string, string> Read(string resource)
        {
            var file = FileOf(resource);
            if (!File.Exists(file)) return new();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new();
        }

        private static void Write(string resource, Dictionary<string, string> credentials)
        {
            var file = FileOf(resource);
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllText(file, JsonSerializer.Serialize(credentials));
        }

        /// <summary>Throws when no credential is stored for this resource and user name.</summary>
        public PasswordCredential Retrieve(string resource, string userName)
        {
            if (!Read(resource).TryGetValue(userName, out var password))
                throw new KeyNotFoundException($"No credential for {resource}/{userName}");
            return new PasswordCredential(resource, userName, password);
        }

        public void Add(PasswordCredential credential)
        {
            var credentials = Read(credential.Resource);
            credentials[credential.UserName] = credential.Password;
            Write(credential.Resource, credentials);
        }

        public void Remove(PasswordCredential credential)
        {
            var credentials = Read(credential.Resource);
            credentials.Remove(credential.UserName);
            Write(credential.Resource, credentials);
        }
    }
}
