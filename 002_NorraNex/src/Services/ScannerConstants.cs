/*
 * Two fixed strings, each equal to the name of its property.
 */
namespace NorraNex.Services
{
    public static class ScannerConstants
    {
        public static string AutoScanState { get; } = "AutoScanState";
        public static string PlaySounds { get; } = "PlaySounds";
    }
}
