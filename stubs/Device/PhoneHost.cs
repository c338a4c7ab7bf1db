// Stand-in for switching a phone on afresh: a Phone in its own collectible AssemblyLoadContext,
// loaded from this assembly's folder, so each one has new statics (the app's, Xamarin.Forms',
// the stand-ins'). For tests in one process:
//
//     using var phone = PhoneHost.Start(deviceDir);   // null: NORRANEX_DEVICE_DIR or the default
//     Assert.Contains("Get Started", phone.StartScreen);
//     var screen = phone.Run("tap Learn more");
//
// Only strings cross between the test and the phone. Settings are read from the process
// environment when the phone starts. Phones share the process's console and HOME, so run one
// at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace NorraNex.Device
{
    public sealed class PhoneHost : IDisposable
    {
        readonly PhoneLoadContext context;
        readonly object phone;
        readonly MethodInfo run;
        readonly MethodInfo quit;
        bool off;

        PhoneHost(string deviceDir)
        {
            var folder = Path.GetDirectoryName(typeof(PhoneHost).Assembly.Location);
            context = new PhoneLoadContext(folder);
            var device = context.LoadFromAssemblyPath(Path.Combine(folder, "NorraNex.Device.dll"));
            var type = device.GetType(typeof(Phone).FullName);
            run = type.GetMethod(nameof(Phone.Run));
            quit = type.GetMethod(nameof(Phone.Quit));
            using (context.EnterContextualReflection())
                phone = Call(type.GetMethod(nameof(Phone.Start)), null, deviceDir);
            StartScreen = (string)type.GetProperty(nameof(Phone.StartScreen)).GetValue(phone);
        }

        public string StartScreen { get; }

        public static PhoneHost Start(string deviceDir = null) => new PhoneHost(deviceDir);

        public string Run(string command) => (string)Call(run, phone, command);

        public void Quit()
        {
            if (off)
                return;
            off = true;
            Call(quit, phone);
            context.Unload();
        }

        public void Dispose() => Quit();

        static object Call(MethodInfo method, object target, params object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw new InvalidOperationException("the phone failed: " + e.InnerException.Message, e.InnerException);
            }
        }

        // Loads what lies in the phone's folder into the phone's own context; the rest (the .NET
        // runtime) is shared.
        sealed class PhoneLoadContext : AssemblyLoadContext
        {
            readonly string folder;

            public PhoneLoadContext(string folder) : base("phone", isCollectible: true)
            {
                this.folder = folder;
            }

            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }

            protected override IntPtr LoadUnmanagedDll(string name)
            {
                var native = Path.Combine(folder, "runtimes", RuntimeInformation.RuntimeIdentifier, "native");
                var file = new[] { name, "lib" + name + ".so", name + ".so", name + ".dll", "lib" + name + ".dylib" }
                    .Select(f => Path.Combine(native, f)).FirstOrDefault(File.Exists);
                return file != null ? LoadUnmanagedDllFromPath(file) : IntPtr.Zero;
            }
        }
    }
}
