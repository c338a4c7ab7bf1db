/*
 * Stores Xamarin.Auth accounts for each service as one JSON array in SecureStorage under the
 * service id, with the username identifying each entry in that list. Every save or delete reads
 * the whole list, edits it in memory and writes it all back. MigrateAllAccountsAsync merges
 * accounts from another source once per service, and a flag stored under its own key records that
 * this was done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace NorraNex.Droid {

    public class SecureStorageAccountStore {
        private const string XamarinAuthAccountStoreMigratedKey = "XamarinAuthAccountStoreMigrated";
        private const string XamarinAuthAccountStoreMigratedValue = "1";

        public static async Task SaveAsync(Account account, string serviceId) {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            // Saving an existing username replaces that entry and moves it to the end of the list.
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Add(account);
            var json = JsonConvert.SerializeObject(accounts);
            await SecureStorage.SetAsync(serviceId, json);
        }

        public static async Task<List<Account>> FindAccountsForServiceAsync(string serviceId) {
            // When nothing is stored yet, the deserializer throws on the null value, and
            // unreadable JSON throws too. Both cases yield an empty list, which the next write
            // replaces.
            var json = await SecureStorage.GetAsync(serviceId);
            List<Account> accounts;
            try {
                accounts = JsonConvert.DeserializeObject<List<Account>>(json);
            } catch {
                accounts = new List<Account>();
            }
            return accounts;
        }

        /// <summary>
        /// The flag is written only once the merged list is saved, so a failure partway through
        /// leaves the migration to run again.
        /// </summary>
        public static async Task MigrateAllAccountsAsync(string serviceId, IEnumerable<Account> accountStoreAccounts) {
            // The flag key is the constant prefix followed by the service id, so each service is
            // migrated separately.
            var migrated = await SecureStorage.GetAsync(XamarinAuthAccountStoreMigratedKey + serviceId);
            if (migrated == XamarinAuthAccountStoreMigratedValue) {
                return;
            }

            var accounts = await FindAccountsForServiceAsync(serviceId);

            foreach (var account in accountStoreAccounts) {
                // Accounts already stored win over incoming ones with the same username. When
                // several incoming accounts share a username, only the first is added.
                if (!accounts.Any(a => a.Username == account.Username)) {
                    accounts.Add(account);
                }
            }
            var json = JsonConvert.SerializeObject(accounts);
            await SecureStorage.SetAsync(serviceId, json);
            await SecureStorage.SetAsync(XamarinAuthAccountStoreMigratedKey + serviceId, XamarinAuthAccountStoreMigratedValue);
        }

        public static async Task DeleteAccountAsync(Account account, string serviceId) {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            // An unknown username leaves the list as it was, though the list is still written
            // back.
            accounts.RemoveAll(a => a.Username == account.Username);
            var json = JsonConvert.SerializeObject(accounts);
            await SecureStorage.SetAsync(serviceId, json);
        }
    }
}
