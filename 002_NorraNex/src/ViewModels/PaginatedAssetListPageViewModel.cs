/*
 * Shows one inventory's assets in pages of PageSize, loaded on demand, next to a search list with
 * its own paging and counts per status. Refresh runs on every arrival at the page: it recomputes
 * the counts, restarts the asset list at its first page and reruns any open search. Scans come
 * either from the ScanBarcode message while the page is shown or from a ScannerPage payload on
 * return. Both go to OnBarcodeScanned, which looks the tag up and either marks and opens the asset
 * or offers to add one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using NorraNex.Helpers;
using NorraNex.Models;
using NorraNex.Models.Conversion;
using NorraNex.Models.DBEntities;
using NorraNex.Services;

namespace NorraNex.ViewModels
{
    /// <summary>
    /// One inventory's assets, a page at a time, with status counts, search and scanning. A
    /// scanned tag (camera page or laser) marks its asset Found with the inventory's current level
    /// values and opens it; an unknown tag offers a new asset.
    /// </summary>
    public class PaginatedAssetListPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Both lists fetch this many rows per call, at an offset equal to the number of rows
        /// already shown.
        /// </summary>
        public const int PageSize = 20;

        private readonly IPageDialogService _dialogService;
        private int _inventoryId;

        /// <summary>
        /// Replaced with an empty collection on each Refresh, then filled page by page.
        /// </summary>
        private ObservableCollection<AssetItem> _assetList = new ObservableCollection<AssetItem>();
        public ObservableCollection<AssetItem> AssetList
        {
            get => _assetList;
            set => SetProperty(ref _assetList, value);
        }

        private ObservableCollection<AssetItem> _searchList = new ObservableCollection<AssetItem>();
        public ObservableCollection<AssetItem> SearchList
        {
            get => _searchList;
            set => SetProperty(ref _searchList, value);
        }

        private AssetItem _selectedAsset;
        public AssetItem SelectedAsset
        {
            get => _selectedAsset;
            set => SetProperty(ref _selectedAsset, value);
        }

        private AssetItem _selectedSearchAsset;
        public AssetItem SelectedSearchAsset
        {
            get => _selectedSearchAsset;
            set => SetProperty(ref _selectedSearchAsset, value);
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        private string _searchResultsText;
        public string SearchResultsText
        {
            get => _searchResultsText;
            set => SetProperty(ref _searchResultsText, value);
        }

        private string _newText;
        public string NewText
        {
            get => _newText;
            set => SetProperty(ref _newText, value);
        }

        private string _foundText;
        public string FoundText
        {
            get => _foundText;
            set => SetProperty(ref _foundText, value);
        }

        private string _notFoundText;
        public string NotFoundText
        {
            get => _notFoundText;
            set => SetProperty(ref _notFoundText, value);
        }

        private bool _showList = true;
        public bool ShowList
        {
            get => _showList;
            set => SetProperty(ref _showList, value);
        }

        private bool _showSearch;
        public bool ShowSearch
        {
            get => _showSearch;
            set => SetProperty(ref _showSearch, value);
        }

        private bool _showClear;
        public bool ShowClear
        {
            get => _showClear;
            set => SetProperty(ref _showClear, value);
        }

        // Starts true, the toolbar item's own default, so that hiding it is a change the item hears.
        private bool _toolbarItemLevelTrackingFieldsVisible = true;
        public bool ToolbarItemLevelTrackingFieldsVisible
        {
            get => _toolbarItemLevelTrackingFieldsVisible;
            set => SetProperty(ref _toolbarItemLevelTrackingFieldsVisible, value);
        }

        public ICommand LoadAssetsCommand { get; private set; }
        public ICommand LoadSearchAssetsCommand { get; private set; }
        public ICommand SearchCommand { get; private set; }
        public ICommand NewCommand { get; private set; }
        public ICommand FoundCommand { get; private set; }
        public ICommand NotFoundCommand { get; private set; }
        public ICommand ClearResultsCommand { get; private set; }
        public ICommand AssetSelectedCommand { get; private set; }
        public ICommand NewAssetCommand { get; private set; }
        public ICommand ScanCommand { get; private set; }
        public ICommand LevelTrackingFieldsCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand ChatCommand { get; private set; }

        /// <summary>
        /// Totals from the database that stop paging once each list holds them all.
        /// </summary>
        private int _assetCount;
        private int _searchCount;

        public PaginatedAssetListPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService)
        {
            _dialogService = dialogService;

            // For example, with 45 assets, successive loads bring the list to 20, then 40, then
            // 45; after that the count test blocks further loads.
            LoadAssetsCommand = new Command(LoadAssets, () => !IsBusy && AssetList.Count < _assetCount);
            LoadSearchAssetsCommand = new Command(LoadSearchAssets, () => !IsBusy && SearchList.Count < _searchCount);
            SearchCommand = new Command(OnSearchCommand);
            // The status buttons run an ordinary search on a reserved status text.
            NewCommand = new Command(() => SearchByStatus(AssetStatus.DESCRIPTION_ADD));
            FoundCommand = new Command(() => SearchByStatus(AssetStatus.DESCRIPTION_FOUND));
            NotFoundCommand = new Command(() => SearchByStatus(AssetStatus.DESCRIPTION_NOTFOUND));
            ClearResultsCommand = new Command(OnClearResultsCommand);
            AssetSelectedCommand = new Command<AssetItem>(OnAssetSelectedCommand);
            NewAssetCommand = new Command(OnNewAssetCommand);
            ScanCommand = new Command(OnScanCommand);
            LevelTrackingFieldsCommand = new Command(OnLevelTrackingFieldsCommand);
            HelpCommand = new Command(async () => await _navigationService.NavigateAsync("HelpPage"));
            ChatCommand = new Command(() => HelpHelper.ShowChat());
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Laser scans are heard only while this page is the one on screen.
            MessagingCenter.Unsubscribe<App, string>(this, "ScanBarcode");
            MessagingCenter.Subscribe<App, string>(this, "ScanBarcode", (sender, barcode) =>
                Device.BeginInvokeOnMainThread(() => OnBarcodeScanned(barcode)));

            // Only a new navigation carries an inventory id; coming back keeps the one already
            // held.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _inventoryId = parameters.GetValue<int>("InventoryId");
                // A null field list gives a null count, and null > 0 is false, so the item is
                // hidden.
                ToolbarItemLevelTrackingFieldsVisible = App.DAUtil.GetFieldsByFieldType(_inventoryId, FieldType.IREADER_LEVEL)?.Count > 0;
            }

            // Back from the asset page (or any other) the assets may have changed.
            Refresh();

            // This is checked after Refresh, so a scan from the camera page acts on the reloaded
            // lists.
            var payload = parameters.GetValue<object>("Payload") as Tuple<string, bool, object>;
            if (payload != null && payload.Item1 == "ScannerPage" && payload.Item2)
            {
                Device.BeginInvokeOnMainThread(() => OnBarcodeScanned(payload.Item3 as string));
            }
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Leaving the page stops its scan handling, so scans made on AssetPage reach that page
            // alone.
            MessagingCenter.Unsubscribe<App, string>(this, "ScanBarcode");
        }

        private void Refresh()
        {
            // A null result counts as no assets. CountOf sums any rows that share a name and gives
            // 0 for a missing one, so a text can read New: 0.
            var byStatus = App.DAUtil.GetNumOfAssetsByStatus(_inventoryId) ?? new List<NameCountPair>();
            int CountOf(string name) => byStatus.Where(p => p.Name == name).Sum(p => p.Count);
            NewText = $"{AssetStatus.DESCRIPTION_ADD}: {CountOf(AssetStatus.NAME_ADD)}";
            FoundText = $"{AssetStatus.DESCRIPTION_FOUND}: {CountOf(AssetStatus.NAME_FOUND)}";
            NotFoundText = $"{AssetStatus.DESCRIPTION_NOTFOUND}: {CountOf(AssetStatus.NAME_NOTFOUND)}";

            // The total is read before the first page, so the load command's count test uses the
            // new value.
            _assetCount = App.DAUtil.GetNumOfAssets(_inventoryId);
            AssetList = new ObservableCollection<AssetItem>();
            LoadAssets();

            if (ShowSearch)
            {
                // An open search is rerun so that its results and count reflect changes made on
                // the asset page.
                Search();
            }
            else
            {
                SearchResultsText = Count(_assetCount, "Asset");
            }
        }

        /// <summary>
        /// For example, 1 gives 1 Asset, while 0 and 2 give 0 Assets and 2 Assets.
        /// </summary>
        private static string Count(int count, string noun) => $"{count} {noun}{(count == 1 ? "" : "s")}";

        private void LoadAssets()
        {
            IsBusy = true;
            // The offset is the number already loaded, so each call appends the next page; a null
            // page adds nothing.
            foreach (var asset in App.DAUtil.GetPaginateAssets(_inventoryId, PageSize, AssetList.Count) ?? new List<Asset>())
            {
                AssetList.Add(ToAssetItem(asset));
            }
            IsBusy = false;
        }

        private void LoadSearchAssets()
        {
            IsBusy = true;
            // Search pages use the same offset rule, filtered by SearchText.
            foreach (var asset in App.DAUtil.SearchForPaginateAssets(_inventoryId, SearchText, PageSize, SearchList.Count) ?? new List<Asset>())
            {
                SearchList.Add(ToAssetItem(asset));
            }
            IsBusy = false;
        }

        private static AssetItem ToAssetItem(Asset asset)
        {
            return new AssetItem
            {
                Id = asset.AssetId,
                AssetId = asset.AssetId,
                InventoryId = asset.InventoryId,
                // Imported assets carry no description of their own: their first data field stands in.
                Description = string.IsNullOrEmpty(asset.Description) ? asset.Value1Updated : asset.Description,
                Location = asset.Location,
                Status = AssetStatus.TranslateNameToDescription(asset.Status),
                TagField = asset.TagValueUpdated,
                ImagePath = asset.ImagePath
            };
        }

        private void OnSearchCommand()
        {
            // A blank search clears the results instead of searching for everything.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                OnClearResultsCommand();
                return;
            }

            Search();
            LogHelper.LogEvent(CALVITORNamedConstants.AssetListSearched, "AssetListSearched", "Asset list was searched");
        }

        /// <summary>
        /// "Status: New", "Status: Found" and "Status: Not Found" are the texts DataAccess reads
        /// as a status filter.
        /// </summary>
        private void SearchByStatus(string statusDescription)
        {
            SearchText = "Status: " + statusDescription;
            OnSearchCommand();
        }

        private void Search()
        {
            // The count and the collection are reset together, so paging restarts at the first
            // result.
            _searchCount = App.DAUtil.GetNumOfSearchForAssets(_inventoryId, SearchText);
            SearchList = new ObservableCollection<AssetItem>();
            LoadSearchAssets();
            SearchResultsText = Count(_searchCount, "Result");
            ShowList = false;
            ShowSearch = true;
            // The search list replaces the asset list on screen, with the Clear button shown.
            ShowClear = true;
        }

        private void OnClearResultsCommand()
        {
            SearchText = string.Empty;
            SearchList = new ObservableCollection<AssetItem>();
            ShowSearch = false;
            ShowClear = false;
            ShowList = true;
            // The counter text goes back to the full asset total.
            SearchResultsText = Count(_assetCount, "Asset");
        }

        private async void OnAssetSelectedCommand(AssetItem item)
        {
            // Both selections are cleared, whichever list the tap came from.
            SelectedAsset = null;
            SelectedSearchAsset = null;

            // The asset is read fresh by id; one that is no longer stored opens nothing.
            var asset = item == null ? null : App.DAUtil.GetAsset(item.AssetId);
            if (asset != null)
            {
                await OpenAsset(asset);
            }
        }

        private async System.Threading.Tasks.Task OpenAsset(Asset asset)
        {
            var p = new NavigationParameters();
            // AssetPage reloads the asset by its AssetId on arrival.
            p.Add("Asset", asset);
            p.Add("InventoryId", _inventoryId);
            await _navigationService.NavigateAsync("AssetPage", p);
        }

        private async System.Threading.Tasks.Task OpenNewAsset(string tagValue)
        {
            var p = new NavigationParameters();
            p.Add("IsNew", true);
            p.Add("InventoryId", _inventoryId);
            // An empty tag is left out, so AssetPage reads TagValue as its default.
            if (!string.IsNullOrEmpty(tagValue))
            {
                p.Add("TagValue", tagValue);
            }
            await _navigationService.NavigateAsync("AssetPage", p);
        }

        private async void OnNewAssetCommand()
        {
            LogHelper.LogEvent(CALVITORNamedConstants.AssetAdded, "AssetAdded", "New asset was added");
            // The event is logged before the page opens, whether or not the asset is later saved.
            await OpenNewAsset(null);
        }

        private async void OnScanCommand()
        {
            LogHelper.LogEvent(CALVITORNamedConstants.AssetListScanner, "AssetListScanner", "Asset list scanner used");

            // A started laser scan reports through the ScanBarcode message; without one, the
            // camera page opens and returns a payload.
            if (DeviceHelper.StartLaserScan())
            {
                return;
            }

            await _navigationService.NavigateAsync("ScannerPage");
        }

        private async void OnLevelTrackingFieldsCommand()
        {
            var p = new NavigationParameters();
            p.Add("InventoryId", _inventoryId);
            await _navigationService.NavigateAsync("LevelTrackingFieldsPage", p);
        }

        /// <summary>
        /// One handling for the camera page's payload and the laser's ScanBarcode message.
        /// </summary>
        private async void OnBarcodeScanned(string barcode)
        {
            // Trimming lets a tag with surrounding spaces or line ends still match the stored
            // value.
            var tag = barcode?.Trim();
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            var asset = App.DAUtil.GetAssetByTagValue(_inventoryId, tag);
            if (asset != null)
            {
                // An asset added in this inventory stays New.
                if (asset.Status != AssetStatus.NAME_ADD)
                {
                    MarkFound(_inventoryId, asset);
                }
                AudioHelper.PlayAudio(Sounds.Found);
                // The asset is opened after any save above, so AssetPage loads the status as
                // saved.
                await OpenAsset(asset);
                return;
            }

            AudioHelper.PlayAudio(Sounds.NotFound);
            // Cancel leaves everything as it is; Add opens a new asset with the tag filled in.
            if (await _dialogService.DisplayAlertAsync("Asset Not Found",
                $"No asset has the tag {tag}. Add a new asset with this tag?", "Add", "Cancel"))
            {
                LogHelper.LogEvent(CALVITORNamedConstants.AssetAdded, "AssetAdded", "New asset was added from a scanned tag");
                await OpenNewAsset(tag);
            }
        }

        /// <summary>
        /// Marks the asset Found, gives it the inventory's current level values (those set on the
        /// Level Tracking Fields page) and saves it.
        /// </summary>
        private static void MarkFound(int inventoryId, Asset asset)
        {
            // The caller skips assets with status New, so only other statuses reach here.
            asset.Status = AssetStatus.NAME_FOUND;
            foreach (var field in App.DAUtil.GetFieldsByFieldType(inventoryId, FieldType.IREADER_LEVEL) ?? new List<Field>())
            {
                var level = App.DAUtil.GetLevelFieldValue(inventoryId, field.FieldId);
                // A level with no value leaves the asset's column as it was, rather than clearing
                // it.
                if (!string.IsNullOrEmpty(level?.LevelValue))
                {
                    asset.SetUpdatedValue((Asset.AssetValueFields)field.AssetFieldUpdatedIdentifier, level.LevelValue);
                }
            }
            // The timestamp is set on every scan that marks the asset.
            asset.LastUpdated = DateTime.Now;
            App.DAUtil.SaveAsset(asset);
        }
    }
}
