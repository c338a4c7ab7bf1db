// Stand-in for Xamarin.Essentials (the served build throws off a real device):
// DeviceInfo and DeviceDisplay, read from the phone's settings (env NORRANEX_MANUFACTURER,
// NORRANEX_MODEL) instead of Android's Build class.
using System;

namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    public static class DeviceInfo
    {
        public static string Manufacturer => Setting("NORRANEX_MANUFACTURER", "Google");

        public static string Model => Setting("NORRANEX_MODEL", "Pixel");

        // Android reports the model when the user has not named the phone.
        public static string Name => Model;

        // The Android release the phone runs.
        public static string VersionString => "11";

        public static DeviceType DeviceType => DeviceType.Physical;

        static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        // In pixels, as on Android.
        public double Width { get; }

        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        // A 1080 x 1920 portrait phone screen.
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920);
    }
}
