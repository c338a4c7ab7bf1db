/*
 * Walks the first-run flow and the main menu: the Get Started page, accepting the terms, sign-in,
 * Settings and Help, including offline behaviour switched through NORRANEX_OFFLINE. Each test
 * starts its own PhoneSession. Start relaunches the app on the same device state, so what a second
 * Start shows reveals what was kept. Tests that set the offline variable clear it again before a
 * step that needs the network.
 */
using System;
using Xunit;

namespace NorraNex.Tests
{
    /// <summary>
    /// First start, terms and sign-in, the menu, Settings and Help, through the app as the phone
    /// starts it, against the OneDrive stand-in.
    /// </summary>
    [Collection("Phone")]
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsGetStartedUntilTheTermsAreAccepted()
        {
            using var s = new PhoneSession();
            var start = s.Start();
            Assert.Contains("== Get Started ==", start);
            Assert.Contains("Learn more", start);
            Assert.Contains("Browser opens https://", s.Run("tap Learn more"));
            Assert.Contains("== Terms and Policies ==", s.Run("tap Get Started"));
            // Opening the terms without accepting them is not kept, so a restart shows Get Started
            // again.
            Assert.Contains("== Get Started ==", s.Start());
        }

        [Fact]
        public void OfflineLearnMoreAndHelpShowNoInternetConnection()
        {
            using var s = new PhoneSession();
            s.Start();
            // The variable is set only after Start, so the first page loads online.
            Environment.SetEnvironmentVariable("NORRANEX_OFFLINE", "1");
            Assert.Contains("No Internet Connection", s.Run("tap Learn more"));

            Environment.SetEnvironmentVariable("NORRANEX_OFFLINE", null);
            // The variable is cleared so the terms and sign-in can complete before going offline
            // again for Help.
            s.Run("answer OK", "tap Get Started", "toggle I agree", "tap Continue", "answer Continue");
            Environment.SetEnvironmentVariable("NORRANEX_OFFLINE", "1");
            var help = s.Run("menu", "tap Help");
            Assert.Contains("No Internet Connection", help);
            Assert.DoesNotContain("web: https://", help);
        }

        [Fact]
        public void TermsThenSignInShowTheInventoryListAndTheNextStartGoesStraightThere()
        {
            using var s = new PhoneSession();
            s.Start();
            // Continue stays disabled until the agreement switch is toggled.
            Assert.Contains("Continue (disabled)", s.Run("tap Get Started"));
            var accepted = s.Run("toggle I agree");
            Assert.DoesNotContain("Continue (disabled)", accepted);
            Assert.Contains("Login Required", s.Run("tap Continue"));
            var list = s.Run("answer Continue");
            Assert.Contains("== Inventory List ==", list);
            Assert.Contains("Download Inventory", s.Run("menu"));

            // Once the terms are accepted and sign-in is done, a restart goes straight to the
            // Inventory List.
            Assert.Contains("== Inventory List ==", s.Start());
        }

        [Fact]
        public void CancelledSignInStaysOnTheTerms()
        {
            // With no sign-in user, the sign-in ends without an account, and the page stays on the
            // terms with no exception text.
            using var s = new PhoneSession(signInUser: null);
            s.Start();
            s.Run("tap Get Started", "toggle I agree", "tap Continue");
            var terms = s.Run("answer Continue");
            Assert.Contains("== Terms and Policies ==", terms);
            Assert.DoesNotContain("Exception", terms);
        }

        [Fact]
        public void MenuOpensEachPage()
        {
            using var s = new PhoneSession().SignedIn();
            Assert.Contains("== Download Inventory ==", s.Run("menu", "tap Download Inventory"));
            Assert.Contains("== Settings ==", s.Run("menu", "tap Settings"));
            Assert.Contains("web: https://", s.Run("menu", "tap Help"));
            Assert.Contains("== Inventory List ==", s.Run("menu", "tap Inventory List"));
            Assert.Contains("Browser opens http", s.Run("menu", "tap Chat with Support"));
        }

        [Fact]
        public void SettingsAreKeptAcrossARestartAndSignOutThenSignInWorks()
        {
            using var s = new PhoneSession().SignedIn();
            var settings = s.Run("menu", "tap Settings");
            Assert.Contains("alice@contoso.com", settings);
            Assert.Contains("Sign Out", settings);
            Assert.Contains("1.0", settings);

            // Switches are addressed by number: 6 turns on the shared folder before an owner is
            // picked, and 11 is switched off.
            s.Run("toggle 6", "pick Select Shared Folder Owner Bob", "toggle 11");
            s.Start();
            settings = s.Run("menu", "tap Settings");
            Assert.Contains("\"Select Shared Folder Owner\": Bob", settings);
            Assert.Contains("[11] switch: off", settings);

            // Opened offline, Settings cannot read the owners; the shared-folder choice stays.
            Environment.SetEnvironmentVariable("NORRANEX_OFFLINE", "1");
            // Settings opened offline reports the lost connection; the next lines show the
            // shared-folder switch is still on after a restart.
            Assert.Contains("No Internet Connection", s.Run("menu", "tap Inventory List", "menu", "tap Settings"));
            Environment.SetEnvironmentVariable("NORRANEX_OFFLINE", null);
            s.Run("answer OK");
            s.Start();
            Assert.Contains("[6] switch: on", s.Run("menu", "tap Settings"));

            settings = s.Run("tap Sign Out");
            Assert.Contains("Sign In", settings);
            Assert.DoesNotContain("alice@contoso.com", settings);
            // Signing in again puts the account address back on the page.
            Assert.Contains("alice@contoso.com", s.Run("tap Sign In", "answer Continue"));
        }

        [Fact]
        public void SignedOutSettingsAsksForTheSignInAsItOpens()
        {
            using var s = new PhoneSession().SignedIn();
            s.Run("menu", "tap Settings", "tap Sign Out");
            Assert.Contains("Login Required", s.Run("menu", "tap Settings"));
            // Cancelling the prompt leaves Settings asking the user to sign in.
            Assert.Contains("Please Sign in.", s.Run("answer Cancel"));
            s.Run("menu", "tap Settings");
            // Continuing the prompt signs in, and link 3 turns back into Sign Out.
            Assert.Contains("[3] link: Sign Out", s.Run("answer Continue"));
        }
    }
}
