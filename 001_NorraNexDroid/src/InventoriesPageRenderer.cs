/*
 * Attaches InventoriesPage to Android rendering and sets its platformParameters from the hosting
 * Activity, so ADAL authentication started from that page can open its UI.
 */
using Android.Content;
using Android.Views;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using NorraNex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(InventoriesPage), typeof(NorraNex.Droid.InventoriesPageRenderer))]
namespace NorraNex.Droid
{
    class InventoriesPageRenderer : PageRenderer
    {
        private InventoriesPage page;

        public InventoriesPageRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                page = (e.NewElement as InventoriesPage);
                // Needs both an Activity context and a real InventoriesPage; if either is missing,
                // no parameters are set.
                if (Context is Android.App.Activity currentActivity && page != null)
                    page.platformParameters = new PlatformParameters(currentActivity);
            }
        }
    }
}
