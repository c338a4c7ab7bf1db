using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorraNex.Helpers
{
    /// <summary>
    /// Helper for debug-only scenarios.
    /// </summary>
    public class DebugHelper
    {      
        /// <summary>
        /// Empty; calling it has no effect.
        /// </summary>
        public static void DumpProperties()
        {
        }

    }
}
