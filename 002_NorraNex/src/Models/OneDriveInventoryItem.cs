/*
 * Holds one listed inventory file with its location (drive id, file id, shared flag), a summary of
 * its contents and its upload details. SubTitle is not stored but derived on each read from
 * AssetCount and InventoryType.
 */
using System;

namespace NorraNex.Models
{
    public class OneDriveInventoryItem
    {
        public int InventoryId { get; set; }
        public bool IsSharedWithMe { get; set; }
        public string DriveId { get; set; }
        public string FileId { get; set; }
        public string FileName { get; set; }
        public string Name { get; set; }
        public string InventoryType { get; set; }
        public int AssetCount { get; set; }
        public string ReaderName { get; set; }
        public DateTime UploadDateTime { get; set; }
        public string Status { get; set; }
        public string SubTitle
        {
            get
            {
                // Only a count of exactly 1 takes the singular: 1 and "Building" give "1 asset,
                // Building", while 0 gives "0 assets, Building".
                if (AssetCount == 1)
                {
                    return AssetCount.ToString() + " asset, " + InventoryType;
                }

                return AssetCount.ToString() + " assets, " + InventoryType;
            }
        }

        public OneDriveInventoryItem()
        {
        }
    }
}
