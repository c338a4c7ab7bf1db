/*
 * Backs the introductory screen: two carousel image sets and the commands for its two buttons. The
 * sets have four entries each with matching Name values and differ only in the suffix of their
 * image files. Get Started logs the tap and navigates absolutely to the terms page. Learn More
 * checks connectivity, logs the tap, then opens an external web page through Xamarin.Essentials.
 * Each time the page is shown, a tutorial-begin event is logged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Prism.Navigation;
using Prism.Services;
using NorraNex.Helpers;
using NorraNex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorraNex.ViewModels
{
    public class GetStartedPageViewModel : ViewModelBase
    {
        private IPageDialogService _dialogService;

        public ICommand GetStartedCommand { get; private set; }
        public ICommand LearnMoreCommand { get; private set; }

        /// <summary>
        /// Entries pair with CarouselImages_L by position and Name, so an image added to one set
        /// needs its partner in the other.
        /// </summary>
        public ObservableCollection<CarouselImage> CarouselImages_P { get; set; }
        public ObservableCollection<CarouselImage> CarouselImages_L { get; set; }

        public GetStartedPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
          : base(navigationService)
        {
            _dialogService = dialogService;
            GetStartedCommand = new Command(OnGetStartedCommand);
            LearnMoreCommand = new Command(OnLearnMoreCommand);

            CarouselImages_P = new ObservableCollection<CarouselImage>
            {
                new CarouselImage { ImageUrl = "GetStarted01_P.png", Name = "GetStarted01" },
                new CarouselImage { ImageUrl = "GetStarted02_P.png", Name = "GetStarted02" },
                new CarouselImage { ImageUrl = "GetStarted03_P.png", Name = "GetStarted03" },
                new CarouselImage { ImageUrl = "GetStarted04_P.png", Name = "GetStarted04" }
            };

            CarouselImages_L = new ObservableCollection<CarouselImage>
            {
                new CarouselImage { ImageUrl = "GetStarted01_L.png", Name = "GetStarted01" },
                new CarouselImage { ImageUrl = "GetStarted02_L.png", Name = "GetStarted02" },
                new CarouselImage { ImageUrl = "GetStarted03_L.png", Name = "GetStarted03" },
                new CarouselImage { ImageUrl = "GetStarted04_L.png", Name = "GetStarted04" }
            };
        }

        public async void OnGetStartedCommand(object obj)
        {
            LogHelper.LogEvent(CALVITORNamedConstants.TutorialGetStarted, "GetStarted", "Get Started button tapped");

            await _navigationService.NavigateAsync("app:///TermsPoliciesPage");
        }

        public async void OnLearnMoreCommand(object obj)
        {
            // Checked before logging, so no event is recorded when the device is offline.
            if (!NetworkHelper.InternetConnected())
            {
                await Application.Current.MainPage.DisplayAlert("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                return;
            }

            LogHelper.LogEvent(CALVITORNamedConstants.TutorialLearnMore, "LearnMore", "Learn More tapped");

            // Launcher hands the address to the system, so the page opens outside the app.
            await Launcher.OpenAsync(new Uri("https://www.vendor.example/us/contoso-ledger"));
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Logged on every navigation to this page, separately from the two button events.
            LogHelper.LogEvent(EventNamedConstants.TutorialBegin, "GetStarted", "Begin");

            base.OnNavigatedTo(parameters);
        }
    }

    /// <summary>
    /// Plain data holder for one carousel slide: ImageUrl holds an image file name and Name
    /// identifies the slide.
    /// </summary>
    public class CarouselImage
    {
        public string Name { get; set; }
        public string ImageUrl { get; set; }

        public CarouselImage() { }
    }
}
