/*
 * Turns a CompositeControl entry into an Android text field with an optional drop-down arrow at
 * its end. OnElementChanged and Element_PropertyChanged add the arrow when ShowDropdown is true.
 * OnTouch watches each finger release, and when one lands on the arrow it opens a date picker for
 * the "Date" field type, or a list popup of SelectionValues otherwise. A picked date is written
 * straight into the native EditText by a callback. A picked list item is written by
 * PopupWindow_ItemClick, and the dismiss handler then moves the cursor to the end.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Provider;
using AndroidX.Fragment.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using NorraNex.Controls;
using NorraNex.Droid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CompositeControl), typeof(NorraNex.Droid.Renderers.CompositeControlRenderer))]
namespace NorraNex.Droid.Renderers
{
    internal class CompositeControlRenderer : EntryRenderer
    {
        private const int MIN_POPUP_WIDTH = 325;

        public CompositeControlRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Handlers are detached from the old element and attached to the new one, so a
            // renderer that is reused does not keep reacting to the first element's changes or
            // handle each touch twice.
            if (e.OldElement != null)
            {
                Control.Touch -= OnTouch;
                e.OldElement.PropertyChanged -= Element_PropertyChanged;
            }

            if (e.NewElement != null)
            {
                Control.Touch += OnTouch;
                Element.PropertyChanged += Element_PropertyChanged;
            }

            if (Control != null)
            {
                CompositeControl cc = (CompositeControl)this.Element;

                // Provide a downarrow image on the right edge of the control (none once detached)
                if (cc?.ShowDropdown == true)
                {
                    Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.arrow_drop_down, 0);
                }
            }
        }

        private void Element_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these two property changes re-check ShowDropdown. The arrow is added here but
            // never removed.
            if (e.PropertyName == "FieldType" || e.PropertyName == "SelectionValues")
            {
                CompositeControl cc = (CompositeControl)this.Element;

                // Provide a downarrow image on the right edge of the control
                if (cc.ShowDropdown == true)
                {
                    Control.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.arrow_drop_down, 0);
                }
            }
        }

        private void OnTouch(object sender, TouchEventArgs e)
        {
            CompositeControl cc = (CompositeControl)this.Element;

            // Only the release (Up) of a touch is acted on; every other event is left unhandled,
            // so the EditText keeps its normal focus and cursor behaviour. Example: a view 400 px
            // wide with a 48 px arrow treats a release at X 352 or more as a tap on the arrow.
            if (Control != null && e.Event.Action == Android.Views.MotionEventActions.Up)
            {
                // Check if user touched the drop arrow
                EditText editText = Control;
                // A touch counts as a tap on the arrow when its X in the view lies within the end
                // drawable's width of the view's right edge. This assumes a left-to-right layout.
                if (cc.ShowDropdown == true && e.Event.GetX() >= editText.Width - editText.GetCompoundDrawables()[2].Bounds.Width())
                {
                    // React to the click
                    if (cc.FieldType == "Date")
                    {
                        DateTime curDate = DateTime.MinValue;
                        Action<DateTime> dateSetCallback = (pickedDate) =>
                        {
                            if (editText != null)
                            {
                                // Writes invariant month-first text in the same format the parse
                                // below expects, so reopening the picker starts on the date just
                                // chosen.
                                editText.Text = pickedDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                                // Puts the cursor after the new text.
                                editText.SetSelection(editText.Text.Length);
                            }
                        };


                        // The text is read month-first, as the callback above writes it, whatever
                        // the phone's culture. When parsing fails, curDate is set to MinValue,
                        // which the next check turns into today.
                        DateTime.TryParseExact(editText.Text, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out curDate);
                        // A field that holds the earliest representable date also parses to
                        // MinValue, so it too opens on today.
                        if (curDate == DateTime.MinValue)
                        {
                            curDate = DateTime.Now;
                        }

                        ShowDatePopup(this.Context, curDate, dateSetCallback);
                    }
                    else
                    {
                        string currentString = editText.Text;
                        Action<string> stringSetCallback = (pickedString) =>
                        {
                            if (editText != null)
                            {
                                editText.Text = pickedString;
                            }
                        };

                        ShowListPopup(this.Context, currentString, stringSetCallback);
                    }
                    // Marking the release as handled keeps the EditText from also processing the
                    // tap on the arrow.
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
            else
            {
                e.Handled = false;
            }
            
        }
        
        private void ShowDatePopup(Android.Content.Context context, DateTime date, Action<DateTime> dateSetCallback)
        {

            // GetActivity resolves the hosting activity from the context. The direct cast requires
            // a FragmentActivity, and when no activity is found nothing is shown.
            var activity = (FragmentActivity)context.GetActivity();
            if (activity != null)
            {
                var ft = activity.SupportFragmentManager.BeginTransaction();
                var datePickerFragment = new DatePickerDialogFragment(context, date, dateSetCallback);
                // The tag names this fragment in the support fragment manager.
                datePickerFragment.Show(ft, "datepicker_dialog");
            }
        }

        private void ShowListPopup(Android.Content.Context context, string currentString, Action<string> stringSetCallback)
        {
            CompositeControl cc = (CompositeControl)(this.Element);
            // Without any selection values, a tap on the arrow opens nothing.
            if (cc.SelectionValues != null && cc.SelectionValues.Count > 0)
            {
                var listPopupWindow = new ListPopupWindow(context);

                // Each value is shown as one plain text row.
                var adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleListItem1, cc.SelectionValues);
                listPopupWindow.SetAdapter(adapter);

                // Set the popup's maximum height and width
                listPopupWindow.AnchorView = Control;
                Android.Graphics.Point screenSize = new Android.Graphics.Point();
                screenSize.X = (int)DeviceDisplay.MainDisplayInfo.Width;
                screenSize.Y = (int)DeviceDisplay.MainDisplayInfo.Height;
                // The height is half the display height in pixels, e.g. 960 on a display 1920
                // pixels tall.
                listPopupWindow.Height = screenSize.Y / 2;

                // Choosing a row is handled by PopupWindow_ItemClick, which writes the value into
                // the field.
                listPopupWindow.ItemClick += PopupWindow_ItemClick;

                // Set the popup's width to that of the widest value
                string maskText = cc.MaskText;
                // The mask placeholders X and N are swapped for W, a wide letter, so "XXX-NN" is
                // measured as "WWW-WW" and the popup fits the widest value the mask allows.
                maskText = maskText.Replace('X', 'W');
                maskText = maskText.Replace('N', 'W');
                var textPaint = Control.Paint;
                float textWidth = textPaint.MeasureText(maskText);
                float wwidth = textPaint.MeasureText("W");
                // Four extra W widths leave room for padding: a 300 px mask with a 30 px W gives
                // 420 px.
                listPopupWindow.Width = (int)(textWidth + 4f * wwidth);

                // Narrow masks are raised to 325 px; for example, 200 + 4 × 20 = 280 becomes 325.
                if (listPopupWindow.Width<MIN_POPUP_WIDTH)
                {
                    listPopupWindow.Width = MIN_POPUP_WIDTH;
                }
                
                int viewType = adapter.GetItemViewType(1);
                Type adapterType = adapter.GetType();

                // Right-aligns the popup with the field's right edge: a 600 px field and a 420 px
                // popup give an offset of 180. A popup wider than the field gets a negative offset
                // and extends to the left.
                listPopupWindow.HorizontalOffset = Control.Width - listPopupWindow.Width;

                // While the modal popup is open it takes all touches, until it is dismissed.
                listPopupWindow.Modal = true;

                // Show the popup window
                listPopupWindow.Show();
                // On dismissal, the cursor is moved to the end of the field's text.
                listPopupWindow.DismissEvent += PopupWindow_DismissEvent;

                // Position the selection indicator after popup opens
                if (listPopupWindow.ListView != null)
                {
                    listPopupWindow.ListView.FastScrollAlwaysVisible = true;

                    // With an empty field, the list stays at its first row.
                    if (cc.Text != null && cc.Text.Length > 0)
                    {
                        int index = 0;
                        bool found = false;
                        // Finds the first value that starts with the current text, ignoring case.
                        // Values shorter than the text are skipped, and longer ones are cut to its
                        // length. With text "ab" and values "a", "Abc", "abd", the value "a" is
                        // skipped and "Abc" matches at index 1.
                        foreach (string str in cc.SelectionValues)
                        {
                            string nstr = str;
                            if (nstr.Length < cc.Text.Length)
                            {
                                index++;
                                continue;
                            }
                            else if (nstr.Length > cc.Text.Length)
                            {
                                nstr = nstr.Substring(0, cc.Text.Length);
                            }

                            if (String.Compare(cc.Text, nstr, true) == 0)
                            {
                                found = true;
                                break;
                            }
                            else
                            {
                                index++;
                            }
                        }

                        if (found)
                        {
                            listPopupWindow.ListView.SetSelection(index);
                        }
                        else
                        {
                            // When no value matches, the list scrolls to the top.
                            listPopupWindow.ListView.SetSelection(0);
                        }

                        

                    }
                }
            }
        }

        private void PopupWindow_DismissEvent(object sender, EventArgs e)
        {
            // The anchor was set to Control, the native edit text, so this cast holds for popups
            // made by this renderer.
            ListPopupWindow listPopupWindow = (ListPopupWindow)sender;
            FormsEditText anchorView = (FormsEditText)listPopupWindow.AnchorView;
            anchorView.SetSelection(anchorView.Text.Length);
        }

        private void PopupWindow_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ListPopupWindow listPopupWindow = (ListPopupWindow)sender;

            CompositeControl cc = (CompositeControl)(this.Element);
            // ArrayAdapter reports each row's position as its id, so the id indexes
            // SelectionValues directly.
            Control.Text = cc.SelectionValues[(int)e.Id];

            // Dismissing raises DismissEvent, which moves the cursor behind the new text.
            listPopupWindow.Dismiss();
        }
    }
}
