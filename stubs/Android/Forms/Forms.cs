// Stand-in for Xamarin.Forms.Platform.Android (Forms.Init): makes Xamarin.Forms run without a
// native platform. Device.PlatformServices runs work on the phone's main thread
// (StandIn.Looper), Device.Info and the idiom describe a phone, an ISystemResourcesProvider gives
// the Device.Styles, and an IDeserializer keeps Application.Properties in a file of the app's
// private folder (PropertyStore.json), so they last from one start to the next. Then the
// [assembly: ExportRenderer] and [assembly: Dependency] attributes of the app's assemblies are
// registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The bundle argument is ignored here, and only ExportRenderer attributes are registered,
        /// unlike Xamarin.Forms on Android, whose Init also registers ExportCell,
        /// ExportImageSourceHandler and ExportFont attributes.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            LoadReferences(activity.GetType().Assembly, new HashSet<string>());
            Device.PlatformServices = new StandIn.PlatformServices();
            Device.Info = new StandIn.PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, StandIn.SystemResources>();
            DependencyService.Register<IDeserializer, StandIn.PropertyStore>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            Registrar.Registered.Register(typeof(WebView), typeof(Platform.Android.WebViewRenderer));
            IsInitialized = true;
        }

        // The app's assemblies are all loaded, so that their attributes are registered.
        static void LoadReferences(Assembly assembly, HashSet<string> seen)
        {
            var context = AssemblyLoadContext.GetLoadContext(assembly) ?? AssemblyLoadContext.Default;
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                if (!seen.Add(name.Name) || name.Name.StartsWith("System") || name.Name == "netstandard" || name.Name == "mscorlib")
                    continue;
                try
                {
                    LoadReferences(context.LoadFromAssemblyName(name), seen);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}

namespace StandIn
{
    internal sealed class PlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !Looper.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always light in this stub, unlike Xamarin.Forms on Android, which reads night mode from
        /// the configuration's UI mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Looper.Post(action);

        public Ticker CreateTicker() => new PhoneTicker();

        // The assemblies loaded beside Xamarin.Forms (the app's).
        public Assembly[] GetAssemblies() =>
            (AssemblyLoadContext.GetLoadContext(typeof(Device).Assembly) ?? AssemblyLoadContext.Default).Assemblies.ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        // Android's text sizes in device-independent units.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 14;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
        }

        /// <summary>
        /// Throws in this stub, unlike Xamarin.Forms, which returns an isolated store for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the phone stand-in");

        /// <summary>
        /// Only writes the address to the console, unlike Xamarin.Forms on Android, which starts a
        /// view intent that opens it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("Browser opens " + uri.AbsoluteUri);

        // The callback runs on the main thread after each interval, until it returns false.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Looper.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (timers)
                    {
                        timers.Remove(timer);
                        timer.Dispose();
                    }
            }));
            lock (timers)
                timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Android.App.Activity.Current?.Finish();

        // Native views have no size of their own here: each asks for what it is given, within a
        // 40-unit-high line.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var width = double.IsInfinity(widthConstraint) ? 100 : widthConstraint;
            var height = double.IsInfinity(heightConstraint) ? 40 : Math.Min(40, heightConstraint);
            return new SizeRequest(new Size(width, height));
        }

        sealed class PhoneTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() =>
                timer = new Timer(_ => Looper.Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    // A 360 x 640 (dp) portrait phone screen at 3x.
    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed screen size in this stub, unlike Xamarin.Forms on Android, which reads the
        /// display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            // Each style is an empty Label style with no setters, unlike Xamarin.Forms on Android,
            // which fills them from the theme's text appearances.
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                dictionary[key] = new Style(typeof(Label));
            return dictionary;
        }
    }

    // Application.Properties as JSON in the app's private folder; strings, booleans and numbers
    // come back as they went in, anything else as its text.
    internal sealed class PropertyStore : IDeserializer
    {
        static string FilePath => Path.Combine(Storage.Private, "PropertyStore.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                    properties[pair.Key] = Value(pair.Value);
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var values = properties.ToDictionary(p => p.Key,
                p => p.Value is string || p.Value is bool || p.Value is int || p.Value is long || p.Value is double || p.Value == null ? p.Value : p.Value.ToString());
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            return Task.CompletedTask;
        }

        static object Value(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                // An int stored as 5 comes back as a long 5 here, unlike Xamarin.Forms, whose
                // serializer keeps the stored type.
                case JsonValueKind.Number: return element.TryGetInt64(out var n) ? (object)n : element.GetDouble();
                case JsonValueKind.Null: return null;
                default: return element.GetRawText();
            }
        }
    }
}
