/*
 * Holds fixed chat, FAQ, privacy and terms links. ShowChat opens the chat link in the
 * system-preferred browser with the title bar hidden, then logs the access. Without an internet
 * connection it shows an alert instead and logs nothing.
 */
using NorraNex.Services;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorraNex.Helpers
{
    /// <summary>
    /// Supports showing the help URL
    /// </summary>
    public static class HelpHelper
    {
        public static string ChatURL 
        { 
            get
            {
                return "http://helpchat.example/pegg";
            }
        }

        public static string FAQURL
        {
            get
            {
                return "https://support.vendor.example/selfservice/viewdocument.do?externalId=84158";
            }
        }

        public static string PrivacyURL
        {
            get
            {
                return "https://www.vendor.example/en-us/legal/privacy-and-cookies/";
            }
        }

        public static string TermsConditionsURL
        {
            get
            {
                return "https://www.vendor.example/media/group/files/products/global-app-terms-and-conditions.pdf";
            }
        }

        /// <summary>
        /// async void gives callers no task to await, so they cannot wait for the browser or catch
        /// its errors.
        /// </summary>
        public static async void ShowChat()
        {
            if (NetworkHelper.InternetConnected())
            {
                var browserOptions = new BrowserLaunchOptions();

                if (browserOptions != null)
                {
                    browserOptions.LaunchMode = BrowserLaunchMode.SystemPreferred;
                    browserOptions.TitleMode = BrowserTitleMode.Hide;

                    await Browser.OpenAsync(new System.Uri(ChatURL), browserOptions);
                    // Runs only after OpenAsync completes without throwing, so a failed launch
                    // leaves no log entry.
                    LogHelper.LogEvent(Services.CALVITORNamedConstants.HelpPeggAccessed, nameof(Services.CALVITORNamedConstants.HelpPeggAccessed), "Pegg was accessed.");
                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("No Internet Connection", 
                    "You must connect to the Internet to use this feature.", "OK");
            }

        }
    }
}
