/*
 * Resolves the platform ICredentialsService through DependencyService once and keeps it in a
 * static field, so every read of user name, token and expiry and every save or delete goes to that
 * one instance. A save first deletes any stored credentials, so the new set replaces the old one.
 */
using NorraNex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorraNex.Helpers
{
    public static class AccountStoreHelper
    {
        /// <summary>
        /// Stays null until the first GetCredentialsService call; if the lookup yields null, the
        /// next call tries again.
        /// </summary>
        private static ICredentialsService m_credentialsService;

        /// <summary>
        /// Return the credential service from the current platform, caching it for future requests
        /// </summary>
        /// <returns>ICredentialsService</returns>
        public static ICredentialsService GetCredentialsService()
        {
            if (null == m_credentialsService)
            {
                m_credentialsService = DependencyService.Get<ICredentialsService>();
            }

            return m_credentialsService;
        }

        public static string GetUser()
        {
            return GetCredentialsService().UserName;
        }

        public static string GetToken()
        {
            return GetCredentialsService().Token;
        }

        public static string GetTokenExpireOn()
        {
            return GetCredentialsService().TokenExpireOn;
        }

        public static void SaveCredentials(string userName, string token, string tokenExpireOn)
        {
            // Deleting first means the service is never asked to save over an existing entry.
            if (GetCredentialsService().DoCredentialsExist())
            {
                GetCredentialsService().DeleteCredentials();
            }
            GetCredentialsService().SaveCredentials(userName, token, tokenExpireOn);
        }

        public static void DeleteCredentials()
        {
            GetCredentialsService().DeleteCredentials();
        }
    }
}
