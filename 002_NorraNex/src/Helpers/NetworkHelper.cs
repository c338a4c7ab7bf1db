/*
 * True only for full internet access, not local-only or constrained.
 */
using Xamarin.Essentials;

namespace NorraNex.Helpers
{
    public static class NetworkHelper
    {
        public static bool InternetConnected()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
