using NorraNex.Services;
using System.Collections.Generic;
using Xamarin.Forms;

namespace NorraNex.Helpers
{
    public static class LogHelper
    {
        /// <summary>
        /// Sends the event through the platform analytics service, with the key and text as its
        /// one parameter.
        /// </summary>
        public static void LogEvent(string eventName, string key, string text)
        {
            DependencyService.Get<IFIRAnalyticsService>()?.LogEvent(eventName, new Dictionary<string, string> { { key, text } });
        }
    }
}
