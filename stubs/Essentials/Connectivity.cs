// Stand-in for Xamarin.Essentials (the served build throws off a real device):
// Connectivity reports no internet when the phone's setting env NORRANEX_OFFLINE is set
// (to anything but empty or "0"), otherwise internet.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var offline = Environment.GetEnvironmentVariable("NORRANEX_OFFLINE");
                return string.IsNullOrEmpty(offline) || offline == "0" ? NetworkAccess.Internet : NetworkAccess.None;
            }
        }
    }
}
