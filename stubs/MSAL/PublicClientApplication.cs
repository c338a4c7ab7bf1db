// Stand-in for Microsoft.Identity.Client (MSAL; the real one signs in at the Microsoft sign-in
// service, which no machine here can reach). Interactive sign-in signs in the account named by
// the phone's setting env NORRANEX_SIGNIN_USER (unset or empty: the person cancels). The token it
// issues is "norranex." + the user name in lower case, which the OneDrive stand-in accepts.
// Signed-in accounts are kept in a file in the app's private folder
// (Environment.SpecialFolder.Personal, created if missing), one user name a line, so silent sign-in works after a
// restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public interface IAccount
    {
        string Username { get; }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();

        Task RemoveAsync(IAccount account);

        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);

        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
    }

    public class PublicClientApplicationBuilder
    {
        PublicClientApplicationBuilder() { }

        /// <summary>
        /// The client ID is ignored in this stub, and every call gives a fresh builder with no
        /// settings; in MSAL it names the app registration that the sign-in service issues tokens
        /// for.
        /// </summary>
        public static PublicClientApplicationBuilder Create(string clientId) => new PublicClientApplicationBuilder();

        /// <summary>
        /// The redirect URI is ignored here; MSAL uses it as the address that the sign-in response
        /// returns to.
        /// </summary>
        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri) => this;

        public IPublicClientApplication Build() => new PublicClientApplication();
    }

    public class AuthenticationResult
    {
        internal AuthenticationResult(IAccount account)
        {
            Account = account;
            AccessToken = "norranex." + account.Username.ToLowerInvariant();
            ExpiresOn = DateTimeOffset.UtcNow.AddHours(1);
        }

        public string AccessToken { get; }

        public DateTimeOffset ExpiresOn { get; }

        public IAccount Account { get; }
    }

    public class MsalException : Exception
    {
        public MsalException(string errorCode, string errorMessage) : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class MsalClientException : MsalException
    {
        public MsalClientException(string errorCode, string errorMessage) : base(errorCode, errorMessage) { }
    }

    public class MsalUiRequiredException : MsalException
    {
        public MsalUiRequiredException(string errorCode, string errorMessage) : base(errorCode, errorMessage) { }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        readonly PublicClientApplication app;
        readonly IAccount account;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication app, IAccount account)
        {
            this.app = app;
            this.account = account;
        }

        // Succeeds only for an account still kept on the phone.
        public Task<AuthenticationResult> ExecuteAsync()
        {
            if (account == null || !app.Usernames().Contains(account.Username, StringComparer.OrdinalIgnoreCase))
                throw new MsalUiRequiredException("user_null", "No account or login hint was passed to the AcquireTokenSilent call.");
            return Task.FromResult(new AuthenticationResult(account));
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        readonly PublicClientApplication app;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication app)
        {
            this.app = app;
        }

        /// <summary>
        /// This option and the next are ignored here because no sign-in UI is shown; in MSAL they
        /// choose the embedded or system browser and the window that hosts it.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithUseEmbeddedWebView(bool useEmbeddedWebView) => this;

        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object parent) => this;

        public Task<AuthenticationResult> ExecuteAsync()
        {
            var user = Environment.GetEnvironmentVariable("NORRANEX_SIGNIN_USER");
            if (string.IsNullOrEmpty(user))
            {
                Console.Out.WriteLine("Microsoft sign-in: cancelled");
                throw new MsalClientException("authentication_canceled", "User canceled authentication.");
            }
            Console.Out.WriteLine("Microsoft sign-in: " + user);
            app.Add(user);
            return Task.FromResult(new AuthenticationResult(new Account(user)));
        }
    }

    class Account : IAccount
    {
        public Account(string username)
        {
            Username = username;
        }

        public string Username { get; }
    }

    class PublicClientApplication : IPublicClientApplication
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "msal.accounts");

        public Task<IEnumerable<IAccount>> GetAccountsAsync() =>
            Task.FromResult<IEnumerable<IAccount>>(Usernames().Select(u => new Account(u)).ToList());

        public Task RemoveAsync(IAccount account)
        {
            lock (gate)
                Save(Usernames().Where(u => !string.Equals(u, account.Username, StringComparison.OrdinalIgnoreCase)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Both acquire calls ignore the scopes in this stub, so the token is the same whatever is
        /// asked for; MSAL requests a token for the given scopes.
        /// </summary>
        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account) =>
            new AcquireTokenSilentParameterBuilder(this, account);

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes) =>
            new AcquireTokenInteractiveParameterBuilder(this);

        internal List<string> Usernames()
        {
            lock (gate)
                return File.Exists(FilePath) ? File.ReadAllLines(FilePath).Where(l => l.Length > 0).ToList() : new List<string>();
        }

        internal void Add(string username)
        {
            lock (gate)
            {
                var names = Usernames();
                if (!names.Contains(username, StringComparer.OrdinalIgnoreCase))
                    Save(names.Concat(new[] { username }));
            }
        }

        static void Save(IEnumerable<string> usernames)
        {
            File.WriteAllLines(FilePath, usernames);
        }
    }
}
