// Stand-in for the Android build of Xamarin.Essentials: the two calls an Android activity makes
// into it. The Essentials stand-in (stubs/Essentials) reads the phone's settings itself, so
// there is nothing to hand over and no permission request is ever pending.
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}
