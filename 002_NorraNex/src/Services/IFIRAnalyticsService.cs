/*
 * Contract for logging a named analytics event with string parameters.
 */
using System.Collections.Generic;

namespace NorraNex.Services
{
    public interface IFIRAnalyticsService
    {
        void LogEvent(string name, Dictionary<string, string> parameters);
    }
}
