// Stand-in for the Android phone (the device and the person holding it): sets up the phone's
// storage, starts the app the way Android starts it ([Application] class, then the MainLauncher
// activity), and runs the person's commands on the app's main thread, printing the screen once
// the app has settled (its main-thread queue empty and no async work outstanding, at most 30 s).
//
//     var phone = Phone.Start(null);   // NORRANEX_DEVICE_DIR, default $HOME/.norranex-phone
//     Console.Write(phone.StartScreen);
//     Console.Write(phone.Run("tap Get Started"));
//     phone.Quit();
//
// Run returns what the app printed meanwhile (toasts, sounds, the browser) and then the screen.
// One Phone per process (its statics are the app's and Xamarin.Forms'); tests that want a fresh
// phone each time use PhoneHost.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using StandIn;

namespace NorraNex.Device
{
    public sealed class Phone
    {
        static readonly TimeSpan SettleTimeout = TimeSpan.FromSeconds(30);
        static int started;

        readonly Capture output = new Capture();
        readonly TextWriter originalOut;
        readonly string originalHome;
        readonly string originalDocuments;
        readonly Thread main;

        Phone(string deviceDir)
        {
            deviceDir = Path.GetFullPath(string.IsNullOrEmpty(deviceDir) ? Storage.DeviceDir : deviceDir);
            DeviceDir = deviceDir;
            Environment.SetEnvironmentVariable("NORRANEX_DEVICE_DIR", deviceDir);
            foreach (var folder in new[] { "data", "files" })
                Directory.CreateDirectory(Path.Combine(deviceDir, folder));
            // The app's private folder is HOME; .NET takes SpecialFolder.Personal and MyDocuments
            // from XDG_DOCUMENTS_DIR (else $HOME/Documents), so that points there too.
            originalHome = Environment.GetEnvironmentVariable("HOME");
            originalDocuments = Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR");
            Environment.SetEnvironmentVariable("HOME", Path.Combine(deviceDir, "data"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(deviceDir, "data"));

            originalOut = Console.Out;
            Console.SetOut(output);
            main = new Thread(Looper.Loop) { IsBackground = true, Name = "main" };
            main.Start();
            Looper.Post(Boot);
            StartScreen = Settle(null);
        }

        // The phone's storage root ($NORRANEX_DEVICE_DIR).
        public string DeviceDir { get; }

        // What the phone showed once the app had started.
        public string StartScreen { get; }

        public bool IsOff { get; private set; }

        public static Phone Start(string deviceDir)
        {
            if (Interlocked.Exchange(ref started, 1) == 1)
                throw new InvalidOperationException("one phone per process: use PhoneHost for another");
            return new Phone(deviceDir);
        }

        // Android starts the app: its Application class, then its launcher activity.
        static void Boot()
        {
            var droid = (AssemblyLoadContext.GetLoadContext(typeof(Phone).Assembly) ?? AssemblyLoadContext.Default)
                .LoadFromAssemblyName(new AssemblyName("NorraNex.Droid"));
            var types = droid.GetTypes();
            var applicationType = types.Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
            var constructor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
            var application = constructor != null
                ? (Android.App.Application)constructor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
                : (Android.App.Application)Activator.CreateInstance(applicationType);
            application.OnCreate();
            Launch(application);
        }

        // The person taps the app's icon: Android starts its MainLauncher activity in the app's
        // process (started once, by Boot).
        internal static void Launch(Android.App.Application application)
        {
            var launcher = application.GetType().Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            application.StartActivity(launcher);
        }

        // Runs one command (see Commands) and returns what was printed, then the screen.
        public string Run(string command)
        {
            if (IsOff)
                return "(the phone is off)\n";
            command = command?.Trim() ?? "";
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var argument = space < 0 ? "" : command.Substring(space + 1).Trim();
            string error = null;
            switch (verb)
            {
                case "quit":
                    Quit();
                    return "(the phone is off)\n";
                case "show":
                case "":
                    break;
                case "wait":
                    if (int.TryParse(argument, out var ms) && ms >= 0)
                        Thread.Sleep(ms);
                    else
                        error = "wait takes milliseconds";
                    break;
                default:
                    try
                    {
                        error = Looper.Invoke(() => Commands.Do(verb, argument), SettleTimeout);
                    }
                    catch (Exception e)
                    {
                        error = e.InnerException?.ToString() ?? e.Message;
                    }
                    break;
            }
            return Settle(error);
        }

        // Switches the phone off: the app's activities stop (the app goes to sleep) and end.
        public void Quit()
        {
            if (IsOff)
                return;
            IsOff = true;
            try
            {
                Looper.Invoke(() => { Activity.CloseAll(); return 0; }, SettleTimeout);
                Looper.WaitSettled(TimeSpan.FromSeconds(5));
            }
            catch (Exception e)
            {
                Console.WriteLine("!! " + e.Message);
            }
            Looper.Quit();
            main.Join(TimeSpan.FromSeconds(5));
            Console.SetOut(originalOut);
            Environment.SetEnvironmentVariable("HOME", originalHome);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", originalDocuments);
        }

        // Lets the app settle, bringing new things on screen up to date, then prints the screen.
        string Settle(string error)
        {
            var settled = false;
            for (var round = 0; round < 20; round++)
            {
                settled = Looper.WaitSettled(SettleTimeout);
                if (!settled)
                    break;
                try
                {
                    if (!Looper.Invoke(Screen.Update, SettleTimeout))
                        break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("!! the app threw: " + (e.InnerException ?? e));
                }
            }
            string screen;
            try
            {
                screen = Looper.Invoke(Screen.Render, settled ? SettleTimeout : TimeSpan.FromSeconds(2));
            }
            catch (TimeoutException)
            {
                screen = Screen.Render();
            }
            var text = new StringBuilder(output.Take());
            if (!settled)
                text.AppendLine($"!! the app did not settle within {SettleTimeout.TotalSeconds} s");
            if (error != null)
                text.AppendLine("?? " + error);
            return text.Append(screen).ToString();
        }

        // Console output of the app, kept until the next screen is printed.
        sealed class Capture : TextWriter
        {
            readonly StringBuilder text = new StringBuilder();

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                lock (text)
                    text.Append(value);
            }

            public override void Write(string value)
            {
                lock (text)
                    text.Append(value);
            }

            public string Take()
            {
                lock (text)
                {
                    var taken = text.ToString();
                    text.Clear();
                    return taken;
                }
            }
        }
    }
}
