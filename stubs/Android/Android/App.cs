// Stand-in for Mono.Android (Android.App): activities started the way Android starts them
// (StartActivity creates the activity and runs OnCreate, OnStart, OnResume on the main thread;
// the Application's activity lifecycle callbacks hear of each step), the Application class,
// the manifest attributes, and the dialogs the Droid code opens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }
    }

    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
            Instance = this;
            Context = this;
        }

        /// <summary>
        /// The stub ignores the handle and ownership arguments and makes a plain object, whereas
        /// Xamarin ties the instance to an existing Java peer.
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : this()
        {
        }

        // The application context.
        public static Context Context { get; private set; }

        internal static Application Instance { get; private set; }

        // Where the app is installed: the folder of its Application class's assembly.
        internal static string AppDirectory =>
            Path.GetDirectoryName((Instance?.GetType().Assembly ?? Assembly.GetExecutingAssembly()).Location);

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in callbacks.ToList())
                call(callback);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityDestroyed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityStarted(Activity activity);

            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : Context
    {
        // The task's activities, the one on screen last.
        static readonly List<Activity> stack = new List<Activity>();

        internal static Activity Current => stack.LastOrDefault();

        public Application Application => Application.Instance;

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) =>
            Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart() => Application?.Dispatch(c => c.OnActivityStarted(this));

        protected virtual void OnResume() => Application?.Dispatch(c => c.OnActivityResumed(this));

        protected virtual void OnPause() => Application?.Dispatch(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application?.Dispatch(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy() => Application?.Dispatch(c => c.OnActivityDestroyed(this));

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        // Android's back key when the page does not use it: the activity finishes.
        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            StandIn.Looper.Post(() => Close(this));
        }

        // Android's order: the old one pauses, the new one is created, started and resumed, then
        // the old one stops (and, if it keeps no history, is destroyed).
        internal static void Launch(Type type, Activity from)
        {
            var next = (Activity)Activator.CreateInstance(type);
            var previous = Current;
            previous?.OnPause();
            stack.Add(next);
            next.OnCreate(null);
            next.OnStart();
            next.OnResume();
            if (previous == null)
                return;
            // The stopping activity is never asked to save its state here. Android saves the state
            // of an activity that stops without finishing, so OnActivitySaveInstanceState is never
            // heard in this stub.
            previous.OnStop();
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                stack.Remove(previous);
                previous.OnDestroy();
            }
        }

        static void Close(Activity activity)
        {
            var wasTop = activity == Current;
            if (wasTop)
                activity.OnPause();
            // This stub fully stops and destroys the finishing activity before the one below it
            // starts and resumes, and it calls no OnRestart. Android pauses the finishing activity
            // first, then restarts, starts and resumes the one below, and only then stops and
            // destroys the finishing one.
            activity.OnStop();
            stack.Remove(activity);
            activity.OnDestroy();
            if (wasTop && Current != null)
            {
                Current.OnStart();
                Current.OnResume();
            }
        }

        // The phone is switched off: every activity stops, the one on screen first.
        internal static void CloseAll()
        {
            while (Current != null)
            {
                Current.IsFinishing = true;
                Close(Current);
            }
        }
    }

    public class Dialog : Java.Lang.Object, StandIn.IPopup
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public virtual void Show() => StandIn.Popups.Open(this);

        public virtual void Dismiss() => StandIn.Popups.Close(this);

        internal virtual IEnumerable<string> Lines() => new[] { "-- dialog --" };

        internal virtual bool SetDate(DateTime date) => false;

        IEnumerable<string> StandIn.IPopup.Lines() => Lines();

        bool StandIn.IPopup.Choose(string choice) => false;

        bool StandIn.IPopup.SetDate(DateTime date) => SetDate(date);

        void StandIn.IPopup.Cancel() => Dismiss();
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context)
        {
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> dateSet;
        DateTime date;

        // monthOfYear counts from 0, as on Android.
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : base(context)
        {
            dateSet = callBack;
            date = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        internal override IEnumerable<string> Lines() => new[] { $"-- date picker: {date:yyyy-MM-dd} --" };

        // The person picks a date and taps OK.
        internal override bool SetDate(DateTime picked)
        {
            date = picked;
            Dismiss();
            dateSet?.Invoke(this, new DateSetEventArgs(date.Year, date.Month - 1, date.Day));
            return true;
        }

        public class DateSetEventArgs : EventArgs
        {
            internal DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }

            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }
}
