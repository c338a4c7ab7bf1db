// Stand-in for the Android part of ZXing.Net.Mobile: the init call and the permission handler an
// Android activity calls. The camera of the ZXing stand-in (stubs/ZXingMobile) needs no camera
// permission, so neither has anything to do.
using Android.Content.PM;
using Android.Runtime;

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}
