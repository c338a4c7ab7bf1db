/*
 * Backs the add-or-edit asset page. OnNavigatedTo builds a working Asset: either a new one with
 * the scanned tag and the inventory's level values, or one reloaded from the database. The page's
 * bound ValueNUpdated properties read and write that Asset directly. Child pages (tracking levels,
 * image review, scan field choice, camera scanner) send back a payload tuple, which OnReturn
 * applies on back navigation without reloading. Scans, from the laser via the ScanBarcode message
 * or from the scanner page, write into the chosen scan field. Save validates the tag and writes
 * the whole row, while photo changes go to the stored row at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using NorraNex.Helpers;
using NorraNex.Models.Conversion;
using NorraNex.Models.DBEntities;
using NorraNex.Services;
using NorraNex.Views;
using static NorraNex.Models.DBEntities.Asset;

namespace NorraNex.ViewModels
{
    /// <summary>
    /// Adds or edits one asset. The page's fields read and write a working copy of the Asset row,
    /// which Save stores; a photo is stored with the row as soon as it is taken or deleted.
    /// </summary>
    public class AssetPageViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// The working copy that every bound property reads and writes. It is replaced on each
        /// forward navigation and kept as it is on back navigation.
        /// </summary>
        private Asset _asset = new Asset();
        /// <summary>
        /// The field that scans write into. It starts as the inventory's tag field and is changed
        /// through ScanFieldPage.
        /// </summary>
        private Field _scanField;
        private AssetStatusEnum _status;
        private string _tagFieldName;
        private string _tagFieldMask;
        private string _tagFieldType;
        private string _scanFieldName;
        private string _assetImagePath;
        private bool _toolbarItemAssetExtVisible;

        /// <summary>
        /// Set by the page so that OnNavigatedTo can have it build the custom field controls; when
        /// null, that step is skipped.
        /// </summary>
        public AssetPage View { get; set; }

        /// <summary>
        /// The order matters: StatusSelectedIndex maps index 0 to Found and 1 to Not Found.
        /// </summary>
        public List<string> Statuses { get; } = new List<string> { AssetStatus.DESCRIPTION_FOUND, AssetStatus.DESCRIPTION_NOTFOUND };

        public ICommand SaveAssetCommand { get; }
        public ICommand RestoreToOriginalCommand { get; }
        public ICommand DeleteAssetCommand { get; }
        public ICommand AssetExtCommand { get; }
        public ICommand CameraCommand { get; }
        public ICommand ReviewImageCommand { get; }
        public ICommand SelectScanFieldCommand { get; }
        public ICommand ScanTapCommand { get; }
        public ICommand HelpCommand { get; }

        public AssetPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService)
        {
            _dialogService = dialogService;
            SaveAssetCommand = new Command(OnSaveAsset);
            RestoreToOriginalCommand = new Command(OnRestoreToOriginal);
            DeleteAssetCommand = new Command(OnDeleteAsset);
            // The working asset itself is sent; on return, only its three tracking level values
            // are copied back.
            AssetExtCommand = new Command(() => NavigateTo("AssetExtPage", ("Payload", new Tuple<string, bool, object>("AssetPage", true, _asset))));
            CameraCommand = new Command(OnCamera);
            ReviewImageCommand = new Command(OnReviewImage);
            SelectScanFieldCommand = new Command(() => NavigateTo("ScanFieldPage", ("ScanFieldName", ScanFieldName), ("InventoryId", _asset.InventoryId)));
            ScanTapCommand = new Command(OnScanTap);
            HelpCommand = new Command(() => NavigateTo("HelpPage"));
        }

        /// <summary>
        /// New for an added asset (tag editable, delete offered); Found or Not Found for a
        /// downloaded one (status picker, revert offered).
        /// </summary>
        public AssetStatusEnum Status
        {
            get => _status;
            // The toolbar flags and the picker index are derived from Status, so they are raised
            // again whenever it changes.
            set => SetProperty(ref _status, value, () =>
            {
                RaisePropertyChanged(nameof(StatusSelectedIndex));
                RaisePropertyChanged(nameof(ToolbarItemRestoreToOriginalVisible));
                RaisePropertyChanged(nameof(ToolbarItemDeleteAssetCommandVisible));
            });
        }

        /// <summary>
        /// Index into Statuses; -1 (nothing picked, or a new asset) leaves Status as it is.
        /// </summary>
        public int StatusSelectedIndex
        {
            // For example, Status NOTFOUND reads as 1, and Add reads as -1, which leaves the
            // picker empty.
            get => Status == AssetStatusEnum.FOUND ? 0 : Status == AssetStatusEnum.NOTFOUND ? 1 : -1;
            set
            {
                if (value >= 0 && Status != AssetStatusEnum.Add)
                {
                    Status = value == 0 ? AssetStatusEnum.FOUND : AssetStatusEnum.NOTFOUND;
                }
            }
        }

        public bool ToolbarItemRestoreToOriginalVisible => Status != AssetStatusEnum.Add;
        public bool ToolbarItemDeleteAssetCommandVisible => Status == AssetStatusEnum.Add;

        public bool ToolbarItemAssetExtVisible
        {
            get => _toolbarItemAssetExtVisible;
            set => SetProperty(ref _toolbarItemAssetExtVisible, value);
        }

        public string TagFieldName
        {
            get => _tagFieldName;
            set => SetProperty(ref _tagFieldName, value);
        }

        public string TagFieldMask
        {
            get => _tagFieldMask;
            set => SetProperty(ref _tagFieldMask, value);
        }

        public string TagFieldType
        {
            get => _tagFieldType;
            set => SetProperty(ref _tagFieldType, value);
        }

        public string ScanFieldName
        {
            get => _scanFieldName;
            set => SetProperty(ref _scanFieldName, value);
        }

        public string AssetImagePath
        {
            get => _assetImagePath;
            set => SetProperty(ref _assetImagePath, value);
        }

        // The asset's columns, by the names that Field.AssetFieldUpdatedName gives the page's
        // bindings.
        public string TagValueUpdated { get => _asset.TagValueUpdated; set => SetValue(AssetValueFields.TagValueUpdated, value); }
        public string Value1Updated { get => _asset.Value1Updated; set => SetValue(AssetValueFields.Value1Updated, value); }
        public string Value2Updated { get => _asset.Value2Updated; set => SetValue(AssetValueFields.Value2Updated, value); }
        public string Value3Updated { get => _asset.Value3Updated; set => SetValue(AssetValueFields.Value3Updated, value); }
        public string Value4Updated { get => _asset.Value4Updated; set => SetValue(AssetValueFields.Value4Updated, value); }
        public string Value5Updated { get => _asset.Value5Updated; set => SetValue(AssetValueFields.Value5Updated, value); }
        public string Value6Updated { get => _asset.Value6Updated; set => SetValue(AssetValueFields.Value6Updated, value); }
        public string Value7Updated { get => _asset.Value7Updated; set => SetValue(AssetValueFields.Value7Updated, value); }
        public string Value8Updated { get => _asset.Value8Updated; set => SetValue(AssetValueFields.Value8Updated, value); }
        public string Value9Updated { get => _asset.Value9Updated; set => SetValue(AssetValueFields.Value9Updated, value); }
        public string Value10Updated { get => _asset.Value10Updated; set => SetValue(AssetValueFields.Value10Updated, value); }
        public string Value11Updated { get => _asset.Value11Updated; set => SetValue(AssetValueFields.Value11Updated, value); }
        public string Value12Updated { get => _asset.Value12Updated; set => SetValue(AssetValueFields.Value12Updated, value); }

        private void SetValue(AssetValueFields updatedIdentifier, string value)
        {
            // The column is chosen by identifier, and the change is raised under the property name
            // that the same identifier maps to, so the matching binding refreshes.
            _asset.SetUpdatedValue(updatedIdentifier, value);
            RaisePropertyChanged(GetAssetFieldNameFromIdentifier(updatedIdentifier));
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Laser scans fill the scan field only while this page is the one on screen.
            MessagingCenter.Unsubscribe<App, string>(this, "ScanBarcode");
            MessagingCenter.Subscribe<App, string>(this, "ScanBarcode", (sender, barcode) =>
                Device.BeginInvokeOnMainThread(() => OnScanned(barcode)));

            // Back from a child page, the working copy is kept with its unsaved edits, and only
            // the returned payload is applied.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                OnReturn(parameters.GetValue<Tuple<string, bool, object>>("Payload"));
                return;
            }

            var inventoryId = parameters.GetValue<int>("InventoryId");
            var isNew = parameters.GetValue<bool>("IsNew");
            var fields = App.DAUtil.GetAllFields(inventoryId);
            var tagField = fields.FirstOrDefault(f => f.FieldType == FieldType.IREADER_TAG);
            var levelFields = fields.Where(f => f.FieldType == FieldType.IREADER_LEVEL).ToList();

            if (isNew)
            {
                // A new asset is counted where the inventory's current level values say.
                _asset = new Asset { InventoryId = inventoryId, Status = AssetStatus.NAME_ADD, TagValueUpdated = parameters.GetValue<string>("TagValue") };
                foreach (var level in levelFields)
                {
                    // A level with no stored value sets its column to null.
                    _asset.SetUpdatedValue((AssetValueFields)level.AssetFieldUpdatedIdentifier, App.DAUtil.GetLevelFieldValue(inventoryId, level.FieldId)?.LevelValue);
                }
            }
            else
            {
                // A fresh copy, so that leaving without saving leaves the caller's asset as it was.
                _asset = App.DAUtil.GetAsset(parameters.GetValue<Asset>("Asset").AssetId);
            }

            Title = isNew ? "Add Asset" : "Edit Asset";
            TagFieldName = tagField?.FieldName;
            TagFieldMask = tagField?.Mask;
            TagFieldType = tagField?.DataType;
            // Scans fill the tag field until another scan field is chosen. With no tag field in
            // the inventory, the tag names stay null.
            _scanField = tagField;
            ScanFieldName = tagField?.FieldName;
            // Tracking levels can be edited only when the inventory has level fields.
            ToolbarItemAssetExtVisible = levelFields.Count > 0;
            Status = AssetStatus.TranslateNameToEnum(_asset.Status);
            AssetImagePath = _asset.ImagePath;
            View?.SetupCustomFields(inventoryId);
            // This runs last, so the bindings read the asset loaded above.
            RaiseValuesChanged();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            MessagingCenter.Unsubscribe<App, string>(this, "ScanBarcode");
        }

        /// <summary>
        /// Reads what AssetExtPage, ImageReviewPage, ScanFieldPage and ScannerPage send back:
        /// (sender page, has a value, value).
        /// </summary>
        private void OnReturn(Tuple<string, bool, object> payload)
        {
            // Item2 false means the child page returned nothing to apply.
            if (payload == null || !payload.Item2)
            {
                return;
            }

            switch (payload.Item1)
            {
                case "AssetExtPage":
                    var levels = (Asset)payload.Item3;
                    _asset.TrackingLevel1Updated = levels.TrackingLevel1Updated;
                    _asset.TrackingLevel2Updated = levels.TrackingLevel2Updated;
                    _asset.TrackingLevel3Updated = levels.TrackingLevel3Updated;
                    break;
                case "ImageReviewPage":
                    // Image review returns only to remove the photo, so the file and the stored
                    // path are cleared.
                    SetImagePath(null);
                    break;
                case "ScanFieldPage":
                    _scanField = (Field)payload.Item3;
                    ScanFieldName = _scanField.FieldName;
                    LogHelper.LogEvent(CALVITORNamedConstants.ScanFieldSet, "ScanFieldSet", "Scan field set to " + ScanFieldName);
                    break;
                case "ScannerPage":
                    OnScanned((string)payload.Item3);
                    break;
            }
        }

        private void OnScanTap()
        {
            // When a laser scan starts, its result arrives later through the ScanBarcode message.
            // Otherwise the camera scanner page opens, and its result comes back through OnReturn.
            if (DeviceHelper.StartLaserScan())
            {
                return;
            }

            NavigateTo("ScannerPage", ("ScanFieldName", ScanFieldName));
        }

        private void OnScanned(string value)
        {
            // The chosen scan field's identifier picks the column, so a scan can fill a data field
            // instead of the tag.
            SetValue((AssetValueFields)_scanField.AssetFieldUpdatedIdentifier, value);
            AudioHelper.PlayAudio(Sounds.Scanner);
        }

        private void RaiseValuesChanged()
        {
            RaisePropertyChanged(nameof(TagValueUpdated));
            // Each of the twelve numbered fields is raised under the name the Asset helpers give
            // it, so every data binding re-reads the working copy.
            for (var fieldNumber = 1; fieldNumber <= 12; fieldNumber++)
            {
                RaisePropertyChanged(GetAssetFieldNameFromIdentifier(GetAssetFieldUpdatedIdentifier(fieldNumber)));
            }
        }

        private async void OnSaveAsset()
        {
            // The checks run in order: a tag is required, then it must be unique in the inventory,
            // with the asset's own row excluded by its AssetId.
            if (string.IsNullOrWhiteSpace(TagValueUpdated))
            {
                await _dialogService.DisplayAlertAsync("Save Asset", $"Enter the {TagFieldName}.", "OK");
                return;
            }

            if (!App.DAUtil.IsTagValueUnique(_asset.InventoryId, TagValueUpdated, _asset.AssetId))
            {
                await _dialogService.DisplayAlertAsync("Save Asset", $"Another asset in this inventory has the {TagFieldName} {TagValueUpdated}.", "OK");
                return;
            }

            // The picker's Status is written back as its stored name only now, so leaving without
            // saving keeps the row's status.
            _asset.Status = AssetStatus.TranslateEnumToName(Status);
            _asset.LastUpdated = DateTime.Now;
            // A result of 0 means nothing was saved; the page then stays open with the edits.
            if (App.DAUtil.SaveAsset(_asset) == 0)
            {
                await _dialogService.DisplayAlertAsync("Save Asset", "Unable to save the asset. Please try again.", "OK");
                return;
            }

            // Success sends the saved message instead of navigating back here.
            MessagingCenter.Send(this, "saved");
        }

        /// <summary>
        /// Puts every downloaded (Original) value back into its Updated column on screen; Save
        /// stores them. Original identifiers are odd and their Updated twins the next number.
        /// </summary>
        private void OnRestoreToOriginal()
        {
            foreach (AssetValueFields original in Enum.GetValues(typeof(AssetValueFields)))
            {
                // For example, identifier 5, an Original, copies into 6, while 6 itself fails the
                // odd test and is only ever a target.
                if ((int)original % 2 == 1)
                {
                    _asset.SetUpdatedValue(original + 1, _asset.GetOriginalValue(original));
                }
            }

            // Status is not changed; only the values go back.
            RaiseValuesChanged();
            LogHelper.LogEvent(CALVITORNamedConstants.AssetRestored, "AssetRestored", "Asset was restored to its original values");
        }

        private async void OnDeleteAsset()
        {
            if (!await _dialogService.DisplayAlertAsync("Delete Asset", "Delete this asset?", "Delete", "Cancel"))
            {
                return;
            }

            // The photo file goes first, and for a saved asset its row is updated just before the
            // row itself is deleted.
            SetImagePath(null);
            // An asset added here but never saved has AssetId 0 and no row to delete.
            if (_asset.AssetId > 0)
            {
                App.DAUtil.DeleteAsset(_asset);
            }

            LogHelper.LogEvent(CALVITORNamedConstants.AssetDeleted, "AssetDeleted", "Asset was deleted");
            await _navigationService.GoBackAsync();
        }

        private async void OnCamera()
        {
            // Photos are kept in one folder per inventory and named by the time, to the second.
            var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = $"Inventory-{_asset.InventoryId}",
                Name = $"Asset-{DateTime.Now:yyyyMMdd-HHmmss}.jpg"
            });

            // No photo: the person cancelled.
            if (photo == null)
            {
                return;
            }

            // Setting the new path first deletes any earlier photo of this asset.
            SetImagePath(photo.Path);
            LogHelper.LogEvent(CALVITORNamedConstants.AssetDetailPhoto, "AssetPhoto", "Photo was taken");
        }

        private void OnReviewImage()
        {
            if (!string.IsNullOrEmpty(AssetImagePath))
            {
                // When ImageReviewPage returns with a value, OnReturn treats it as removing the
                // photo.
                NavigateTo("ImageReviewPage", ("Payload", new Tuple<string, bool, string>("AssetPage", true, AssetImagePath)));
            }
        }

        /// <summary>
        /// Replaces the asset's photo file (null: removes it) and stores the path on the saved row
        /// at once, so the row never points at a removed file.
        /// </summary>
        private void SetImagePath(string path)
        {
            if (!string.IsNullOrEmpty(AssetImagePath))
            {
                // The earlier file is removed before the new path is set, so replacing a photo
                // leaves no unreferenced file behind.
                File.Delete(AssetImagePath);
            }

            AssetImagePath = _asset.ImagePath = path;
            // Only the path is saved, on a fresh copy of the stored row, so the working copy's
            // other unsaved edits are not written. A new asset without an AssetId gets its path
            // stored only when Save runs.
            var stored = _asset.AssetId > 0 ? App.DAUtil.GetAsset(_asset.AssetId) : null;
            if (stored != null)
            {
                stored.ImagePath = path;
                App.DAUtil.SaveAsset(stored);
            }
        }

        private async void NavigateTo(string page, params (string Key, object Value)[] values)
        {
            var parameters = new NavigationParameters();
            // Each (Key, Value) pair becomes one navigation parameter.
            foreach (var (key, value) in values)
            {
                parameters.Add(key, value);
            }

            await _navigationService.NavigateAsync(page, parameters);
        }
    }
}
