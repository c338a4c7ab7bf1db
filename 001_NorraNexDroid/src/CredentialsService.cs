using NorraNex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Auth;

[assembly: Xamarin.Forms.Dependency(typeof(NorraNex.Droid.CredentialsService))]
namespace NorraNex.Droid
{
    /// <summary>
    /// Keeps one Xamarin.Auth account per app name in secure storage. Each getter reads the first
    /// stored account.
    /// </summary>
    public class CredentialsService : ICredentialsService
    {
        [Obsolete]
        public CredentialsService()
        {
            // This runs fire-and-forget from the constructor. Reads made right after construction
            // can run before old accounts have been moved into secure storage.
            MigrateOldAccounts();
        }

        [Obsolete]
        private async void MigrateOldAccounts()
        {
            IEnumerable<Account> accounts = AccountStore.Create().FindAccountsForService(App.AppName);
            await SecureStorageAccountStore.MigrateAllAccountsAsync(App.AppName, accounts);
        }

        /// <summary>
        /// Gets the current user's display name
        /// </summary>
        public string UserName 
        { 
            get
            {
                // Blocking on .Result makes this getter synchronous. GetAccounts does its lookup
                // off the calling thread, so the block never waits for that thread.
                List<Account> accounts = GetAccounts().Result;
                Account account = accounts.FirstOrDefault();

                return account?.Username;
            }
        }

        private async Task<List<Account>> GetAccounts()
        {
            return await Task.Run(() => SecureStorageAccountStore.FindAccountsForServiceAsync(App.AppName)).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the current user's Token
        /// </summary>
        public string Token
        {
            get
            {
                List<Account> accounts = GetAccounts().Result;
                Account account = accounts.FirstOrDefault();

                // The indexer throws if the account has no "Token" property. SaveCredentials
                // always adds that property.
                return account?.Properties["Token"];
            }
        }

        /// <summary>
        /// Gets the current user's Token Expiration
        /// </summary>
        public string TokenExpireOn 
        { 
            get
            {
                List<Account> accounts = GetAccounts().Result;
                Account account = accounts.FirstOrDefault();

                return account?.Properties["TokenExpireOn"];
            }
        }

        /// <summary>
        /// Saves the users credentials after successful login
        /// </summary>
        /// <param name="userName">User's Display name</param>
        /// <param name="token">User's auth token</param>
        /// <param name="tokenExpireOn">Auth token expiration</param>
        public void SaveCredentials(string userName, string token, string tokenExpireOn)
        {
            // Blank values are dropped silently. Nothing is stored and the caller gets no signal.
            if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrWhiteSpace(token) || string.IsNullOrWhiteSpace(tokenExpireOn))
                return;

            Account account = new Account { Username = userName };
            account.Properties.Add("Token", token);
            account.Properties.Add("TokenExpireOn", tokenExpireOn);

            // The save is not awaited, so a read straight after this call may not see the new
            // account yet.
            SaveAccount(account);
        }

        private async void SaveAccount(Account acct)
        {
            await SecureStorageAccountStore.SaveAsync(acct, App.AppName);
        }

        /// <summary>
        /// Deletes the stored user credentials
        /// </summary>
        public void DeleteCredentials()
        {
            List<Account> accounts = GetAccounts().Result;
            // With no stored account this passes null to DeleteAccountAsync.
            DeleteAccount(accounts.FirstOrDefault());
        }

        private async void DeleteAccount(Account acct)
        {
            await SecureStorageAccountStore.DeleteAccountAsync(acct, App.AppName);
        }

        public bool DoCredentialsExist()
        {
            List<Account> accounts = GetAccounts().Result;
            if (accounts == null)
                return false;

            // False when the store returns null or an empty list.
            return accounts.Any();
        }
    }
}
