// Stand-in for the phone's storage layout: $NORRANEX_DEVICE_DIR (default
// $HOME/.norranex-phone) holds data/ (the app's private folder, HOME) and files/<type> (the
// app's external files). stubs/Device sets these up before the app runs.
using System;
using System.IO;

namespace StandIn
{
    internal static class Storage
    {
        internal static string DeviceDir
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("NORRANEX_DEVICE_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".norranex-phone");
                return dir;
            }
        }

        // The app's private folder (Environment.SpecialFolder.Personal, which reads HOME).
        internal static string Private => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        internal static string Folder(params string[] parts)
        {
            var path = Path.Combine(DeviceDir, Path.Combine(parts));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
