namespace NorraNex.Models
{
    /// <summary>
    /// Flat view row of an asset for list display.
    /// </summary>
    public class AssetItem
    {
        public int Id { get; set; }
        public int InventoryId { get; set; }
        public int AssetId { get; set; }
        public string CompAsstNo { get; set; }
        public string ClassCd { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string Status { get; set; }

        public AssetItem()
        {
        }
    }
}
