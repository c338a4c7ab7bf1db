// Stand-in for AndroidX (AndroidX.Fragment.App, AndroidX.AppCompat.App): the activity classes
// Xamarin.Forms' activity derives from, and dialog fragments, which show the dialog that
// OnCreateDialog makes.
using Android.App;
using Android.OS;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager fragments;

        public FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this);
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        internal FragmentActivity Activity { get; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal FragmentTransaction(FragmentManager manager)
        {
            Manager = manager;
        }

        internal FragmentManager Manager { get; }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        // Adds the fragment to the activity and shows its dialog.
        public int Show(FragmentTransaction transaction, string tag)
        {
            // The dialog is created and shown at once, and 0 is returned. Android only adds the
            // fragment in a committed transaction and creates and shows its dialog later, when the
            // fragment manager runs that transaction.
            Activity = transaction.Manager.Activity;
            Dialog = OnCreateDialog(null);
            Dialog?.Show();
            return 0;
        }

        public void Dismiss() => Dialog?.Dismiss();
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}
