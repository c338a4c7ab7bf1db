/*
 * Sends analytics events and user properties to Firebase Analytics through one shared
 * FirebaseAnalytics instance, created on first use and then reused by every service object. Spaces
 * in event names, parameter keys and property names are replaced with underscores before they are
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Firebase.Analytics;
using NorraNex.Services;

[assembly: Xamarin.Forms.Dependency(typeof(NorraNex.Droid.FIRAnalytics.FIRAnalyticsService))]
namespace NorraNex.Droid.FIRAnalytics
{
    public class FIRAnalyticsService : IFIRAnalyticsService
    {
        private const string SPACE = " ";
        private const string SEPARATOR = "_";

        private static FirebaseAnalytics _analytics;

        public static FirebaseAnalytics Analytics
        {
            // The instance is built from MainApplication.ActivityContext on the first read, and
            // that context is the one used for all later calls.
            get => _analytics ?? (_analytics = FirebaseAnalytics.GetInstance(MainApplication.ActivityContext));
        }

        public FIRAnalyticsService()
        {

        }

        public void LogEvent(string name, Dictionary<string, string> parameters)
        {
            try
            {
                var bundle = default(Android.OS.Bundle);
                if (parameters != null)
                {
                    bundle = new Android.OS.Bundle();
                    foreach (var kv in parameters)
                    {
                        // Only keys are rewritten; values pass through unchanged. Keys "Item Name"
                        // and "Item_Name" both become "Item_Name", so one overwrites the other.
                        bundle.PutString(kv.Key.Replace(SPACE, SEPARATOR), kv.Value);
                    }
                }

                name = name.Replace(SPACE, SEPARATOR);
                // With null parameters the bundle stays null and the event is logged without
                // parameters. Any exception thrown in this block is caught and discarded.
                Analytics.LogEvent(name, bundle);
            }
            catch (Exception)
            {

            }
        }

        public void SetUserProperty(string name, string value)
        {
            name = name.Replace(SPACE, SEPARATOR);
            Analytics.SetUserProperty(name, value);
        }
    }
}
