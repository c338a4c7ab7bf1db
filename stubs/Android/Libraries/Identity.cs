// Stand-in for the Android builds of ADAL (Microsoft.IdentityModel.Clients.ActiveDirectory:
// PlatformParameters, the activity sign-in UI would start from) and MSAL
// (Microsoft.Identity.Client: AuthenticationContinuationHelper, which hands an activity result to
// an interactive sign-in in progress). The MSAL stand-in signs in without a browser activity, so
// no sign-in ever waits for an activity result.
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Microsoft.IdentityModel.Clients.ActiveDirectory
{
    public class PlatformParameters : IPlatformParameters
    {
        public PlatformParameters(Activity callerActivity)
        {
        }
    }
}

namespace Microsoft.Identity.Client
{
    public static class AuthenticationContinuationHelper
    {
        public static void SetAuthenticationContinuationEventArgs(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }
    }
}
