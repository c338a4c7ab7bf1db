/*
 * Renders FilesPage on Android and gives the page ADAL PlatformParameters built from the hosting
 * Activity, which the library needs to show interactive sign-in.
 */
using Android.Content;
using Android.Views;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using NorraNex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FilesPage), typeof(NorraNex.Droid.FilesPageRenderer))]
namespace NorraNex.Droid
{
    class FilesPageRenderer : PageRenderer
    {
        FilesPage page;

        public FilesPageRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                page = (e.NewElement as FilesPage);
                // Skipped when Context is not an Activity or the element is not a FilesPage,
                // leaving platformParameters as it was.
                if (Context is Android.App.Activity currentActivity && page != null)
                {
                    page.platformParameters = new PlatformParameters(currentActivity);
                }
            }
        }
    }
}
