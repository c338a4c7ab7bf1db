/*
 * Holds one asset entry of an inventory file: the tag and each field value keep an original value
 * next to an updated one, alongside status and image path. AssetValueFileItem's constructors fill
 * neither, the original, or both halves.
 */
using System.Collections.Generic;

namespace NorraNex.Models.FileEntities
{
    public class AssetFileItem
    {
        public AssetValueFileItem TagField { get; set; }
        public string Status { get; set; }
        public List<AssetValueFileItem> FieldValues { get; set; }
        public string ImagePath { get; set; }

        public AssetFileItem()
        {
        }
    }

    public class AssetValueFileItem
    {
        public AssetValueFileItem()
        {
        }

        public AssetValueFileItem(string orig)
        {
            Original = orig;
        }

        public AssetValueFileItem(string orig, string upd)
        {
            Original = orig;
            Updated = upd;
        }

        public string Original { get; set; }
        public string Updated { get; set; }
    }
}
