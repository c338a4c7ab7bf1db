// Stand-in for Xamarin.Essentials (the served build throws off a real device):
// VersionTracking records each app version that was launched in a file in the app's private
// folder (Environment.SpecialFolder.Personal, created if missing), one version a line. The app's version is the
// version of the assembly holding the running Xamarin.Forms Application (else the entry
// assembly), e.g. "1.0".
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "xamarin.essentials.versions");

        public static string CurrentVersion
        {
            get
            {
                var app = Xamarin.Forms.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
                var version = app?.GetName().Version;
                if (version == null)
                    return "1.0";
                // 1.0.0.0 -> "1.0", 1.2.3.0 -> "1.2.3"
                var parts = new[] { version.Major, version.Minor, version.Build, version.Revision }.ToList();
                while (parts.Count > 2 && parts[parts.Count - 1] <= 0)
                    parts.RemoveAt(parts.Count - 1);
                return string.Join(".", parts);
            }
        }

        public static void Track()
        {
            var versions = File.Exists(FilePath) ? File.ReadAllLines(FilePath).ToList() : new System.Collections.Generic.List<string>();
            if (versions.Contains(CurrentVersion))
                return;
            versions.Add(CurrentVersion);
            File.WriteAllLines(FilePath, versions);
        }
    }
}
