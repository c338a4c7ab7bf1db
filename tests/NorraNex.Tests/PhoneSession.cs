using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NorraNex.Device;
using NorraNex.OneDrive;
using Xunit;

namespace NorraNex.Tests
{
    /// <summary>
    /// Phones share the process's console and HOME, so the tests that start one run one at a time.
    /// </summary>
    [CollectionDefinition("Phone", DisableParallelization = true)]
    public class PhoneCollection
    {
    }

    /// <summary>
    /// A fresh phone with its own storage, and the OneDrive stand-in over a fresh copy of the
    /// sample drives, the app pointed at it as stubs/phone does.
    /// </summary>
    public sealed class PhoneSession : IDisposable
    {
        public const string Folder = "ExampleCALVITORInventory";
        public const string HeadOffice = "HeadOffice_B_Reader1_32_2025-03-10-09-30.json";

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "norranex-test-" + Guid.NewGuid().ToString("N"));
        public readonly OneDriveServer Server;
        public PhoneHost Phone;

        public PhoneSession(string signInUser = "alice@contoso.com")
        {
            var sample = typeof(OneDriveServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "SampleData").Value;
            CopyDirectory(sample, Drive);
            Server = OneDriveServer.Start(Drive);
            Environment.SetEnvironmentVariable("NORRANEX_GRAPH_URL", Server.GraphUrl);
            Environment.SetEnvironmentVariable("NORRANEX_SIGNIN_USER", signInUser);
            Environment.SetEnvironmentVariable("NORRANEX_OFFLINE", null);
            Environment.SetEnvironmentVariable("NORRANEX_MANUFACTURER", null);
            Environment.SetEnvironmentVariable("NORRANEX_MODEL", null);
            Environment.SetEnvironmentVariable("NORRANEX_CAMERA_IMAGE", null);
        }

        public string Drive => Path.Combine(Dir, "drive");
        public string DeviceDir => Path.Combine(Dir, "phone");
        public string Prepared(string user = "alice@contoso.com") => Path.Combine(Drive, user, Folder, "Prepared");
        public string Completed(string user) => Path.Combine(Drive, user, Folder, "Completed");

        /// <summary>Switches the phone on (again, after a restart) and returns its first screen.</summary>
        public string Start()
        {
            Phone?.Dispose();
            Phone = PhoneHost.Start(DeviceDir);
            return Phone.StartScreen;
        }

        /// <summary>Starts the phone, accepts the terms and signs in: the Inventory List.</summary>
        public PhoneSession SignedIn()
        {
            Start();
            Run("tap Get Started", "toggle I agree", "tap Continue");
            Assert.Contains("== Inventory List ==", Run("answer Continue"));
            return this;
        }

        /// <summary>
        /// Runs each command in turn and returns the screen after the last. (A loop, since LINQ's
        /// Last on an array's Select computes the last element only.)
        /// </summary>
        public string Run(params string[] commands)
        {
            var screen = "";
            foreach (var command in commands)
                screen = Phone.Run(command);
            return screen;
        }

        /// <summary>Download Inventory, then the file's row and Download.</summary>
        public string Download(string name)
        {
            var files = Run("menu", "tap Download Inventory");
            Assert.Contains(name, files);
            Run("tap " + name);
            return Run("answer Download");
        }

        public void Dispose()
        {
            Phone?.Dispose();
            Server.Dispose();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(from, to));
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(from, to));
        }
    }
}
