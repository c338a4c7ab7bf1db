/*
 * Lays the page out for its current orientation each time Xamarin.Forms allocates it a size,
 * switching the carousel's image source binding and the carousel and footer margins between
 * landscape and portrait values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace NorraNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetStartedPage : ContentPage
    {
        public IPlatformParameters platformParameters { get; set; }

        protected override void OnAppearing()
        {
        }

        public GetStartedPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Landscape means strictly wider than tall: 800x480 takes this branch, while a square
            // size such as 600x600 gets the portrait layout.
            if (width > height)
            {
                // The path is resolved against the page's BindingContext, so that context must
                // expose both image collections.
                CarouselImages.SetBinding(Xamarin.Forms.ItemsView.ItemsSourceProperty, "CarouselImages_L");
                CarouselImages.Margin = new Thickness(0, 10, 0, 0);
                FooterSection.Margin = new Thickness(60,0,60,0);
            }
            else
            {
                CarouselImages.SetBinding(Xamarin.Forms.ItemsView.ItemsSourceProperty, "CarouselImages_P");
                CarouselImages.Margin = new Thickness(0, 60, 0, 0);
                FooterSection.Margin = new Thickness(0, 0, 0, 0);
            }
        }
    }
}
