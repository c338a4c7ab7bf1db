/*
 * Starts the Prism application: it registers the navigable pages, builds the MSAL public client
 * when initialization runs, then navigates to either the inventories screen or the get-started
 * screen depending on two persisted flags. It also hands out lazily created shared DataAccess and
 * DataImport instances, holds inventory status and OneDrive folder name constants, and provides
 * helpers that read Application.Properties with fallback defaults.
 */
using System;
using Microsoft.Identity.Client;
using Prism;
using Prism.Ioc;
using NorraNex.Services;
using NorraNex.ViewModels;
using NorraNex.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorraNex
{
    public partial class App
    {
        /*
         * The Xamarin Forms XAML Previewer in Visual Studio uses System.Activator.CreateInstance.
         * This imposes a limitation in which the App class must have a default constructor.
         * App(IPlatformInitializer initializer = null) cannot be handled by the Activator.
         */
        public App() { }

        /// <summary>
        /// Prism's base constructor runs RegisterTypes before OnInitialized, so every page is
        /// registered before the first navigation.
        /// </summary>
        public App(IPlatformInitializer initializer = null) : base(initializer) { }
        /// <summary>
        /// Static backing fields for DAUtil and DFUtil, so every caller shares one instance of
        /// each.
        /// </summary>
        private static DataAccess dbUtils;
        private static DataImport dfUtils;

        /// <summary>
        /// Text labels for the three inventory states.
        /// </summary>
        public const string ISTATUS_INPROGRESS = "In-progress";
        public const string ISTATUS_COMPLETE = "Complete";
        public const string ISTATUS_NOTBEGUN = "Not-begun";

        /// <summary>
        /// Folder names used for inventory files on OneDrive.
        /// </summary>
        public const string OneDriveInventoryFolder = "ExampleCALVITORInventory";
        public const string OneDriveInventoryPreparedFolder = "Prepared";
        public const string OneDriveInventoryCompleteFolder = "Completed";

        /// <summary>
        /// Stays null until OnInitialized builds the client, so code that reads it earlier gets
        /// null.
        /// </summary>
        public static IPublicClientApplication IdentityClientApp = null;
        /// <summary>
        /// Splitting on a single space yields two scope entries, "User.Read" and "Files.ReadWrite".
        /// </summary>
        public static string[] Scopes = "User.Read Files.ReadWrite".Split(' ');

        public static string AppName
        {
            get => "NorraNexApp";
        }

        public static object ParentWindow { get; set; }

        public static DataAccess DAUtil
        {
            get
            {
                // The instance is created on first access, and later calls return that same
                // object.
                if (dbUtils == null)
                {
                    dbUtils = new DataAccess();
                }
                return dbUtils;
            }
        }

        public static DataImport DFUtil
        {
            get
            {
                if (dfUtils == null)
                {
                    dfUtils = new DataImport();
                }
                return dfUtils;
            }
        }

        public static void ShowToastMessage(string message)
        {
            var serviceObj = DependencyService.Get<IToastMessage>();
            // DependencyService gives null when no platform implementation is registered, and the
            // null-conditional then makes this call do nothing.
            serviceObj?.ShowMessage(message);
        }

        public static bool GetCurrentPropertyAsBool(string propName)
        {
            // Defaults to false both for a missing key and for a stored value Convert cannot read
            // as a bool; for example, "yes" throws FormatException, which the empty catch
            // swallows.
            var retVal = false;
            try
            {
                if (Current.Properties.ContainsKey(propName)) retVal = Convert.ToBoolean(Current.Properties[propName]);
            }
            catch (Exception) { }
            return retVal;
        }

        public static string GetCurrentPropertyAsString(string propName)
        {
            // Defaults to an empty string for a missing key or a failed conversion.
            var retVal = string.Empty;
            try
            {
                if (Current.Properties.ContainsKey(propName)) retVal = Convert.ToString(Current.Properties[propName]);
            }
            catch (Exception) { }
            return retVal;
        }

        protected override async void OnInitialized()
        {
            InitializeComponent();

            // The client must be built before any sign-in code uses IdentityClientApp.
            IdentityClientApp = PublicClientApplicationBuilder.Create("00000000-0000-0000-0000-000000000000")
                .WithRedirectUri("msauth://com.example.norranex")
                .Build();

            // Both flags must be true. If either one is missing or false, for example when the
            // terms were never accepted, the user goes to GetStartedPage.
            if (GetCurrentPropertyAsBool("GettingStartedVisited") && GetCurrentPropertyAsBool("AcceptedTermsPolicies"))
            {
                // Each segment is a registration key from RegisterTypes: MainPage ("Index"), then
                // CustomNavigationPage ("Navigation"), then InventoriesPage.
                var navResult = await NavigationService.NavigateAsync("Index/Navigation/InventoriesPage");
                if (!navResult.Success)
                {
                    // On a failed navigation, the exception is written to the console and
                    // execution breaks into an attached debugger.
                    Console.WriteLine(navResult.Exception);
                    System.Diagnostics.Debugger.Break();
                }
            }
            else
            {
                var navResult = await NavigationService.NavigateAsync("GetStartedPage");
                if (!navResult.Success)
                {
                    Console.WriteLine(navResult.Exception);
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Only these two pages get explicit keys. The other pages register under their class
            // names, so renaming a class also changes its navigation key.
            containerRegistry.RegisterForNavigation<CustomNavigationPage>("Navigation");
            containerRegistry.RegisterForNavigation<MainPage>("Index");
            containerRegistry.RegisterForNavigation<HelpPage>();
            containerRegistry.RegisterForNavigation<FilesPage>();
            containerRegistry.RegisterForNavigation<InventoriesPage>();
            containerRegistry.RegisterForNavigation<PaginatedAssetListPage>();
            containerRegistry.RegisterForNavigation<AssetPage>();
            containerRegistry.RegisterForNavigation<AssetExtPage>();
            containerRegistry.RegisterForNavigation<ImageReviewPage>();
            containerRegistry.RegisterForNavigation<GetStartedPage>();
            containerRegistry.RegisterForNavigation<TermsPoliciesPage>();
            containerRegistry.RegisterForNavigation<ScannerPage>();
            containerRegistry.RegisterForNavigation<SettingsPage>();
            containerRegistry.RegisterForNavigation<ScanFieldPage>();
            containerRegistry.RegisterForNavigation<LevelTrackingFieldsPage>();
        }

        /// <summary>
        /// The lifecycle hooks are intentionally left empty.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
