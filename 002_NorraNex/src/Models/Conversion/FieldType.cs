namespace NorraNex.Models.Conversion
{
    /// <summary>
    /// Contains designated values and functions for the FieldType field of FieldDescriptions.
    /// <para>Used to translate values b/t the Inventory csv file and the screen values.</para>
    /// </summary>
    public class FieldType
    {
        /// <summary>
        /// Reader names for the field types; no file-side codes or converters exist in this class.
        /// </summary>
        public const string IREADER_TAG = "Tag";
        public const string IREADER_LEVEL = "Level";
        public const string IREADER_ASSETDATA = "AssetData"; 
    }
}
