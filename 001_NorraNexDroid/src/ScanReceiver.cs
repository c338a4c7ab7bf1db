/*
 * Receives scanner broadcasts and turns them into two .NET events. scanDataReceived carries the
 * barcode text of a RECEIVE_DATA broadcast. scanServiceInfoReceived carries a status message when
 * the scan service starts or closes, or when the Scan2Key setting is reported. The intent action
 * is matched against constants on UnitechScanner, and a broadcast with any other action raises
 * nothing. Listeners get these events only from the instance that is registered to receive the
 * broadcasts.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;

using Android.Views;
using Android.Widget;

namespace NorraNex.Droid {
    [BroadcastReceiver()]
    public class ScanReceiver : BroadcastReceiver
    {
        /// <summary>
        /// These are the extra keys read from the broadcasts: the barcode text and the Scan2Key
        /// flag.
        /// </summary>
        private static String TEXT_TAG = "text";
        private static String SCAN2KEY_TAG = "scan2key";

        public event EventHandler<String> scanServiceInfoReceived;
        public event EventHandler<String> scanDataReceived;

        public override void OnReceive(Context context, Intent i) {
            Bundle extras = i.Extras;
            // A broadcast without extras, such as a service start or close notice, has no keys.
            ICollection<string> keys = extras?.KeySet() ?? new List<string>();
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // Each extra is copied as text (null for a null value) into a local dictionary that is
            // not used afterwards.
            foreach (string key in keys) {
                dic.Add(key, extras.Get(key)?.ToString());
            }


            if (i.Action.Equals(UnitechScanner.RECEIVE_DATA)) {
                // The barcode is null when the broadcast has no text extra, and it is passed on as
                // it is.
                String barcode = i.GetStringExtra(TEXT_TAG);
                String action = i.GetStringExtra("scan");
                //action 09 : lock scan
                //action 33 : temperature

                if (scanDataReceived != null) {
                    scanDataReceived(this, barcode);
                }
            }
            else if (i.Action.Equals(UnitechScanner.START_SCANSERVICE)) {
                if (scanServiceInfoReceived != null) {
                    scanServiceInfoReceived(this, "Service is started");
                }
            }
            else if (i.Action.Equals(UnitechScanner.CLOSE_SCANSERVICE)) {
                if (scanServiceInfoReceived != null) {
                    scanServiceInfoReceived(this, "Service is closed");
                }
            }
            else if (i.Action.Equals(UnitechScanner.SCAN2KEY_SETTING)) {
                // A missing flag reads as false.
                bool scan2Key = i.GetBooleanExtra(SCAN2KEY_TAG, false);
                if (scanServiceInfoReceived != null) {
                    // The flag prints as "True" or "False", e.g. "Scan2Key is set to True".
                    scanServiceInfoReceived(this, "Scan2Key is set to " + scan2Key.ToString());
                }
            }
        }
    }
}
