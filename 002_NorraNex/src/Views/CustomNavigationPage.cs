/*
 * Wraps a root page in navigation with a fixed dark bar and white bar text.
 */
using Xamarin.Forms;

namespace NorraNex.Views
{
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page page) : base(page)
        {
            BarBackgroundColor = Color.FromHex("#3c424f");
            BarTextColor = Color.White;
        }
    }
}
