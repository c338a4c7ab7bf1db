// Stand-in for the person using the phone: the commands, run on the app's main thread.
//   tap TEXT         a button, link, icon, toolbar item or list row
//   type FIELD TEXT  an entry or search bar (by its label, placeholder or number); then Enter
//   search TEXT      the search bar on screen: types TEXT and presses search
//   toggle SWITCH    a switch (by the label before it, or number)
//   pick PICKER CHOICE
//   answer BUTTON    a button of the open alert
//   back             the back key (closes an alert, popup or the menu first)
//   menu             the menu button of a FlyoutPage
//   scroll           the list (or carousel) on screen shows its next screenful
//   pull             pulls the list on screen down: its refresh
//   arrow FIELD      touches the drop-down arrow at the end of a field
//   choose CHOICE    a choice of the open list popup (text or number)
//   date YYYY-MM-DD  the open date picker: picks the date, OK
//   camera CODE      the camera of the scanner view on screen sees a barcode
//   laser CODE       the Unitech scan service reads a barcode (a broadcast to its receivers)
//   launch           the app's icon, once the app is closed: starts it again in the same process
// Elements are found by what the screen shows (exactly, else as part of it, case-insensitive)
// or by the number printed beside them. Each returns an error to print, or null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content;
using StandIn;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace NorraNex.Device
{
    internal static class Commands
    {
        internal static string Do(string verb, string argument)
        {
            switch (verb)
            {
                case "answer":
                    return Screen.Answer(argument) ? null : $"the alert has no button \"{argument}\"";
                case "back":
                    if (Screen.CancelAlert())
                        return null;
                    if (Popups.Top != null)
                    {
                        Popups.Top.Cancel();
                        return null;
                    }
                    if (Screen.CloseMenu())
                        return null;
                    if (Android.App.Activity.Current == null)
                        return "the app is not running";
                    Android.App.Activity.Current.OnBackPressed();
                    return null;
                case "choose":
                    return Popups.Top == null ? "no list is open" : Popups.Top.Choose(argument) ? null : $"the list has no \"{argument}\"";
                case "date":
                    if (!DateTime.TryParseExact(argument, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        return "date takes YYYY-MM-DD";
                    return Popups.Top?.SetDate(date) == true ? null : "no date picker is open";
                case "laser":
                    return Laser(argument);
                case "launch":
                    if (Android.App.Activity.Current != null)
                        return "the app is running";
                    Phone.Launch(Android.App.Application.Instance);
                    return null;
            }

            if (Screen.AlertOpen)
                return "an alert is open: answer it (or go back)";
            if (Popups.Top != null)
                return "a popup is open: choose from it (or go back)";
            var items = Screen.Items();
            switch (verb)
            {
                case "tap":
                    return With(Find(items.Where(i => i.Tap != null), argument), argument, i => i.Tap());
                case "type":
                    var (field, text) = FindWithRest(items.Where(i => i.Type != null), argument);
                    return With(field, argument, i => i.Type(text));
                case "search":
                    var bar = items.FirstOrDefault(i => i.Search != null);
                    return bar == null ? "no search bar on screen" : With(bar, argument, i => i.Search(argument));
                case "toggle":
                    return With(Find(items.Where(i => i.Toggle != null), argument), argument, i => i.Toggle());
                case "pick":
                    var (picker, choice) = FindWithRest(items.Where(i => i.Pick != null), argument);
                    return picker == null ? $"no picker \"{argument}\" on screen" : picker.Pick(choice) ? null : $"the picker has no \"{choice}\"";
                case "arrow":
                    var arrowField = Find(items.Where(i => i.Arrow != null), argument);
                    return arrowField == null ? $"no field with an arrow \"{argument}\" on screen" : arrowField.Arrow() ? null : "the touch did nothing";
                case "menu":
                    return Screen.OpenMenu() ? null : "this page has no menu";
                case "scroll":
                    return Screen.Scroll() ? null : "nothing more to scroll to";
                case "pull":
                    return Screen.Pull() ? null : "no list to pull on screen";
                case "camera":
                    return Camera(items, argument);
            }
            return $"unknown command \"{verb}\"";
        }

        static string With(ScreenItem item, string name, Action<ScreenItem> action)
        {
            if (item == null)
                return $"no \"{name}\" on screen";
            action(item);
            return null;
        }

        // By number, then by a name shown exactly, then by a name containing it.
        internal static ScreenItem Find(IEnumerable<ScreenItem> items, string name)
        {
            var list = items.ToList();
            name = Normal(name);
            return FindExact(list, name)
                ?? (name.Length == 0 ? null : list.FirstOrDefault(i => i.Names.Any(n => Normal(n).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)));
        }

        // "FIELD TEXT": the longest leading words that name an element, and the words after them.
        static (ScreenItem Item, string Remainder) FindWithRest(IEnumerable<ScreenItem> items, string argument)
        {
            var list = items.ToList();
            var words = argument.Split(' ');
            foreach (var exact in new[] { true, false })
                for (var k = words.Length; k >= 1; k--)
                {
                    var name = string.Join(" ", words.Take(k));
                    var found = exact ? FindExact(list, name) : Find(list, name);
                    if (found != null)
                        return (found, string.Join(" ", words.Skip(k)));
                }
            return (null, "");
        }

        static ScreenItem FindExact(List<ScreenItem> items, string name)
        {
            name = Normal(name);
            bool Is(string n) => string.Equals(Normal(n), name, StringComparison.OrdinalIgnoreCase);
            return int.TryParse(name, out var number)
                ? items.FirstOrDefault(i => i.Number == number)
                : items.FirstOrDefault(i => i.Names.Any(Is)) ?? items.FirstOrDefault(i => i.LaterNames.Any(Is));
        }

        static string Normal(string name) => (name ?? "").Trim().TrimEnd(':').Trim();

        static string Camera(IReadOnlyList<ScreenItem> items, string code)
        {
            var view = items.Select(i => i.Element).OfType<ZXingScannerView>().FirstOrDefault();
            if (view == null)
                return "no camera view on screen";
            var result = new Result(code, Encoding.UTF8.GetBytes(code), new ResultPoint[0], BarcodeFormat.CODE_128);
            return view.RaiseScanResult(result) ? null : "the camera is not scanning";
        }

        // The Unitech scan service read a barcode: it broadcasts the data to its receivers.
        static string Laser(string code)
        {
            var intent = new Intent(NorraNex.Droid.UnitechScanner.RECEIVE_DATA);
            intent.PutExtra("text", code);
            return Context.Broadcast(intent) > 0 ? null : "no app listens to the scan service";
        }
    }
}
