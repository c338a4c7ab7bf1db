// Stand-in for Mono.Android (Android.Widget): text views, the list popup and its adapter, and
// toasts. Toast.Show prints the message on the phone's screen; a shown ListPopupWindow is
// printed with its choices until one is chosen ("choose CHOICE") or it is dismissed ("back").
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The context and duration are ignored, so every toast is printed once at once. A real
        /// Toast stays on screen for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Console.WriteLine("toast: " + text);
    }

    public class TextView : View
    {
        readonly Drawable[] drawables = new Drawable[4];
        string text = "";

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get => text;
            set
            {
                value ??= "";
                if (value == text)
                    return;
                text = value;
                TextSet?.Invoke(value);
            }
        }

        // Whoever shows this view's text (its renderer) hears each change.
        internal event Action<string> TextSet;

        public TextPaint Paint { get; } = new TextPaint();

        // Resource ids of the drawables beside the text; 0 is none.
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom)
        {
            // Whatever the resource id, any non-zero id gives a 48-unit drawable here. Android
            // loads the actual resource and uses its intrinsic size.
            drawables[0] = start == 0 ? null : new Drawable(48);
            drawables[1] = top == 0 ? null : new Drawable(48);
            drawables[2] = end == 0 ? null : new Drawable(48);
            drawables[3] = bottom == 0 ? null : new Drawable(48);
        }

        // Left, top, right, bottom (a left-to-right screen).
        public Drawable[] GetCompoundDrawables() => (Drawable[])drawables.Clone();
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public int SelectionStart { get; private set; }

        public void SetSelection(int index)
        {
            if (index < 0 || index > Text.Length)
                throw new ArgumentOutOfRangeException(nameof(index));
            SelectionStart = index;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public bool FastScrollAlwaysVisible { get; set; }

        public int SelectedItemPosition { get; private set; } = -1;

        public void SetSelection(int position) => SelectedItemPosition = position;
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public virtual int GetItemViewType(int position) => 0;

        internal abstract string TextAt(int position);
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly IList<T> objects;

        /// <summary>
        /// The context and layout resource id are ignored here, and rows are only their ToString
        /// text. Android inflates the given layout for each row.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.objects = objects;
        }

        public override int Count => objects.Count;

        internal override string TextAt(int position) => objects[position]?.ToString();
    }

    public class ListPopupWindow : Java.Lang.Object, StandIn.IPopup
    {
        readonly Context context;
        BaseAdapter adapter;

        public ListPopupWindow(Context context)
        {
            this.context = context;
        }

        public View AnchorView { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public int HorizontalOffset { get; set; }

        public bool Modal { get; set; }

        public bool IsShowing { get; private set; }

        // The list inside the popup; there is none until it shows.
        public ListView ListView { get; private set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public event EventHandler DismissEvent;

        public void SetAdapter(BaseAdapter adapter) => this.adapter = adapter;

        public void Show()
        {
            ListView ??= new ListView(context);
            IsShowing = true;
            StandIn.Popups.Open(this);
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            StandIn.Popups.Close(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        List<string> Choices() => Enumerable.Range(0, adapter?.Count ?? 0).Select(i => adapter.TextAt(i)).ToList();

        IEnumerable<string> StandIn.IPopup.Lines()
        {
            yield return "-- list --";
            var choices = Choices();
            for (var i = 0; i < choices.Count; i++)
                yield return $"{(ListView?.SelectedItemPosition == i ? ">" : " ")}({i + 1}) {choices[i]}";
        }

        // The person taps a row of the list.
        bool StandIn.IPopup.Choose(string choice)
        {
            var position = StandIn.Popups.Find(Choices(), choice);
            if (position < 0)
                return false;
            // The row's view is passed as null here. Android passes the View of the tapped row.
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(ListView, null, position, position));
            return true;
        }

        bool StandIn.IPopup.SetDate(DateTime date) => false;

        void StandIn.IPopup.Cancel() => Dismiss();
    }
}
