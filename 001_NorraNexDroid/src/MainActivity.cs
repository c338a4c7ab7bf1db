/*
 * Hosts the Xamarin.Forms app on Android: OnCreate initialises Essentials, Forms and ZXing, builds
 * the App, and on Unitech devices wires a ScanReceiver whose events are relayed through
 * MessagingCenter. The receiver is registered on the application context and unregistered in
 * OnDestroy. Activity results go to ADAL so sign-ins from the page renderers can finish.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.Identity.Client;
using Prism;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Net.Mobile.Android;
using ZXing.Net.Mobile.Forms.Android;

namespace NorraNex.Droid
{
    /// <summary>
    /// Listing screen size and orientation means rotation does not recreate the activity, so
    /// OnCreate and its receiver registration do not run again; with MainLauncher false, another
    /// activity has to start this one.
    /// </summary>
    [Activity(
        Icon = "@mipmap/icon",
        Theme = "@style/MainTheme",
        MainLauncher = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Matched in IsSupportedManufacturer as a case-insensitive substring of the device
        /// manufacturer, so "unitech" upper-cases to "UNITECH" and matches.
        /// </summary>
        static readonly List<string> supportedManufacturers = new List<string>
        {
            "Unitech"
        };

        /// <summary>
        /// Stays null on other devices, which is how OnDestroy knows there is nothing to
        /// unregister.
        /// </summary>
        ScanReceiver scanReceiver = null;

        protected override void OnCreate(Bundle bundle)
        {
            // Both layouts must be assigned before base.OnCreate, which uses them for the tab bar
            // and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            Xamarin.Essentials.Platform.Init(this, bundle);
            Xamarin.Forms.Forms.Init(this, bundle);

            ZXing.Net.Mobile.Forms.Android.Platform.Init(); // ZXingNetMobile

            // MEID Scanner Receiver
            if (IsSupportedManufacturer)
            {
                scanReceiver = new ScanReceiver();
            }

            try
            {
                var my_application = new App(new AndroidInitializer());

                if (IsSupportedManufacturer && scanReceiver != null)
                {
                    scanReceiver = new ScanReceiver();

                    // Each scan is sent with the App instance as sender, so subscribers must
                    // listen for "ScanBarcode" from App to get the text.
                    scanReceiver.scanDataReceived += (object s, string scanData) =>
                    {
                        MessagingCenter.Send(my_application, "ScanBarcode", scanData);
                    };
                    scanReceiver.scanServiceInfoReceived += (object s, string scanData) =>
                    {
                        MessagingCenter.Send(my_application, "ScanServiceInfo", scanData);
                    };

                    // Sends the same start request as UnitechScanner.StartScanService, then sets
                    // scan2key to false as SetScan2Key(false) would.
                    Intent intentOpenService = new Intent();
                    if (intentOpenService != null)
                    {
                        intentOpenService.SetAction(UnitechScanner.START_SCANSERVICE);
                        intentOpenService.PutExtra("close", true);
                        SendBroadcast(intentOpenService);
                    }

                    Intent scan2Key = new Intent();
                    if (scan2Key != null)
                    {
                        scan2Key.SetAction(UnitechScanner.SCAN2KEY_SETTING);
                        scan2Key.PutExtra("scan2key", false);
                        SendBroadcast(scan2Key);
                    }

                    // Three filters register the one receiver: software scan key, scanned data,
                    // and the start, close and scan2key actions; all but the data filter add the
                    // default category.
                    IntentFilter intentFilterScan = new IntentFilter(UnitechScanner.SOFTWARE_SCANKEY);
                    if (intentFilterScan != null)
                    {
                        intentFilterScan.AddCategory(UnitechScanner.IntentCategory);

                        IntentFilter intentFilterData = new IntentFilter(UnitechScanner.RECEIVE_DATA);
                        if (intentFilterData != null)
                        {
                            // The receiver is registered on the application context, so it
                            // outlives this activity until OnDestroy unregisters it.
                            Android.App.Application.Context.RegisterReceiver(scanReceiver, intentFilterScan);
                            Android.App.Application.Context.RegisterReceiver(scanReceiver, intentFilterData);

                            IntentFilter intentFilter = new IntentFilter();
                            if (intentFilter != null)
                            {
                                //add ACTION
                                intentFilter.AddAction(UnitechScanner.START_SCANSERVICE);
                                intentFilter.AddAction(UnitechScanner.CLOSE_SCANSERVICE);
                                intentFilter.AddAction(UnitechScanner.SCAN2KEY_SETTING);
                                intentFilter.AddCategory(UnitechScanner.IntentCategory);

                                Android.App.Application.Context.RegisterReceiver(scanReceiver, intentFilter);
                            }
                        }
                    }
                }

                // The App is loaded only after the scanner events are wired, and ParentWindow is
                // then pointed at this activity.
                base.LoadApplication(my_application);

                App.ParentWindow = this;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// One UnregisterReceiver call removes the receiver from all three filters it was
        /// registered with.
        /// </summary>
        protected override void OnDestroy()
        {
            if (scanReceiver != null)
                Android.App.Application.Context.UnregisterReceiver(scanReceiver);
            base.OnDestroy();
        }

        protected bool IsSupportedManufacturer
        {
            get
            {
                foreach (var m in supportedManufacturers)
                {
                    if (DeviceInfo.Manufacturer.ToUpper().Contains(m.ToUpper()))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Hands the result to ADAL so an interactive sign-in started with a page's
        /// PlatformParameters can resume.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        /// <summary>
        /// Results go to ZXing's handler and to Essentials before the base class, so permission
        /// requests made through either library complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }

    public class AndroidInitializer : IPlatformInitializer
    {
        /// <summary>
        /// Prism calls this with its container; no Android-specific types are registered here.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register any platform specific implementation
        }
    }
}
