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
    /// set.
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

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new DatePickerDialog(_context, OnDateSet, _date.Year, _date.Month - 1, _date.Day);
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs args)
        {
            _dateSetCallback(args.Date);
        }
    }
}
