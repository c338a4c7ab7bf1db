/*
 * Shows the LoadingMsg element while a web view navigates and hides it once navigation ends.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorraNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        public HelpPage()
        {
            InitializeComponent();
        }

        public void HelpOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            LoadingMsg.IsVisible = true;
        }
        public void HelpOnNavigationDone(object sender, WebNavigatedEventArgs e)
        {
            // Runs whatever the navigation result, so a failed load also clears the message.
            LoadingMsg.IsVisible = false;
        }
    }
}
