// Stand-in for Prism.Forms (not served here): page dialogs.
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
    }

    /// <summary>
    /// Shows alerts with Page.DisplayAlert of the page being shown: Application.MainPage, through a
    /// FlyoutPage's Detail and a NavigationPage's top page.
    /// </summary>
    internal class PageDialogService : IPageDialogService
    {
        static Page CurrentPage => PageNavigationService.CurrentPage(Application.Current.MainPage);

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return CurrentPage.DisplayAlert(title, message, cancelButton);
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return CurrentPage.DisplayAlert(title, message, acceptButton, cancelButton);
        }
    }
}
