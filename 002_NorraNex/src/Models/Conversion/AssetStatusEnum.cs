namespace NorraNex.Models.Conversion
{
    /// <summary>
    /// Screen-side asset status, translated to and from file names by AssetStatus.
    /// </summary>
    public enum AssetStatusEnum
    {
        Add,
        FOUND,
        NOTFOUND,
        UNKNOWN
    }
}
