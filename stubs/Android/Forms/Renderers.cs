// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity (LoadApplication puts the
// app on the phone's text screen, StandIn.Screen), the renderer classes the Droid code derives
// from, ExportRendererAttribute and ElementChangedEventArgs. The screen creates the renderer
// registered for each element it shows and hands it the element, so OnElementChanged runs.
// EntryRenderer's native control is a FormsEditText whose text follows the Entry's and back.
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public static class ContextExtensions
    {
        /// <summary>
        /// Only a context that is itself an activity gives one here, unlike Xamarin.Forms, which
        /// also unwraps ContextWrapper base contexts until it finds an activity.
        /// </summary>
        public static Activity GetActivity(this Context context) => context as Activity;
    }

    public class FormsAppCompatActivity : AppCompatActivity
    {
        Xamarin.Forms.Application application;
        bool started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            this.application = application;
            Xamarin.Forms.Application.Current = application;
            StandIn.Screen.Load(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null)
                return;
            if (started)
                application.SendResume();
            else
                application.SendStart();
            started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }

        // The page gets the back key first (a navigation page pops, an open menu closes).
        public override void OnBackPressed()
        {
            if (!StandIn.Screen.BackPressed())
                base.OnBackPressed();
        }
    }

    // What the screen knows of every renderer.
    internal interface IRenderer
    {
        void SetElement(VisualElement element);

        global::Android.Views.View NativeView { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        internal virtual global::Android.Views.View NativeView => this;

        global::Android.Views.View IRenderer.NativeView => NativeView;

        void IRenderer.SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TElement)element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        internal override global::Android.Views.View NativeView => Control;

        /// <summary>
        /// Only stores the control, unlike Xamarin.Forms, which also adds it to the renderer as a
        /// child view.
        /// </summary>
        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    // The web view: "loads" its source, telling the element it navigated there.
    public class WebViewRenderer : VisualElementRenderer<WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            // No page is loaded: both events report success at once, and sources other than a URL
            // send nothing, unlike Xamarin.Forms, which loads the source in an Android WebView.
            if (e.NewElement?.Source is UrlWebViewSource source)
            {
                var controller = (IWebViewController)e.NewElement;
                controller.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url));
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, WebNavigationResult.Success));
            }
        }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.OldElement != null)
                e.OldElement.PropertyChanged -= ElementPropertyChanged;
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new FormsEditText(Context));
                    Control.TextSet += text => ((IElementController)Element)?.SetValueFromRenderer(Entry.TextProperty, text);
                }
                Control.Text = e.NewElement.Text;
                e.NewElement.PropertyChanged += ElementPropertyChanged;
            }
            base.OnElementChanged(e);
        }

        void ElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.TextProperty.PropertyName)
                Control.Text = Element.Text;
        }
    }
}
