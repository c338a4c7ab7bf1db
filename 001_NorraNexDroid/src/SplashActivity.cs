/*
 * Launcher activity, shown with the splash theme, that immediately starts MainActivity. NoHistory
 * drops it from the back stack.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;


namespace NorraNex.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            StartActivity(typeof(MainActivity));
        }
    }
}
