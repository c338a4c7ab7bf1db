using System;
using AndroidX.Fragment.App;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Content;

namespace NorraNex.Droid.Renderers
{
    /// <summary>
    /// Holds the initial date and the callback. OnDateSet is private and is not attached to any
    /// dialog in this class.
    /// </summary>
    public class DatePickerDialogFragment: AndroidX.Fragment.App.DialogFragment
    {
        private readonly Android.Content.Context _context;
        private readonly DateTime _date;
        private readonly Action<DateTime> _dateSetCallback;

        /// <summary>
        /// The fragment has no parameterless constructor, so Android cannot recreate it after
        /// process death or a configuration change.
        /// </summary>
        public DatePickerDialogFragment(Android.Content.Context context, DateTime date, Action<DateTime> dateSetCallback)
        {
            _context = context;
            _date = date;
            _dateSetCallback = dateSetCallback;
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs args)
        {
            _dateSetCallback(args.Date);
        }
    }
}
