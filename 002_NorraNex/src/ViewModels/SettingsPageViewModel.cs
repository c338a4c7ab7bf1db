/*
 * Backs the settings page: sign-in state, the shared-folder switch with its list of folder owners,
 * the play-sounds switch and the app version. Settings live in Application.Current.Properties as
 * strings. Each switch setter writes its key, saves unless a load is in progress, and logs an
 * analytics event. On arrival, OnNavigatedTo checks the network, may prompt a OneDrive sign-in and
 * fetch the owners, and then restores the stored values. SetupControlsState then derives labels
 * and visibility from the stored account user and the owner list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Navigation;
using Prism.Services;
using NorraNex.Helpers;
using NorraNex.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorraNex.ViewModels
{
    public class SettingsPageViewModel : ViewModelBase
    {
        private IPageDialogService _dialogService;
        /// <summary>
        /// True while OnNavigatedTo restores stored values, so the setters it triggers skip
        /// SavePropertiesAsync. They still write to Properties and log their ON or OFF event.
        /// </summary>
        private bool _navigating = false;

        /// <summary>
        /// One helper serves every owner lookup this page makes.
        /// </summary>
        private OneDriveFileHelper _fileHelper = new OneDriveFileHelper();

        /// <summary>
        /// True once the owners have been read from OneDrive; until then an empty Owners says
        /// nothing of them.
        /// </summary>
        private bool _ownersLoaded = false;

        public string SignInUserLabel
        {
            get => _signInUserLabel;
            set => SetProperty(ref _signInUserLabel, value);
        }
        private string _signInUserLabel = string.Empty;

        public string SignInOutLabel
        {
            get => _signInOutLabel;
            set => SetProperty(ref _signInOutLabel, value);
        }
        private string _signInOutLabel = string.Empty;

        private bool _isSignedIn;
        public bool IsSignedIn
        {
            get => _isSignedIn;
            set => SetProperty(ref _isSignedIn, value);
        }

        private bool _isSharedFolderSettingsVisible = false;
        public bool IsSharedFolderSettingsVisible
        {
            get => _isSharedFolderSettingsVisible;
            set => SetProperty(ref _isSharedFolderSettingsVisible, value);
        }


        private bool _isUseSharedFolder = false;
        public bool IsUseSharedFolder
        {
            get => _isUseSharedFolder;
            set
            {
                // No equality check guards the save and log, so assigning the current value still
                // writes, saves and logs.
                SetProperty(ref _isUseSharedFolder, value);
                Application.Current.Properties["IsUseSharedFolder"] = Convert.ToString(value);
                SaveSettings();
                if (value)
                {
                    LogHelper.LogEvent(CALVITORNamedConstants.SettingsSharedFoldersON, "SettingsShaerdFoldersON", "Shared Folders was turned ON");
                }
                else
                {
                    LogHelper.LogEvent(CALVITORNamedConstants.SettingsSharedFoldersOFF, "SettingsShaerdFoldersOFF", "Shared Folders was turned OFF");
                }

            }
        }

        private bool _playSounds = false;
        public bool PlaySounds
        {
            get => _playSounds;
            set
            {
                SetProperty(ref _playSounds, value);
                // Stored under the ScannerConstants.PlaySounds key, with the same write, save and
                // log steps as IsUseSharedFolder.
                Application.Current.Properties[ScannerConstants.PlaySounds] = Convert.ToString(value);
                SaveSettings();
                if (value)
                {
                    LogHelper.LogEvent(CALVITORNamedConstants.SettingsPlaySoundsON, "SettingsPlaySoundsON", "Play Sounds was turned ON");
                }
                else
                {
                    LogHelper.LogEvent(CALVITORNamedConstants.SettingsPlaySoundsOFF, "SettingsPlaySoundsOFF", "Play Sounds was turned OFF");
                }
            }
        }

        /// <summary>
        /// Skipped while _navigating. A value written during the load is still held in Properties
        /// and is persisted by the next save that runs. Callers do not wait for the save.
        /// </summary>
        private async void SaveSettings()
        {
            if (!_navigating)
            {
                await Application.Current.SavePropertiesAsync();
            }
        }

        // Version String
        public string VersionNumber => VersionTracking.CurrentVersion;

        /// <summary>
        /// -1 means no owner is selected. Only a non-negative index stores the owner name, and it
        /// must lie within Owners. If the stored owner is not in the freshly loaded list, IndexOf
        /// gives -1 and the stored SelectedOwner stays as it was.
        /// </summary>
        private int _ownerSelectedIndex = -1;
        public int OwnerSelectedIndex
        {
            get => _ownerSelectedIndex;
            set
            {
                SetProperty(ref _ownerSelectedIndex, value);
                if (_ownerSelectedIndex >= 0)
                {
                    Application.Current.Properties["SelectedOwner"] = this.Owners[this.OwnerSelectedIndex];
                    SaveSettings();
                }
            }
        }
         private List<string> _owners = (new List<string>());
        public List<string> Owners
        {
            get => _owners;
            set => SetProperty(ref _owners, value);
        }

        public ICommand SignInOutCommand { get; private set; }

        public SettingsPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService)
        {
            _dialogService = dialogService;
            SignInOutCommand = new Command(OnSignInOutCommand);
        }

        /// <summary>
        /// When signed in, it clears the session and then refreshes the labels. When signed out, it
        /// runs the setup, which prompts for sign-in, and refreshes only if the setup returns true,
        /// which happens in every case except no Internet.
        /// </summary>
        public async void OnSignInOutCommand()
        {
            // Toggle login/out
            if (IsSignedIn)
            {
                // Signout
                await AuthenticationHelper.Reset();
                SetupControlsState();
            }
            else
            {
                if (await SetupSharedFolderSettings())
                {
                    SetupControlsState();
                }
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            _navigating = true;
            // Runs first so that Owners is loaded before the stored owner name is mapped to an
            // index below.
            var signedIn = await SetupSharedFolderSettings();
            if (Application.Current.Properties.ContainsKey("IsUseSharedFolder") && (Application.Current.Properties["IsUseSharedFolder"] != null))
            {
                // Loaded before SetupControlsState, which may then force it off if the owners were
                // read and none came back.
                IsUseSharedFolder = Convert.ToBoolean(Application.Current.Properties["IsUseSharedFolder"]);
            }

            if (Application.Current.Properties.ContainsKey("SelectedOwner") && (Application.Current.Properties["SelectedOwner"] != null))
            {
                var owner = Application.Current.Properties["SelectedOwner"] as string;
                OwnerSelectedIndex = Owners.IndexOf(owner);
            }

            if (signedIn)
            {
                SetupControlsState();
            }
            else
            {
                SetupControlsState();
            }

            if (Application.Current.Properties.ContainsKey(ScannerConstants.PlaySounds))
            {
                // A missing key defaults sounds to on.
                PlaySounds = Convert.ToBoolean(Application.Current.Properties[ScannerConstants.PlaySounds]);
            }
            else
            {
                PlaySounds = true;
            }

            // Cleared only after every stored value is applied, so that later changes by the user
            // are saved.
            _navigating = false;
            LogHelper.LogEvent(CALVITORNamedConstants.AppSettings, "SettingsAccessed", "Settings page was accessed");
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        private async Task<bool> SetupSharedFolderSettings()
        {
            if (!NetworkHelper.InternetConnected())
            {
                await Application.Current.MainPage.DisplayAlert("No Internet Connection", "You must connect to the Internet to use this feature.", "OK");
                return false;
            }

            // A declined sign-in leaves Owners and _ownersLoaded untouched, yet the method still
            // returns true.
            if (await AuthenticationHelper.LoginConfirmationDialog(_dialogService))
            {
                IsBusy = true;

                // Get available Owners for the Shared Folders
                Owners = await _fileHelper.GetSharedWithMeFolderOwnersAsync(App.OneDriveInventoryFolder);
                _ownersLoaded = true;

                IsBusy = false;
            }

            return true;
        }

        private void SetupControlsState()
        {
            // The signed-in state comes from the account store, not from IsSignedIn. With no
            // stored user, the labels switch to sign-in and the shared-folder controls keep their
            // current visibility.
            if (!string.IsNullOrEmpty(AccountStoreHelper.GetUser()))
            {
                SignInUserLabel = AccountStoreHelper.GetUser();
                SignInOutLabel = "Sign Out";
                IsSignedIn = true;
                if ((Owners != null) && (Owners.Count > 0))
                {
                    IsSharedFolderSettingsVisible = true;
                }
                else
                {
                    // With no shared owners, shared-folder use is forced off. That assignment also
                    // saves and logs. Owners never read (offline, or the sign-in declined) leave the
                    // stored choice as it is.
                    IsSharedFolderSettingsVisible = false;
                    if (_ownersLoaded)
                    {
                        IsUseSharedFolder = false;
                    }
                }
            }
            else
            {
                SignInUserLabel = "Please Sign in.";
                SignInOutLabel = "Sign In";
                IsSignedIn = false;
            }
        }
    }
}
