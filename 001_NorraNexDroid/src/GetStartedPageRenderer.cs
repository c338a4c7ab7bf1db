/*
 * Android renderer for GetStartedPage that stores ADAL PlatformParameters, wrapping the current
 * Activity, on the page whenever a page is attached.
 */
using Android.Content;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using NorraNex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GetStartedPage), typeof(NorraNex.Droid.GetStartedPageRenderer))]
namespace NorraNex.Droid
{
    class GetStartedPageRenderer : PageRenderer
    {
        GetStartedPage page;
        public GetStartedPageRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            // A null NewElement means the renderer is being detached, so nothing is assigned.
            if (e.NewElement != null)
            {
                page = (e.NewElement as GetStartedPage);
                if (Context is Android.App.Activity currentActivity && page != null)
                    page.platformParameters = new PlatformParameters(currentActivity);
            }
        }
    }
}
