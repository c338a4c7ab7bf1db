/*
 * Chooses the web address a help page displays. Each time the page is shown, it requires a
 * connection. It then takes the "Payload" navigation parameter if that looks like a web address,
 * otherwise the FAQ address, and logs the visit.
 */
using System;
using Prism.Navigation;
using NorraNex.Helpers;
using NorraNex.Services;
using Xamarin.Forms;

namespace NorraNex.ViewModels
{
    public class HelpPageViewModel : ViewModelBase
    {
        private string helpURL;

        public HelpPageViewModel(INavigationService navigationService)
          : base(navigationService)
        {
            // Stays empty if the page is first shown while offline, since OnNavigatedTo returns
            // before setting it.
            helpURL = String.Empty;
        }

        public string HelpURL
        {
            get { return helpURL; }
            private set
            {
                // Raises the change only when the value differs, so showing the page again with
                // the same address raises no event.
                if (value != helpURL)
                {
                    helpURL = value;
                    RaisePropertyChanged("HelpURL");
                }
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (!NetworkHelper.InternetConnected())
            {
                await Application.Current.MainPage.DisplayAlert("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                return;
            }

            if (parameters != null)
            {
                var url = parameters.GetValue<string>("Payload");
                // The upper-cased test matches "HTTP" anywhere in the string, so both http and
                // https links pass. A null payload, or one without it, falls back to the FAQ
                // address.
                if (url != null && url.ToUpper().Contains("HTTP"))
                {
                    HelpURL = url;
                    // A second substring test on the same upper-cased address adds an extra log
                    // event.
                    if (url.ToUpper().Contains("PEGG"))
                    {
                        LogHelper.LogEvent(CALVITORNamedConstants.HelpPeggAccessed, "HelpPeggAccessed", "Pegg was accessed.");
                    }
                }
                else
                {
                    HelpURL = HelpHelper.FAQURL;
                }

            }
            else
            {
                HelpURL = HelpHelper.FAQURL;
            }

            LogHelper.LogEvent(CALVITORNamedConstants.HelpAccessed, "HelpAccess", "Help feature accessed at " + DateTime.Now.ToString());
        }
    }
}
