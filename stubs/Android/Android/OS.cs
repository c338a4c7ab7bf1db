// Stand-in for Mono.Android (Android.OS): Bundle, Build (the phone's maker and model, from the
// settings NORRANEX_MANUFACTURER / NORRANEX_MODEL) and Environment (the phone's storage).
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;

        internal void Put(string key, object value) => values[key] = value;

        public ICollection<string> KeySet() => values.Keys;

        public Java.Lang.Object Get(string key) => values.TryGetValue(key, out var v) && v != null ? new Java.Lang.Object(v) : null;

        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;

        internal bool TryGet(string key, out object value) => values.TryGetValue(key, out value);
    }

    public static class Build
    {
        /// <summary>
        /// On Android these are fixed values of the phone. Here every read looks at the environment
        /// again, so changing the setting changes later reads.
        /// </summary>
        public static string Manufacturer => Setting("NORRANEX_MANUFACTURER", "Google");

        public static string Model => Setting("NORRANEX_MODEL", "Pixel");

        static string Setting(string name, string fallback)
        {
            var value = System.Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }

    public static class Environment
    {
        public static readonly string DirectoryDownloads = "Download";

        public static readonly string DirectoryPictures = "Pictures";
    }
}
