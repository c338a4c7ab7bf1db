// Stand-in for Microsoft.IdentityModel.Clients.ActiveDirectory (ADAL; its Android build needs a
// real Android): only IPlatformParameters, the type the shared pages hold. The Android-only
// PlatformParameters(Activity) class lives in the Android stand-in (stubs/Android).
namespace Microsoft.IdentityModel.Clients.ActiveDirectory
{
    public interface IPlatformParameters
    {
    }
}
