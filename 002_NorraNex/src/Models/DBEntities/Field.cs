/*
 * Defines one inventory field as a SQLite row, holding its prompt, data type, mask and the numbers
 * and names of the Asset Original and Updated columns it refers to.
 */
using SQLite;

namespace NorraNex.Models.DBEntities
{
    public class Field
    {
        [PrimaryKey, AutoIncrement]
        public int FieldId { get; set; }

        public int InventoryId { get; set; }
        public int FasFieldId { get; set; }
        public string FieldName { get; set; }
        public string Prompt { get; set; }
        public string DataType { get; set; }
				public bool HasSelection { get; set; }
        public string FieldType { get; set; }
        public string Mask { get; set; }    // http://www.w3schools.com/tags/att_input_pattern.asp
        /// <summary>
        /// Cast back to Asset.AssetValueFields and passed to Asset's indexer, this number reaches
        /// one column, e.g. 13 reaches Value3Original.
        /// </summary>
        public int AssetFieldOriginalIdentifier { get; set; }    // RawValue of AssetValueFields
        public int AssetFieldUpdatedIdentifier { get; set; }     // RawValue of AssetValueFields
        public string AssetFieldOriginalName { get; set; }
        public string AssetFieldUpdatedName { get; set; }
    }
}
