/*
 * Holds one asset's inventory id, asset id, status and three tracking-level strings as bindable
 * properties for a page. On a forward navigation, OnNavigatedTo reads a "Payload" tuple, has the
 * attached View set up custom fields for the asset's inventory, and then copies the asset's values
 * into the properties. When leaving, OnNavigatedFrom wraps the three tracking values in a new
 * Asset and adds it to the parameters under the same "Payload" key. SaveAsset copies every
 * property into an Asset and logs a tracking-fields event.
 */
using System;

using NorraNex.Helpers;
using NorraNex.Models;
using NorraNex.Models.DBEntities;
using NorraNex.Services;
using NorraNex.Views;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
namespace NorraNex.ViewModels
{
    class AssetExtPageViewModel : ViewModelBase
    {
        private bool isNew;
        private int _inventoryId;
        /// <summary>
        /// Assigned from outside this class; it must be set before a forward navigation that
        /// carries an asset, because OnNavigatedTo calls it without a null check.
        /// </summary>
        public AssetExtPage View { get; set; }
        private int _assetId;
        private string _status;
        private string _trackingLevel1;
        private string _trackingLevel2;
        private string _trackingLevel3;
        /// <summary>
        /// Unlike the other properties, this setter writes the field directly and raises no change
        /// notification, so bound controls will not refresh when it changes.
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
            set { isNew = value; }
        }
        public int InventoryId
        {
            get { return _inventoryId; }
            set { SetProperty(ref _inventoryId, value); }
        }

        public int AssetId
        {
            get { return _assetId; }
            set { SetProperty(ref _assetId, value); }
        }

        public string Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        public string TrackingLevel1Updated
        {
            get { return this._trackingLevel1; }
            set
            {
                SetProperty(ref _trackingLevel1, value);
            }
        }
        public string TrackingLevel2Updated
        {
            get { return this._trackingLevel2; }
            set { SetProperty(ref _trackingLevel2, value); }
        }
        public string TrackingLevel3Updated
        {
            get { return this._trackingLevel3; }
            set { SetProperty(ref _trackingLevel3, value); }
        }
        public AssetExtPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // So we don't do this over and over during a single navigation attempt, once we 
            // see the forwarded parameter already exists, we should stop trying to set it.
            if (!parameters.ContainsKey("Payload"))
            {
                // Only the three tracking values are copied; InventoryId, AssetId and Status are
                // not put on the asset handed to the next page.
                var asset = new Asset()
                {
                    TrackingLevel1Updated = TrackingLevel1Updated,
                    TrackingLevel2Updated = TrackingLevel2Updated,
                    TrackingLevel3Updated = TrackingLevel3Updated
                };
                // Item1 names this page as the source, Item2 is always true here, and Item3 holds
                // the asset, which is the item a receiver such as OnNavigatedTo casts back.
                var payload = new Tuple<string, bool, Object>("AssetExtPage", true, asset);
                parameters.Add("Payload", payload);
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // A back navigation, or null parameters, leaves every field at its current value.
            if (parameters != null && parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Only a forward navigation is read here; the payload is the same three-part tuple
                // that OnNavigatedFrom builds, with the asset in the third item.
                var payload = parameters.GetValue<Tuple<string, bool, Object>>("Payload");
                if (payload != null)
                {
                    // The as-cast yields null for any other object type, so such a payload is
                    // skipped without error.
                    var asset = payload.Item3 as Asset;
                    if (asset != null)
                    {
                        // Called with the payload's inventory id before any property is updated.
                        this.View.SetupCustomFields(asset.InventoryId);
                        InventoryId = asset.InventoryId;
                        AssetId = asset.AssetId;
                        TrackingLevel1Updated = asset.TrackingLevel1Updated;
                        TrackingLevel2Updated = asset.TrackingLevel2Updated;
                        TrackingLevel3Updated = asset.TrackingLevel3Updated;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike OnNavigatedFrom, this copies all six values, Status included.
        /// </summary>
        void SaveAsset()
        {
            var asset = new Asset();
            asset.InventoryId = InventoryId;
            asset.AssetId = AssetId;
            asset.Status = Status;
            asset.TrackingLevel1Updated = TrackingLevel1Updated;
            asset.TrackingLevel2Updated = TrackingLevel2Updated;
            asset.TrackingLevel3Updated = TrackingLevel3Updated;
            LogHelper.LogEvent(CALVITORNamedConstants.AssetDetailTrackingFields, "TrackingFieldsChanged", "Tracking fields were changed");
        }
    }
}
