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
        /// <summary>
        /// The asset's (updated) tag value, shown as "Tag Value" in the list row.
        /// </summary>
        public string TagField { get; set; }
        /// <summary>
        /// Path of the asset's photo on the phone; null when it has none.
        /// </summary>
        public string ImagePath { get; set; }

        public AssetItem()
        {
        }
    }
}
