/*
 * Lists the inventory files waiting in a OneDrive folder and downloads the one the user taps.
 * OnSyncCommand runs each time the page is shown and on the sync command. It checks connectivity
 * and sign-in, then reads either the user's own folder or a folder shared by the chosen owner. It
 * keeps only files whose names ParseInventoryFileName accepts and swaps the result into
 * DataFileList. OnFileSelectedCommand takes one of those items, applies the in-progress limit and
 * the duplicate-name check, then loads it through InventoryFileHelper and resets navigation to the
 * inventories page. Both handlers raise IsBusy while working and drop it on every exit past their
 * guards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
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
    public class FilesPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Number of underscore-separated parts a base file name must split into. Any other count
        /// makes ParseInventoryFileName return null, so the file is left out of the list.
        /// </summary>
        private const int INVENTORY_NAME_SEGMENTS = 5;
        private IPageDialogService _dialogService;
        /// <summary>
        /// One helper per view model; it makes every OneDrive metadata and listing call that
        /// OnSyncCommand uses.
        /// </summary>
        private readonly OneDriveFileHelper _fileHelper = new OneDriveFileHelper();
        /// <summary>
        /// Replaced rather than edited on each successful sync, so the binding sees one property
        /// change instead of per-item events.
        /// </summary>
        private ObservableCollection<OneDriveInventoryItem> _dataFileList = new ObservableCollection<OneDriveInventoryItem>();

        private string _oneDriveFolderName;
        /// <summary>
        /// Null until the first sync that finds the folder. It is set only on that path, so a
        /// cancelled sync, a missing folder or a failure keeps the previous time.
        /// </summary>
        private DateTime? _lastRefreshDateTime;

        public ObservableCollection<OneDriveInventoryItem> DataFileList
        {
            get { return _dataFileList; }
            set { SetProperty(ref _dataFileList, value); }
        }

        public string OneDriveFolderName
        {
            get { return _oneDriveFolderName; }
            set { SetProperty(ref _oneDriveFolderName, value); }
        }

        public DateTime? LastRefreshDateTime
        {
            get { return _lastRefreshDateTime; }
            set { SetProperty(ref _lastRefreshDateTime, value); }
        }

        public ICommand SyncCommand { get; private set; }
        public ICommand ItemTappedCommand { get; private set; }

        public FilesPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
          : base(navigationService)
        {
            _dialogService = dialogService;
            SyncCommand = new Command(OnSyncCommand);
            ItemTappedCommand = new Command<OneDriveInventoryItem>(OnFileSelectedCommand);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Not awaited: OnSyncCommand is async void, so the base call below can run while the
            // sync is still waiting on a dialog or the network.
            OnSyncCommand();

            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Async void so it can be bound to Command and called from OnNavigatedTo. Failures inside
        /// the try block are caught below, and the alert shown depends on the kind of failure.
        /// </summary>
        public async void OnSyncCommand()
        {
            if (!NetworkHelper.InternetConnected())
            {
                await Application.Current.MainPage.DisplayAlert("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionNoInternet, "OnSyncCommand", "No internet connection");
                return;
            }

            // If the user declines the sign-in confirmation, the list, the folder name and the
            // refresh time all keep their last values.
            if (!await AuthenticationHelper.LoginConfirmationDialog(_dialogService))
            {
                return;
            }

            try
            {
                IsBusy = true;

                // A null root leaves everything as it was and shows no message; it only gates the
                // folder lookups below.
                var root = await _fileHelper.GetRootMetadataAsync();
                if (root != null)
                {
                    // This app property chooses the source: true reads a folder shared by another
                    // account, false reads the signed-in user's own folder.
                    if (App.GetCurrentPropertyAsBool("IsUseSharedFolder"))
                    {
                        var folderOwner = App.GetCurrentPropertyAsString("SelectedOwner");
                        // With folder F and owner O the header reads "F - (O)", so the user can
                        // see whose folder is listed.
                        OneDriveFolderName = App.OneDriveInventoryFolder + " - (" + folderOwner + ")";

                        // Looked up from the owner, the folder name and the subfolder name. Null
                        // means nothing was found, and the list is left untouched.
                        var sharedFile = await _fileHelper.GetSharedWithMeDriveItemMetadataAsync(folderOwner, App.OneDriveInventoryFolder, App.OneDriveInventoryPreparedFolder);
                        if (sharedFile != null)
                        {
                            // Shared items are listed by both drive id and item id, and each item
                            // keeps its DriveId.
                            var fileItems = await _fileHelper.GetSharedWithMeFilesAsync(sharedFile.DriveId, sharedFile.Id);
                            var inventoryList = new List<OneDriveInventoryItem>();

                            foreach (var item in fileItems)
                            {
                                // The extension is stripped before the split, so only the base
                                // name must match the pattern. Names that fail give null and are
                                // skipped without any message to the user.
                                var oneDriveInventoryItem = ParseInventoryFileName(Path.GetFileNameWithoutExtension(item.FileName));
                                if (oneDriveInventoryItem != null)
                                {
                                    oneDriveInventoryItem.IsSharedWithMe = true;
                                    oneDriveInventoryItem.DriveId = item.DriveId;
                                    oneDriveInventoryItem.FileId = item.Id;
                                    oneDriveInventoryItem.FileName = item.FileName;
                                    oneDriveInventoryItem.Status = "New";
                                    inventoryList.Add(oneDriveInventoryItem);
                                }
                            }

                            LastRefreshDateTime = DateTime.Now;
                            // The old list is discarded even when the new one is empty, so stale
                            // entries disappear before the alert below.
                            DataFileList = new ObservableCollection<OneDriveInventoryItem>(inventoryList);

                            if (DataFileList.Count < 1)
                            {
                                await Application.Current.MainPage.DisplayAlert("No Inventories Available", "There are no inventories available to download. Tap Settings from the menu above to edit your sharing options. If that doesn’t help, upload an inventory from Contoso Ledger — Tracking to Microsoft OneDrive.", "OK");
                            }
                        }
                    }
                    else
                    {
                        OneDriveFolderName = App.OneDriveInventoryFolder;

                        // Own-folder path: folder F and subfolder P are joined into the
                        // drive-relative path "F/P".
                        var dataFilesFolder = await _fileHelper.GetDriveItemMetadataByPathAsync(App.OneDriveInventoryFolder + "/" + App.OneDriveInventoryPreparedFolder);
                        if (dataFilesFolder != null)
                        {
                            var fileItems = await _fileHelper.GetFilesAsync(dataFilesFolder.Id);
                            var inventoryList = new List<OneDriveInventoryItem>();

                            foreach (var item in fileItems)
                            {
                                var oneDriveInventoryItem = ParseInventoryFileName(Path.GetFileNameWithoutExtension(item.FileName));
                                if (oneDriveInventoryItem != null)
                                {
                                    // DriveId is left unset on this branch, and IsSharedWithMe
                                    // false marks the item as coming from the user's own drive.
                                    oneDriveInventoryItem.IsSharedWithMe = false;
                                    oneDriveInventoryItem.FileId = item.Id;
                                    oneDriveInventoryItem.FileName = item.FileName;
                                    oneDriveInventoryItem.Status = "New";
                                    inventoryList.Add(oneDriveInventoryItem);
                                }
                            }

                            LastRefreshDateTime = DateTime.Now;
                            DataFileList = new ObservableCollection<OneDriveInventoryItem>(inventoryList);

                            if (DataFileList.Count < 1)
                            {
                                await Application.Current.MainPage.DisplayAlert("No Inventories Available", "There are no inventories available to download. Tap Settings from the menu above to edit your sharing options. If that doesn’t help, upload an inventory from Contoso Ledger — Tracking to Microsoft OneDrive.", "OK");
                            }
                        }
                    }
                }
                IsBusy = false;
            }
            catch (ServiceException serviceEx)
            {
                IsBusy = false;
                // An error message containing this text is shown as "nothing to download" rather
                // than as a failure. Any other service error falls through to the generic alert.
                // Both cases are logged under the same event.
                if (serviceEx.Error != null && serviceEx.Error.Message.Contains("resource could not be found"))
                {
                    await Application.Current.MainPage.DisplayAlert("Oops", "You don’t have any inventories available to download." + Environment.NewLine +
                        Environment.NewLine + "Try tapping Settings from the menu above to edit your sharing options. If that doesn’t help, upload an inventory from Contoso Ledger — Tracking to Microsoft OneDrive.", "OK");
                    LogHelper.LogEvent(CALVITORNamedConstants.ExceptionODService, "OnSyncCommand", serviceEx.Message);
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Error", "An error occurred while trying to download the list of inventory files. Contact customer support using the Chat with Support feature in this app.", "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionODService, "OnSyncCommand", serviceEx.Message);
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("Error", "An error occurred while trying to download the list of inventory files. Contact customer support using the Chat with Support feature in this app.", "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionUnexpected, "OnSyncCommand", ex.Message);
            }
        }

        /// <summary>
        /// Async void because it is bound to a Command; every exception is caught here, a service
        /// error shown with its message.
        /// </summary>
        public async void OnFileSelectedCommand(OneDriveInventoryItem fileitem)
        {
            // A null item is ignored before any dialog is shown.
            if (fileitem == null)
            {
                return;
            }

            if (!await _dialogService.DisplayAlertAsync("Confirmation", "Download the selected inventory file?", "Download", "Cancel"))
            {
                return;
            }

            try
            {
                // Counts inventories on the device with status "In-progress": with 4 the download
                // goes ahead, and with 5 or more it is refused. Both checks come before IsBusy is
                // raised, so their early returns need no reset.
                if (App.DAUtil.GetNumOfInventoriesByStatus("In-progress") >= 5)
                {
                    await _dialogService.DisplayAlertAsync("Download Inventory", "You cannot have more than five inventories in progress. Upload the current one to complete it.", "OK");
                    LogHelper.LogEvent(CALVITORNamedConstants.MessageInventoryLimit, "InventoryLimit", "User tried to download more inventories than allowed");
                    return;
                }

                // The check uses Name, the first part of the file name. Two files that differ only
                // in type, reader, count or time therefore still collide.
                if (App.DAUtil.IsInventoryNameExist(fileitem.Name))
                {
                    await _dialogService.DisplayAlertAsync("Duplicate Name", "An inventory with the same name exists on this device. Inventory cannot be downloaded.", "OK");
                    LogHelper.LogEvent(CALVITORNamedConstants.MessageDuplicateInventory, "DuplicaeInventory", "User tried to download duplicate inventory");
                    return;
                }

                IsBusy = true;

                // A false result gets a retry message, while exceptions thrown during loading are
                // handled by the catches below.
                if (await InventoryFileHelper.LoadInventory(fileitem))
                {
                    await _navigationService.NavigateAsync($"app:///Index/Navigation/InventoriesPage");

                    LogHelper.LogEvent(CALVITORNamedConstants.InventoryDownloaded, "InventoryDownloaded", "Inventory was downloaded");
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("Error", "Unable to download the inventory file. Please try again.", "OK");
                    LogHelper.LogEvent(CALVITORNamedConstants.ExceptionInventoryLoadFail, "InventoryLoadFail", "Failed to load inventory");
                }

                IsBusy = false;
            }
            catch (ServiceException serviceEx)
            {
                IsBusy = false;

                // Service errors show the service's own message, or a fixed fallback when none was
                // returned.
                await Application.Current.MainPage.DisplayAlert("Error", "We could not get the file: " + (serviceEx.Error?.Message ?? "No error message returned."), "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionODService, "OnFileSelectedCommand", serviceEx.Message);
                return;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("Error", "Unable to download the inventory file. Please try again.", "OK");
                LogHelper.LogEvent(CALVITORNamedConstants.ExceptionUnexpected, "OnFileSelectedCommand", ex.Message);
            }
        }

        /// <summary>
        /// Turns a base file name into an item, or returns null when a part is missing or does not
        /// convert; the caller then skips the file. Trace: "Stock_BL_VW_10_" followed by a
        /// yyyy-MM-dd-HH-mm stamp gives Name "Stock", the translated type for "BL", ReaderName "VW"
        /// and AssetCount 10. A name whose first part holds an underscore, such as
        /// "My_Stock_BL_VW_10_…", splits into six parts and is rejected.
        /// </summary>
        private OneDriveInventoryItem ParseInventoryFileName(string filename)
        {
            /**
             * Should have format: Name_Type_Reader_NumAssets_DateTime
             * Example: Inventory_BL_VW_10_2019-04-16-09-42
             */

            var splits = filename.Split('_');
            // A name without underscores splits into a single part and fails here, as does one
            // with extra underscores.
            if (splits == null || splits.Length != INVENTORY_NAME_SEGMENTS)
            {
                Debug.WriteLine($"File does not contain the correct number of segments! {filename}");
                return null;
            }

            try
            {
                // Convert.ToInt32 rejects a non-numeric count such as "ten", and ParseExact
                // rejects a stamp that does not match the exact pattern. Either one throws, the
                // message goes to the debug output, and the method ends in null.
                return new OneDriveInventoryItem
                {
                    Name = splits[0],
                    InventoryType = InventoryType.TranslateShortNameToFullName(splits[1]),
                    ReaderName = splits[2],
                    AssetCount = Convert.ToInt32(splits[3]),
                    UploadDateTime = DateTime.ParseExact(splits[4], "yyyy-MM-dd-HH-mm", CultureInfo.InvariantCulture)
                };
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"File name not formatted correctly? {ex.Message}: {filename}");
            }

            return null;
        }
    }
}
