// Stand-in for Xamarin.Essentials (the served build throws off a real device):
// SecureStorage keeps its keys and values in one file in the app's private folder
// (Environment.SpecialFolder.Personal, created if missing), one "key<TAB>value" line each, both base64 encoded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "xamarin.essentials.securestorage");

        // null when the key was never set.
        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                Read().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                Write(values);
            }
            return Task.CompletedTask;
        }

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (!File.Exists(FilePath))
                return values;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var tab = line.IndexOf('\t');
                if (tab > 0)
                    values[Decode(line.Substring(0, tab))] = Decode(line.Substring(tab + 1));
            }
            return values;
        }

        static void Write(Dictionary<string, string> values)
        {
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(Encode(pair.Key) + "\t" + Encode(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }

        static string Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        static string Decode(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }
}
