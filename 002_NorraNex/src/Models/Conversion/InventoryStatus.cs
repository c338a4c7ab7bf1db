namespace NorraNex.Models.Conversion
{
    /// <summary>
    /// Contains designated values and functions for the InventoryStatus field of the Inventory Header
    /// <para>Used to translate values b/t the Inventory csv file and the screen values.</para>
    /// </summary>
    public class InventoryStatus
    {
        /// <summary>
        /// Header status strings, hyphenated as shown; comparisons against them must use this exact
        /// spelling.
        /// </summary>
        public const string ISTATUS_INPROGRESS = "In-progress";
        public const string ISTATUS_COMPLETE = "Complete";
        public const string ISTATUS_NOTBEGUN = "Not-begun";
    }
}
