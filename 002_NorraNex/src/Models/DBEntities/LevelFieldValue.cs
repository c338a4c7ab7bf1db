/*
 * A SQLite row tying an inventory and field id to one level value string, marked by IsCurrent.
 */
using SQLite;

namespace NorraNex.Models.DBEntities
{
    public class LevelFieldValue
    {
        [PrimaryKey, AutoIncrement]
        public int LevelFieldValueId { get; set; }

        public int InventoryId { get; set; }
        public int FieldId { get; set; }
        public string LevelValue { get; set; }
        public bool IsCurrent { get; set; }
    }
}
