// Stand-in for Firebase Analytics (Xamarin.Firebase.Analytics): instead of sending events to
// the analytics service, each event (with its parameters) and each user property is recorded as
// one JSON line in the phone's storage: <app's private folder>/firebase-analytics.jsonl.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static FirebaseAnalytics instance;

        FirebaseAnalytics()
        {
        }

        internal static string LogPath => Path.Combine(StandIn.Storage.Private, "firebase-analytics.jsonl");

        public static FirebaseAnalytics GetInstance(Context context) => instance ??= new FirebaseAnalytics();

        public void LogEvent(string name, Bundle parameters)
        {
            var values = new Dictionary<string, string>();
            if (parameters != null)
                foreach (var key in parameters.KeySet())
                    values[key] = parameters.Get(key)?.ToString();
            Record(new Dictionary<string, object> { ["event"] = name, ["parameters"] = values });
        }

        public void SetUserProperty(string name, string value) =>
            Record(new Dictionary<string, object> { ["userProperty"] = name, ["value"] = value });

        static void Record(Dictionary<string, object> entry)
        {
            lock (typeof(FirebaseAnalytics))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                File.AppendAllText(LogPath, JsonSerializer.Serialize(entry) + "\n");
            }
        }
    }
}
