/*
 * Plain holder for one inventory's id, name, type, asset count and status; it has no logic.
 */
namespace NorraNex.Models
{
    public class InventoryItem
    {
        public int InventoryId { get; set; }
        public string Name { get; set; }
        public string InventoryType { get; set; }
        public int AssetCount { get; set; }
        public string Status { get; set; }

        public InventoryItem()
        {
        }
    }
}
