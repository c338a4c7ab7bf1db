/*
 * Builds the flyout menu rows, each with a title, icon and target page type, plus a command that
 * navigates to a path string given by the caller.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using NorraNex.Models;
using NorraNex.Views;
using Prism.Navigation;
using Xamarin.Forms;

namespace NorraNex.ViewModels
{
    /// <summary>
    /// The flyout menu. Each row but the chat row is opened through NavigateCommand by
    /// MainPage.OnMenuItemTapped.
    /// </summary>
    public class MainPageViewModel : ViewModelBase
    {
        public ObservableCollection<MasterPageItem> MenuItems { get; }

        public ICommand NavigateCommand { get; private set; }

        public MainPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // The collection's order is the menu's order.
            MenuItems = new ObservableCollection<MasterPageItem>
            {
                new MasterPageItem { Title = "Inventory List", IconSource = "icon_inventory_4_x.png", TargetType = typeof(InventoriesPage) },
                new MasterPageItem { Title = "Download Inventory", IconSource = "icon_download_3_x.png", TargetType = typeof(FilesPage) },
                new MasterPageItem { Title = "Settings", IconSource = "icon_pencil_3_x.png", TargetType = typeof(SettingsPage) },
                new MasterPageItem { Title = "Help", IconSource = "icon_help_4_x.png", TargetType = typeof(HelpPage) },
                new MasterPageItem { Title = "Chat with Support", IconSource = "icon_help_4_x.png" }
            };
            NavigateCommand = new Command<string>(OnNavigateCommand);
        }

        async void OnNavigateCommand(string path)
        {
            // The path goes unchanged to Prism's navigation service, which resolves it against the
            // registered page names.
            await _navigationService.NavigateAsync(path);
        }
    }
}
