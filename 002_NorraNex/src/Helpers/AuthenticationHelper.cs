using Microsoft.Graph;
using Microsoft.Identity.Client;
using Prism.Services;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorraNex.Helpers
{
    public static class AuthenticationHelper
    {
        // Client configuration
        public static string TokenForUser = null;
        public static DateTimeOffset expiration;

        private static GraphServiceClient graphClient = null;

        /// <summary>
        /// Restores the saved token at startup. Parse errors are swallowed and leave the user
        /// signed out.
        /// </summary>
        static AuthenticationHelper()
        {
            try
            {
                var accessToken = AccountStoreHelper.GetToken();
                var tokenExpireOn = AccountStoreHelper.GetTokenExpireOn();
                if(!string.IsNullOrEmpty(accessToken) && !string.IsNullOrEmpty(tokenExpireOn))
                { 
                    TokenForUser = accessToken;
                    expiration = DateTimeOffset.Parse(tokenExpireOn);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Signs the user out of the service.
        /// </summary>
        /// <remarks>
        /// If you want to switch users -- this is the first thing you should call.
        /// </remarks>
        /// <returns></returns>
        public static async Task<bool> SignOut()
        {
            // Never set to false, so callers always get true unless an exception is thrown.
            var allUsersSignedOut = true;
            var accounts = await App.IdentityClientApp.GetAccountsAsync();
            if (accounts != null)
            {
                // Accounts are fetched again after each removal, and the loop runs until the list
                // is empty.
                while (accounts.Any())
                {
                    await App.IdentityClientApp.RemoveAsync(accounts.First());
                    accounts = await App.IdentityClientApp.GetAccountsAsync();
                }
            }

            return allUsersSignedOut;
        }


        /// <summary>
        /// Gets an already signed in user from the client.
        /// </summary>
        /// <returns>
        /// Task that yields an authenticated user.
        /// </returns>
        public static async Task<string> GetTokenForUserAsync()
        {
            // first, see if we already have a valid, non-expired, token. 
            // if we do, use it...
            var user = string.Empty;
            // A token counts as expired 5 minutes early. For example, one expiring at 10:04 is
            // refreshed at 10:00.
            if (TokenForUser == null || expiration <= DateTimeOffset.UtcNow.AddMinutes(5))
            {
                var accounts = await App.IdentityClientApp.GetAccountsAsync();
                try
                {
                    var authResult = await App.IdentityClientApp
                        .AcquireTokenSilent(App.Scopes, accounts.FirstOrDefault())
                        .ExecuteAsync();

                    if (authResult != null)
                    {
                        TokenForUser = authResult.AccessToken;
                        expiration = authResult.ExpiresOn;
                        // user stays empty if no result is returned; that empty name is still
                        // saved below.
                        user = authResult.Account.Username;
                    }
                }
                catch (MsalUiRequiredException ex)
                {
                    // A MsalUiRequiredException happened on AcquireTokenSilentAsync. This indicates you need to call AcquireTokenAsync to acquire a token
                    _ = ex;

                    /* Force user to enter their credentials:
                     * This may be necessary if the user's token been expired or revoked:
                     * or if you need to refresh claims in the token 
                     * or enforce an interactive sign-in experience (like with 2-FA)
                     */
                    // Here we check the current platform. If it's Android, we pass in the parent activity
                    // otherwise leave the platform specific code empty and it will
                    // work the same way as if the platform dependent code was not added.
                    var authResultInteractive = App.IdentityClientApp.AcquireTokenInteractive(App.Scopes)
                        .WithUseEmbeddedWebView(true);

                    // Passes the parent window only when one is set, so platforms without one
                    // still sign in.
                    if (App.ParentWindow != null)
                    {
                        authResultInteractive = authResultInteractive.WithParentActivityOrWindow(App.ParentWindow);
                    }
                    
                    var authResult = await authResultInteractive.ExecuteAsync();

                    if (authResult != null)
                    {
                        TokenForUser = authResult.AccessToken;
                        expiration = authResult.ExpiresOn;
                        user = authResult.Account.Username;
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                var savedUser = AccountStoreHelper.GetUser();
                // A different saved user means the shared-folder and owner settings belong to
                // someone else, so they are cleared.
                if (!string.IsNullOrEmpty(savedUser) && string.Compare(savedUser, user, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // if we are signing in as different user, remove any active one drive settings
                    var success = Application.Current.Properties.Remove("IsUseSharedFolder");
                    success = Application.Current.Properties.Remove("SelectedOwner");
                }

                // Save User and credentials to secure storage locally 
                // want to retain if the app is closed... so we do not need to login again
                AccountStoreHelper.SaveCredentials(user, TokenForUser, System.Convert.ToString(expiration));
            }

            return TokenForUser;
        }

        public static GraphServiceClient GetAuthenticatedClient()
        {
            // The client is created once and reused. Each request asks for the token again, so a
            // refresh happens per call as needed.
            if (graphClient == null)
            {
                // Create Microsoft Graph client.
                try
                {
                    graphClient = new GraphServiceClient(
                        Environment.GetEnvironmentVariable("NORRANEX_GRAPH_URL") ?? "https://graph.microsoft.com/v1.0",
                        new DelegateAuthenticationProvider(
                            async (requestMessage) =>
                            {
                                var token = await AuthenticationHelper.GetTokenForUserAsync();

                                // Append the access token to the request.
                                requestMessage.Headers.Authorization = new AuthenticationHeaderValue("bearer", token);
                            }));
                    return graphClient;
                }
                catch (Exception ex)
                {
                    // On failure the alert is shown without being awaited, and null is returned.
                    Application.Current.MainPage.DisplayAlert("Error", "Could not create a graph client: " + ex.Message, "OK");
                }
            }

            return graphClient;
        }

        public static async Task<bool> LoginConfirmationDialog(IPageDialogService dialogService)
        {
            var loggedIn = IsUserLoggedIn();
            if (loggedIn)
            {
                return true;
            }

            return await dialogService.DisplayAlertAsync("Login Required", 
                "Connection to Microsoft OneDrive is needed. This may take a few moments.",
                "Continue", "Cancel");
        }

        /// <summary>
        /// Uses the same 5-minute margin as GetTokenForUserAsync, so both agree on when a new
        /// sign-in is needed.
        /// </summary>
        public static bool IsUserLoggedIn()
        {
            // check if token exists
            if (TokenForUser == null || expiration <= DateTimeOffset.UtcNow.AddMinutes(5))
            {
                return false;
            }

            return true;
        }

        // utility method to reset authenticated user to initial state
        // also removes the OneDrive settings AFTER signout completed
        public static async Task<bool> Reset()
        {
            // Any exception from sign-out makes the result false.
            var success = false;
            try
            {
                success = await SignOut();
               
                // graph client, user and token no longer valid once sign out complete
                graphClient = null;
                TokenForUser = null;
                AccountStoreHelper.DeleteCredentials();

                // these values are invalid from this user session so remove; a value never stored
                // leaves the result as the sign-out gave it.
                if (success)
                {
                    Application.Current.Properties.Remove("IsUseSharedFolder");
                    Application.Current.Properties.Remove("SelectedOwner");
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }
    }
}
