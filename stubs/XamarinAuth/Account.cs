// Stand-in for Xamarin.Auth (not served here): Account (a user name and string properties,
// JSON-serialisable with Newtonsoft.Json) and AccountStore.Create().FindAccountsForService.
// The store is the file "xamarin.auth.accounts.json" in the app's private folder
// (Environment.SpecialFolder.Personal, created if missing): a JSON object mapping each service id to its accounts.
// The real Android store takes a Context; the app calls Create() without one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AccountStore
    {
        AccountStore() { }

        public static AccountStore Create() => new AccountStore();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "xamarin.auth.accounts.json");

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            if (!File.Exists(FilePath))
                return Enumerable.Empty<Account>();
            var services = JsonConvert.DeserializeObject<Dictionary<string, List<Account>>>(File.ReadAllText(FilePath));
            return services != null && services.TryGetValue(serviceId, out var accounts) && accounts != null
                ? accounts
                : Enumerable.Empty<Account>();
        }
    }
}
