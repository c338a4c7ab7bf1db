/*
 * Handles the terms and policies page. Continue stores the user's acceptance. Then, with a network
 * connection and a confirmed OneDrive sign-in, it checks the drive root and moves on to the
 * inventories page. The other two commands open the terms and privacy pages through the platform
 * launcher, again only when online.
 */
using System;
using System.Windows.Input;
using Prism.Navigation;
using Prism.Services;
using NorraNex.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorraNex.ViewModels
{
    public class TermsPoliciesPageViewModel : ViewModelBase
    {
        private IPageDialogService _dialogService;

        private bool _isAccepted;
        public bool IsAccepted
        {
            get => _isAccepted;
            set => SetProperty(ref _isAccepted, value);
        }

        public ICommand ContinueCommand { get; private set; }
        public ICommand ShowTermsConditionsCommand { get; private set; }
        public ICommand ShowPoliciesCommand { get; private set; }

        public TermsPoliciesPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService)
        {
            _dialogService = dialogService;
            ShowTermsConditionsCommand = new Command(OnShowTermsConditionsCommand);
            ShowPoliciesCommand = new Command(OnShowPoliciesCommand);
            ContinueCommand = new Command(OnContinueCommand); 
            IsAccepted = false;
        }

        /// <summary>
        /// Acceptance is stored and saved before the network check, so an offline Continue still
        /// records it while the page stays put.
        /// </summary>
        public async void OnContinueCommand(object obj)
        {
            // Set Properties indicating acceptance
            Application.Current.Properties["AcceptedTermsPolicies"] = Convert.ToString(true);
            Application.Current.Properties["GettingStartedVisited"] = Convert.ToString(true);
            await Application.Current.SavePropertiesAsync();

            if (!NetworkHelper.InternetConnected())
            {
                await Application.Current.MainPage.DisplayAlert("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                return;
            }

            if (await AuthenticationHelper.LoginConfirmationDialog(_dialogService))
            {
                IsBusy = true;
                OneDriveFileHelper ofh = new OneDriveFileHelper();
                var rootDriveItem = await ofh.GetRootMetadataAsync();
                IsBusy = false;

                // A null root item, like a declined sign-in, leaves the user on this page.
                // Otherwise the absolute URI rebuilds the Prism navigation stack from Index down.
                if (rootDriveItem != null)
                {
                    // Navigate to the Inventories Page
                    await _navigationService.NavigateAsync("myapp:///Index/Navigation/InventoriesPage");
                }
            }

            // Also reached when the sign-in is declined, so the busy flag is cleared on every path
            // past the network check.
            IsBusy = false;
        }

        public async void OnShowTermsConditionsCommand(object obj)
        {
            if (!NetworkHelper.InternetConnected())
            {
                await Application.Current.MainPage.DisplayAlert("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                return;
            }

            // Opens the URL in the platform's default handler rather than inside the app.
            await Launcher.OpenAsync(new Uri(HelpHelper.TermsConditionsURL));
        }

        public async void OnShowPoliciesCommand(object obj)
        {
            if (!NetworkHelper.InternetConnected())
            {
                await Application.Current.MainPage.DisplayAlert("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                return;
            }

            await Launcher.OpenAsync(new Uri(HelpHelper.PrivacyURL));
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Resets the acceptance flag on each arrival, as the constructor also does.
            IsAccepted = false;
        }
    }
}
