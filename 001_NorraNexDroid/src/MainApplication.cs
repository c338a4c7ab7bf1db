/*
 * Registers itself for every activity's lifecycle callbacks at startup. The static ActivityContext
 * therefore holds the last activity that was created, started or resumed. Pausing, stopping or
 * destroying an activity leaves it unchanged.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace NorraNex.Droid
{
    /// <summary>
    /// The app's Application class. ActivityContext is the activity currently running, kept up to
    /// date through the activity lifecycle callbacks.
    /// </summary>
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        public static Activity ActivityContext { get; private set; }

        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Android runs Application.OnCreate before any activity is created, so the callbacks
            // are in place for the first activity.
            RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => ActivityContext = activity;

        public void OnActivityStarted(Activity activity) => ActivityContext = activity;

        public void OnActivityResumed(Activity activity) => ActivityContext = activity;

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }
    }
}
