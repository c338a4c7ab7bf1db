/*
 * Lists the inventories stored on the device with their asset counts, and handles opening,
 * deleting and uploading them. LoadInventories rebuilds the whole list from the database each time
 * the page appears and after each delete or upload. Opening moves a not-begun inventory to
 * in-progress; opening or uploading a complete one asks first. Upload checks the connection, asks
 * for confirmation and sign-in, then hands the work to InventoryFileHelper.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Navigation;
using Prism.Services;
using NorraNex.Helpers;
using NorraNex.Models;
using NorraNex.Models.Conversion;
using NorraNex.Services;
using Xamarin.Forms;
using ServiceException = Microsoft.Graph.ServiceException;

namespace NorraNex.ViewModels
{
    /// <summary>
    /// The Inventory List: the inventories on the phone, opening, deleting and uploading them.
    /// </summary>
    public class InventoriesPageViewModel : ViewModelBase
    {
        private IPageDialogService _dialogService;

        private ObservableCollection<InventoryItem> _inventoryList;
        /// <summary>
        /// Null when there are none, which hides the toolbar's download icon behind the empty
        /// state's own Download button.
        /// </summary>
        public ObservableCollection<InventoryItem> InventoryList
        {
            get => _inventoryList;
            set => SetProperty(ref _inventoryList, value);
        }

        private bool _emptyInventoryList;
        public bool EmptyInventoryList
        {
            get => _emptyInventoryList;
            set => SetProperty(ref _emptyInventoryList, value);
        }

        public ICommand RefreshCommand { get; private set; }
        public ICommand DownloadInventoryCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand ChatCommand { get; private set; }
        public ICommand InventorySelectedCommand { get; private set; }
        public ICommand TapDeleteCommand { get; private set; }
        public ICommand TapUploadCommand { get; private set; }

        public InventoriesPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService)
        {
            _dialogService = dialogService;
            RefreshCommand = new Command(LoadInventories);
            DownloadInventoryCommand = new Command(async () => await _navigationService.NavigateAsync("FilesPage"));
            HelpCommand = new Command(async () => await _navigationService.NavigateAsync("HelpPage"));
            ChatCommand = new Command(HelpHelper.ShowChat);
            InventorySelectedCommand = new Command<InventoryItem>(OnInventorySelectedCommand);
            // Delete and upload receive the tapped row's InventoryItem as the command parameter.
            TapDeleteCommand = new Command<InventoryItem>(OnTapDeleteCommand);
            TapUploadCommand = new Command<InventoryItem>(OnTapUploadCommand);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Also on coming back, since counts and statuses change on the asset pages.
            LoadInventories();

            base.OnNavigatedTo(parameters);
        }

        private void LoadInventories()
        {
            IsBusy = true;

            // Each inventory's asset count is a separate query, so building the list costs one
            // extra query per inventory.
            var items = App.DAUtil.GetAllInventories().Select(inv => new InventoryItem
            {
                InventoryId = inv.InventoryId,
                Name = inv.Name,
                InventoryType = inv.InventoryType,
                AssetCount = App.DAUtil.GetInvAssetCount(inv.InventoryId),
                Status = inv.Status
            }).ToList();

            EmptyInventoryList = items.Count == 0;
            // For example, two inventories give a two-item collection with EmptyInventoryList
            // false; none gives null with true.
            InventoryList = EmptyInventoryList ? null : new ObservableCollection<InventoryItem>(items);

            IsBusy = false;
        }

        /// <summary>
        /// Opens the asset list; starting work on a Not-begun inventory makes it In-progress, and a
        /// Complete one is opened only after the person agrees to edit it.
        /// </summary>
        public async void OnInventorySelectedCommand(InventoryItem item)
        {
            if (item == null)
            {
                return;
            }

            // The inventory is read again from the database, so the status checks use the stored
            // value rather than the list row's.
            var inv = App.DAUtil.GetInventory(item.InventoryId);
            if (inv.Status == InventoryStatus.ISTATUS_COMPLETE)
            {
                // Cancel leaves the inventory unopened and unchanged. Edit logs the event and
                // opens it with its status still Complete.
                if (!await _dialogService.DisplayAlertAsync("Completed Inventory", "This inventory was already uploaded. Changes you make must be uploaded again.", "Edit", "Cancel"))
                {
                    return;
                }
                LogHelper.LogEvent(CALVITORNamedConstants.MessageEditComplete, "EditComplete", "User opened a completed inventory");
            }
            else if (inv.Status == InventoryStatus.ISTATUS_NOTBEGUN)
            {
                // The new status is saved before navigating, so the list shows in-progress when
                // the person comes back.
                inv.Status = InventoryStatus.ISTATUS_INPROGRESS;
                App.DAUtil.SaveInventory(inv);
            }

            var navParams = new NavigationParameters();
            navParams.Add("InventoryId", inv.InventoryId);
            // PaginatedAssetListPage reads this InventoryId when it is opened as a new page.
            await _navigationService.NavigateAsync("PaginatedAssetListPage", navParams);
        }

        public async void OnTapDeleteCommand(InventoryItem item)
        {
            if (item == null)
            {
                return;
            }

            if (!await _dialogService.DisplayAlertAsync("Delete Inventory", $"Delete {item.Name} with its assets and photos from this device?", "Delete", "Cancel"))
            {
                return;
            }

            // The photos go only with the inventory: a delete that failed keeps both.
            if (!App.DAUtil.DeleteInventory(item.InventoryId))
            {
                await _dialogService.DisplayAlertAsync("Delete Inventory", "Unable to delete the inventory. Please try again.", "OK");
                return;
            }

            // Photos are removed through a platform service, only after the rows are gone.
            DependencyService.Get<IInventoryFileOperations>().DeleteInventoryImageFolder(item.InventoryId);
            LogHelper.LogEvent(CALVITORNamedConstants.InventoryDeleted, "InventoryDeleted", "Inventory was deleted");

            // Reloading also shows the empty state when the last inventory was removed.
            LoadInventories();
        }

        /// <summary>
        /// Async void because it is bound to a Command; every exception is caught here.
        /// </summary>
        public async void OnTapUploadCommand(InventoryItem item)
        {
            if (item == null)
            {
                return;
            }

            // The checks run in order: connection, confirmation, then sign-in. Any refusal ends
            // the upload with nothing changed.
            if (!NetworkHelper.InternetConnected())
            {
                await _dialogService.DisplayAlertAsync("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionNoInternet, "OnTapUploadCommand", "No internet connection");
                return;
            }

            // A complete inventory gets a replace warning; any other status gets the ordinary
            // confirmation.
            if (item.Status == InventoryStatus.ISTATUS_COMPLETE)
            {
                if (!await _dialogService.DisplayAlertAsync("Previous Upload", "This inventory was already uploaded. Upload it again and replace the file on Microsoft OneDrive?", "Upload", "Cancel"))
                {
                    return;
                }
                // Agreeing only logs a re-upload event; the status is not changed here.
                LogHelper.LogEvent(CALVITORNamedConstants.MessagePreviousUpload, "PreviousUpload", "User uploaded an inventory again");
            }
            else if (!await _dialogService.DisplayAlertAsync("Confirmation", "Upload the inventory to Microsoft OneDrive and mark it complete?", "Upload", "Cancel"))
            {
                return;
            }

            // Sign-in is confirmed through AuthenticationHelper with the dialog service; false
            // stops the upload.
            if (!await AuthenticationHelper.LoginConfirmationDialog(_dialogService))
            {
                return;
            }

            try
            {
                // On the normal path, IsBusy is reset by LoadInventories. The catch blocks reset
                // it themselves, since LoadInventories may not have run.
                IsBusy = true;
                var uploaded = await InventoryFileHelper.UploadInventory(item.InventoryId);
                // The list is reloaded before the message, so it shows the state stored after the
                // upload, whether or not it succeeded.
                LoadInventories();

                if (uploaded)
                {
                    await _dialogService.DisplayAlertAsync("Upload Inventory", "The inventory was uploaded to Microsoft OneDrive.", "OK");
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("Error", "Unable to upload the inventory file. Please try again.", "OK");
                }
            }
            catch (ServiceException serviceEx)
            {
                IsBusy = false;
                // Error can be null, so a fixed text is shown in its place.
                await _dialogService.DisplayAlertAsync("Error", "We could not upload the file: " + (serviceEx.Error?.Message ?? "No error message returned."), "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionODService, "OnTapUploadCommand", serviceEx.Message);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("Error", "An error occurred while uploading the inventory. Contact customer support using the Chat with Support feature in this app.", "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionUnexpected, "OnTapUploadCommand", ex.Message);
            }
        }
    }
}
