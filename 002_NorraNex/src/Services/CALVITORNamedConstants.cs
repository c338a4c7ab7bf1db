/*
 * Holds the analytics event names this app logs. Each one is a static string property that returns
 * a fixed lowercase literal. View models pass one of them as the first argument of
 * LogHelper.LogEvent, as the scanner and settings pages do for their flashlight and toggle events.
 * The comments group the names by screen, but several literals do not mirror their property names,
 * and the literal is what reaches the logs.
 */
using System.Collections.Generic;

namespace NorraNex.Services
{
    public static class CALVITORNamedConstants
    {
        // Help
        public static string HelpAccessed => "help_accessed";

        // Tutorial Steps
        public static string TutorialLearnMore => "tutorial_learnmore";
        public static string TutorialGetStarted => "tutorial_getstarted";

        // Inventory
        public static string InventoryDownloaded => "inventory_downloaded";
        public static string InventoryDeleted => "inventory_deleted";

        // Asset: List
        public static string AssetListSearched => "assetlist_search";
        /// <summary>
        /// AssetListSearched and AssetListScanner use the assetlist_ prefix, and AssetAdded below
        /// reuses it, so the logs put all three under the list screen even though AssetAdded is
        /// filed under Create.
        /// </summary>
        public static string AssetListScanner => "assetlist_scanner";

        // Asset: Create
        public static string AssetAdded => "assetlist_newasset";
        public static string AssetScannerLight => "scanner_flashlight";

        // Asset: Detail
        public static string AssetDeleted => "assetdetail_delete";
        public static string AssetRestored => "assetdetail_restore";
        public static string AssetDetailPhoto => "assetdetail_photo";
        public static string AssetDetailTrackingFields => "assetdetail_trackingfields";
        public static string AssetDetailPhotoReviewed => "assetdetail_photoreview";

        // Settings
        public static string AppSettings => "app_settings";
        /// <summary>
        /// It is filed under Settings here, but its literal carries the assetdetail_ prefix.
        /// </summary>
        public static string ScanFieldSet => "assetdetail_scanfield";

        // Messages
        public static string MessageInventoryLimit => "message_inventorylimit";
        public static string MessageDuplicateInventory => "message_duplicateinventory";
        public static string MessageEditComplete => "message_editcomplete";
        public static string MessagePreviousUpload => "message_previousupload";

        // pegg help
        public static string HelpPeggAccessed => "help_pegg_accessed";

        // settings
        public static string SettingsSharedFoldersON => "settings_sharedfoldersON";
        /// <summary>
        /// The ON and OFF suffixes are upper case, unlike every other literal here, so anything
        /// that filters on these names must match that case.
        /// </summary>
        public static string SettingsSharedFoldersOFF => "settings_sharedfoldersOFF";
        public static string SettingsPlaySoundsON => "settings_playsoundsON";
        public static string SettingsPlaySoundsOFF => "settings_playsoundsOFF";

        // Exceptions
        public static string ExceptionScanFieldNotSet => "exception_scanfieldnotset";
        public static string ExceptionNoTagField => "exception_notagfield";
        public static string ExceptionInventoryLoadFail => "exception_inventoryloadfail";
        public static string ExceptionODService => "exception_odservice";
        public static string ExceptionUnexpected => "exception_unexpected";
        public static string ExceptionNoInternet => "exception_nointernet";

    }
}
