using System;
using AndroidX.Fragment.App;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Content;

namespace NorraNex.Droid.Renderers
{
    /// <summary>
    /// Holds the initial date and the callback; the dialog it makes calls OnDateSet when a date is
    /// set. A fragment that Android re-creates has neither: it opens on today and sets nothing.
    /// </summary>
    public class DatePickerDialogFragment: AndroidX.Fragment.App.DialogFragment
    {
        private readonly Android.Content.Context _context;
        private readonly DateTime _date;
        private readonly Action<DateTime> _dateSetCallback;

        /// <summary>
        /// Android re-creates the fragment after process death or a configuration change through
        /// this parameterless constructor.
        /// </summary>
        public DatePickerDialogFragment() : this(null, DateTime.Now, null)
        {
        }

        public DatePickerDialogFragment(Android.Content.Context context, DateTime date, Action<DateTime> dateSetCallback)
        {
            _context = context;
            _date = date;
            _dateSetCallback = dateSetCallback;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new DatePickerDialog(_context ?? Activity, OnDateSet, _date.Year, _date.Month - 1, _date.Day);
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs args)
        {
            _dateSetCallback?.Invoke(args.Date);
        }
    }
}
