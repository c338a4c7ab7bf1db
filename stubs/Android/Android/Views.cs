// Stand-in for Mono.Android (Android.Views, Android.Graphics, Android.Text and the namespaces the
// Droid code imports): native views as plain objects that hold what the Droid code sets and
// reads. A touch reaches a view only when the phone is told of one ("arrow FIELD").
using System;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        public int Width { get; internal set; }

        public int Height { get; internal set; }

        public event EventHandler<TouchEventArgs> Touch;

        // A finger touches the view; true when a handler used the touch.
        internal bool DispatchTouch(MotionEvent motion)
        {
            var args = new TouchEventArgs(false, motion);
            Touch?.Invoke(this, args);
            return args.Handled;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context)
        {
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float x;

        // x: from the view's left edge.
        internal MotionEvent(MotionEventActions action, float x)
        {
            Action = action;
            this.x = x;
        }

        public MotionEventActions Action { get; }

        public float GetX() => x;
    }
}

namespace Android.Views.InputMethods
{
    // Only here so that the namespace the Droid code imports exists.
    internal static class InputMethodsNamespace
    {
    }
}

namespace Android.Graphics
{
    public class Point : Java.Lang.Object
    {
        public int X;
        public int Y;
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public class Paint : Java.Lang.Object
    {
        // Every character is taken as 10 pixels wide.
        public float MeasureText(string text) => (text?.Length ?? 0) * 10f;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(int size)
        {
            Bounds = new Android.Graphics.Rect(0, 0, size, size);
        }

        public Android.Graphics.Rect Bounds { get; }
    }
}

namespace Android.Text
{
    public class TextPaint : Android.Graphics.Paint
    {
    }
}

namespace Android.Util
{
    // Only here so that the namespace the Droid code imports exists.
    internal static class UtilNamespace
    {
    }
}

namespace Android.Provider
{
    // Only here so that the namespace the Droid code imports exists.
    internal static class ProviderNamespace
    {
    }
}

namespace Android
{
    // The platform's own resources.
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}
