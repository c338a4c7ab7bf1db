using System;
using SQLite;

namespace NorraNex.Models.DBEntities
{
    /// <summary>
    /// One downloaded count. Asset, Field, Selection and LevelFieldValue rows point at it through
    /// the local InventoryId.
    /// </summary>
    public class Inventory
    {
        [PrimaryKey, AutoIncrement]
        public int InventoryId { get; set; }

        //from fas
        public int FasInventoryId { get; set; }
        public string Name { get; set; }
        public string InventoryType { get; set; }
        public string Status { get; set; }
        public int TrackingId { get; set; }
        /// <summary>
        /// Identifies the inventory file, together with the download and upload file names below.
        /// </summary>
        public string FileIdentifier { get; set; }
        public string DownloadFileName { get; set; }
        public string UploadFileName { get; set; }
        /// <summary>
        /// Where the file came from: the OneDrive id of the inventory folder that holds Prepared
        /// (and Completed), and the drive of the sharing owner, null for the own drive.
        /// </summary>
        public string FolderId { get; set; }
        public string DriveId { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public string User { get; set; }
        public string UserId { get; set; }
        //Phase2 Changes
        public bool ShowLevelTrackingFieldsPage { get; set; }
    }
}
