/*
 * Shows one photo and lets the user discard it. The photo's path arrives in the third slot of the
 * "Payload" tuple. Delete goes back carrying a tuple that names this page and holds true.
 */
using System;
using System.Windows.Input;
using Prism.Navigation;
using NorraNex.Helpers;
using NorraNex.Services;
using Xamarin.Forms;

namespace NorraNex.ViewModels
{
    class ImageReviewPageViewModel : ViewModelBase
    {
        private string _imagePath;

        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        public ICommand DeleteCommand { get; private set; }

        public async void OnDeleteCommand(object obj)
        {
            var navParams = new NavigationParameters();
            // The third slot is typed object and left null here, while the incoming payload is
            // read as Tuple<string, bool, string>.
            var tuple = new Tuple<string, bool, Object>("ImageReviewPage", true, null);
            navParams.Add("Payload", tuple);
            await _navigationService.GoBackAsync(navParams);
        }

        public ImageReviewPageViewModel(INavigationService navigationService)
          : base(navigationService)
        {
            DeleteCommand = new Command(OnDeleteCommand);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters != null)
            {
                // Without a payload nothing is set and nothing is logged.
                var payload = parameters.GetValue<Tuple<string, bool, string>>("Payload");
                if (payload != null)
                {
                    var picPath = payload.Item3;
                    // An empty path leaves the previous ImagePath in place, yet the review is
                    // still logged whenever a payload is present.
                    if (!String.IsNullOrEmpty(picPath))
                    {
                        ImagePath = picPath;
                    }
                    LogHelper.LogEvent(CALVITORNamedConstants.AssetDetailPhotoReviewed, "PhotoReview", "Photo was reviewed");
                }
            }
        }
    }
}
