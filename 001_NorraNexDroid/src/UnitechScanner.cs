/*
 * Controls a Unitech scan service by broadcasting intents; each method builds a new Intent with
 * one action from the constants here and one extra, then sends it without waiting for any reply.
 * MainActivity reuses these constants for its own start and scan2key broadcasts and for the
 * filters its ScanReceiver is registered with.
 */
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(NorraNex.Droid.UnitechScanner))]
namespace NorraNex.Droid
{
    public class UnitechScanner : IScanner
    {
        public static string SCAN2KEY_SETTING = "unitech.scanservice.scan2key_setting";
        public static string RECEIVE_DATA = "unitech.scanservice.data";
        public static string SAVE_SETTING = "unitech.scanservice.save_setting";
        public static string LOAD_SETTING = "unitech.scanservice.load_setting";

        public static string START_SCANSERVICE = "unitech.scanservice.start";
        public static string CLOSE_SCANSERVICE = "unitech.scanservice.close";
        public static string SOFTWARE_SCANKEY = "unitech.scanservice.software_scankey";

        /// <summary>
        /// Added to MainActivity's receiver filters; the intents sent from this class carry no
        /// category.
        /// </summary>
        public static string IntentCategory = "android.intent.category.DEFAULT";


        public string getModel()
        {            
            return Build.Model;
        }

        /// <summary>
        /// Start and Close send through MainApplication.ActivityContext, while SetScan2Key and Scan
        /// use the application context; both lifecycle intents carry close set to true.
        /// </summary>
        public void StartScanService()
        {
            Android.Content.Intent openService = new Android.Content.Intent();
            var activity = MainApplication.ActivityContext;
            openService.SetAction(START_SCANSERVICE);
            openService.PutExtra("close", true);
            activity.SendBroadcast(openService);
        }

        public void CloseScanService()
        {
            Android.Content.Intent closeService = new Android.Content.Intent();
            var activity = MainApplication.ActivityContext;
            closeService.SetAction(CLOSE_SCANSERVICE);
            closeService.PutExtra("close", true);
            activity.SendBroadcast(closeService);
        }

        public void SetScan2Key(bool on)
        {
            Android.Content.Intent setScan2key = new Android.Content.Intent();
            var context = Android.App.Application.Context;
            setScan2key.SetAction(SCAN2KEY_SETTING);
            setScan2key.PutExtra("scan2key", on);
            context.SendBroadcast(setScan2key);
        }

        /// <summary>
        /// Puts on into the "scan" extra, so Scan(true) and Scan(false) differ only by that flag.
        /// </summary>
        public void Scan(bool on)
        {
            Android.Content.Intent scan = new Android.Content.Intent();
            var context = Android.App.Application.Context;
            scan.SetAction(SOFTWARE_SCANKEY);
            scan.PutExtra("scan", on);
            context.SendBroadcast(scan);
        }
    }    
}
