/*
 * Code-behind for an image review page that loads its compiled XAML; its appearing and
 * disappearing overrides only call the base page methods.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;

namespace NorraNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ImageReviewPage : ContentPage
    {
        public ImageReviewPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
