/*
 * Root object that DataImport deserializes from an inventory JSON file: header data (version,
 * tracking id, name, type, dates, user) followed by the field definitions and asset entries.
 */
using System;
using System.Collections.Generic;

namespace NorraNex.Models.FileEntities
{
    public class InventoryFileItem
    {
        public int Version { get; set; }
        public int TrackingID { get; set; }
        public string Name { get; set; }
        public string InventoryType { get; set; }
        public DateTime CreationDate { get; set; } 
        public DateTime UpdateDate { get; set; }
        public string User { get; set; }
        public string UserId { get; set; }

        public List<FieldFileItem> FieldList { get; set; }
        public List<AssetFileItem> AssetList { get; set; }

        public InventoryFileItem()
        {
        }
    }
}
