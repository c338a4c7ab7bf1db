/*
 * Gives each TermsPoliciesPage shown on Android a PlatformParameters object built from its hosting
 * activity, storing it in the page's platformParameters field when the page is attached to this
 * renderer. ADAL's PlatformParameters tie interactive sign-in to that activity.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using NorraNex.Droid;
using NorraNex.Views;
using Android.Content;
using Java.Interop;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

[assembly: ExportRenderer(typeof(TermsPoliciesPage), typeof(NorraNex.Droid.TermsPoliciesPageRenderer))]
namespace NorraNex.Droid
{
    internal class TermsPoliciesPageRenderer : PageRenderer
    {
        private TermsPoliciesPage page;

        public TermsPoliciesPageRenderer(Context context) : base(context)
        {  
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                page = e.NewElement as TermsPoliciesPage;
                var activity = this.Context as Android.App.Activity;
                // When the page is not a TermsPoliciesPage, or the context is not an activity, the
                // page's parameters are left unset.
                if (page != null && activity != null)
                {
                    page.platformParameters = new PlatformParameters(activity);
                }
            }
        }
    }
}
