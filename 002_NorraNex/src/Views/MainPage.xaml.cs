/*
 * Hosts a flyout shell whose detail pane is replaced in one of two ways: directly by page type
 * through SetDetailPage, or from menu taps by routing through the view model's NavigateCommand.
 * One menu entry opens support chat instead of navigating.
 */
using Prism.Mvvm;
using Prism.Navigation;
using NorraNex.Helpers;
using NorraNex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace NorraNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : IFlyoutPageOptions
    {
        public MainPage()
        {
            InitializeComponent();
            Xamarin.Essentials.VersionTracking.Track();
        }

        /// <summary>
        /// The flyout stays open after navigation on tablets and desktops, and closes on phones.
        /// </summary>
        public bool IsPresentedAfterNavigation => Device.Idiom != TargetIdiom.Phone;

        public void SetDetailPage(System.Type page)
        {
            try
            {
                // The type must derive from Page and have a public parameterless constructor. Any
                // exception, such as a failed cast, is swallowed and the current Detail stays.
                Detail = new NavigationPage((Page)System.Activator.CreateInstance(page))
                {
                    BarBackgroundColor = Color.FromHex("#3c424f"),
                    BarTextColor = Color.White
                };
            }
            catch (System.Exception)
            {

            } 
        }

        void OnMenuItemTapped(object sender, ItemTappedEventArgs args)
        {
            var item = (MasterPageItem)args.Item;
            if (item != null)
            {
                // The branch is chosen by exact display text, so renaming this menu title sends it
                // down the navigation path instead.
                if (item.Title == "Chat with Support")
                {
                    HelpHelper.ShowChat();
                }
                else
                {
                    // Builds a route such as "Navigation/SettingsPage"; Parameters is appended
                    // verbatim, so it must carry its own "?" or "/".
                    var navMenu = "Navigation/" + item.TargetType.Name;
                    if (item.Parameters!=null)
                    {
                        (BindingContext as ViewModels.MainPageViewModel).NavigateCommand.Execute(navMenu + item.Parameters);
                    }
                    else
                    {
                        (BindingContext as ViewModels.MainPageViewModel).NavigateCommand.Execute(navMenu);
                    }
                }
            }
        }
    }
}
