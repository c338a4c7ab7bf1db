/*
 * Drives the barcode scanner page. IsScanning, IsAnalyzing and LightOn raise change notifications
 * for the camera and torch, and Result holds the ZXing decode that OnScanComplete reads. With
 * AutoScan on, the first decode sends its text back. With it off, decoding stays paused until the
 * SCAN button arms one manual scan. A completed scan or a cancel both go through ReturnToCaller,
 * which stops the camera and navigates back with a Payload tuple, and the AutoScan choice persists
 * in Application.Current.Properties as a string.
 */
using System;
using System.Windows.Input;
using Prism.Navigation;
using Xamarin.Forms;
using ZXing;
using NorraNex.Services;
using NorraNex.Helpers;

namespace NorraNex.ViewModels
{
    public class ScannerPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Both texts are padded with spaces. OnScanCommand decides whether a manual scan is armed
        /// by comparing ScanButtonText with BUTTON_STOP, so any change here must keep the two texts
        /// distinct.
        /// </summary>
        private const string BUTTON_STOP = " STOP ";
        private const string BUTTON_SCAN = " SCAN ";

        public ICommand ScanCompleteCommand { get; private set; }
        public ICommand LightCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand ScanCommand { get; private set; }

        private bool lightOn = false;
        /// <summary>
        /// Starts true, but InitAutoScanState in the constructor sets it to the stored AutoScan
        /// value, so with AutoScan off the camera opens without decoding.
        /// </summary>
        private bool isAnalyzing = true;
        private bool isScanning = true;
        private string scanButtonText = BUTTON_SCAN;
        private bool autoScanState = true;
        private string autoScantext = "AutoScan is ON";
        /// <summary>
        /// True only between a SCAN press that turned decoding on and the next completed scan, STOP
        /// press or page arrival.
        /// </summary>
        private bool scanButtonPressed = false;

        public Result Result { get; set; }

        public ScannerPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            ScanCompleteCommand = new Command(OnScanComplete);
            LightCommand = new Command(OnLightCommand);
            CancelCommand = new Command(OnCancelCommand);
            ScanCommand = new Command(OnScanCommand);
            InitAutoScanState();
        }

        /// <summary>
        /// A missing or null stored value defaults to on. The stored string is the "True" or
        /// "False" written by SaveAutoScanSetting. Assigning through the setter also re-saves the
        /// value and updates IsAnalyzing and the labels.
        /// </summary>
        private bool InitAutoScanState()
        {
            if (Application.Current.Properties.ContainsKey(ScannerConstants.AutoScanState) && (Application.Current.Properties[ScannerConstants.AutoScanState] != null))
            {
                AutoScanState = Convert.ToBoolean(Application.Current.Properties[ScannerConstants.AutoScanState]);
            }
            else
            {
                AutoScanState = true;
            }

            return AutoScanState;
        }

        public bool LightOn
        {
            get => lightOn;
            set
            {
                if (value != lightOn)
                {
                    lightOn = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsAnalyzing
        {
            get => isAnalyzing;
            set
            {
                if (value != isAnalyzing )
                {
                    isAnalyzing = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsScanning
        {
            get => isScanning;
            set
            {
                if (value != isScanning)
                {
                    isScanning = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string ScanButtonText
        {
            get => scanButtonText;
            set => SetProperty(ref scanButtonText, value);
        }

        public string AutoScanText
        {
            get => autoScantext;
            set => SetProperty(ref autoScantext, value);
        }

        private string _scanFieldName = "";
        public string ScanFieldName
        {
            get => _scanFieldName;
            set => SetProperty(ref _scanFieldName, value);
        }

        private bool _showScanField;
        public bool ShowScanField
        {
            get => _showScanField;
            set => SetProperty(ref _showScanField, value);
        }

        public bool AutoScanState
        {
            get => autoScanState;
            set
            {
                // Turning AutoScan off leaves ScanButtonText as it was. Turning it on resets the
                // text to SCAN but does not clear scanButtonPressed. The value is saved on every
                // assignment, changed or not.
                SetProperty(ref autoScanState, value);
                IsAnalyzing = value;
                AutoScanText = value ? "AutoScan is ON" : "AutoScan is OFF";
                if (value)
                {
                    ScanButtonText = BUTTON_SCAN;
                }
                SaveAutoScanSetting();
            }
        }

        /// <summary>
        /// The write into Properties happens at once, and the caller does not wait for
        /// SavePropertiesAsync to persist it.
        /// </summary>
        async void SaveAutoScanSetting()
        {
            Application.Current.Properties[ScannerConstants.AutoScanState] = Convert.ToString(autoScanState);
            await Application.Current.SavePropertiesAsync();
        }

        public void OnScanComplete(object obj)
        {
            // With AutoScan off and no SCAN press, a decode is ignored and the page stays open.
            // For example, with AutoScan off, SCAN pressed and a decode arriving, the check passes
            // and the text is returned.
            if (!AutoScanState && !scanButtonPressed )
            {
                return;
            }

            IsAnalyzing = false;
            IsScanning = false;
            // A null Result or empty text yields an empty string, which ReturnToCaller reports as
            // no barcode.
            var scanResult = (Result != null && Result.Text.Length > 0) ? Result.Text : string.Empty;
            scanButtonPressed = false;

            // Navigate back to the caller with the barcode
            ReturnToCaller(scanResult);
        }

        public void OnScanCommand(object obj)
        {
            // Toggles decoding. From off, it turns decoding on, shows STOP and arms
            // scanButtonPressed. From on, it turns decoding off, shows SCAN and disarms it.
            IsAnalyzing = !IsAnalyzing;
            ScanButtonText = (IsAnalyzing) ? BUTTON_STOP : BUTTON_SCAN;
            scanButtonPressed = (ScanButtonText == BUTTON_STOP);
        }

        public void OnLightCommand(object obj)
        {
            LightOn = !LightOn;
            LogHelper.LogEvent(CALVITORNamedConstants.AssetScannerLight, "Flashlight", "Flashlight turned " + ((LightOn) ? "ON" : "OFF"));
        }

        public void OnCancelCommand(object obj)
        {
            // Navigate back to the caller without a barcode
            ReturnToCaller(string.Empty);
        }

        private void ReturnToCaller(string valueToReturn)
        {
            // Stop Camera
            IsAnalyzing = false;
            IsScanning = false;

            //When returning once we are done we need to do this in the UI thread for Android reasons
            Device.BeginInvokeOnMainThread(async () =>
            {
                var p = new NavigationParameters();
                // Item1 names the sending page, Item2 is true only for a non-empty value, and
                // Item3 carries the text, so the caller can tell a cancel from a scan.
                Tuple<string, bool, object> payload = new Tuple<string, bool, object> ("ScannerPage", (valueToReturn.Length > 0), valueToReturn);
                p.Add("Payload", payload);
                await _navigationService.GoBackAsync(p);
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            scanButtonPressed = false;
            if (parameters != null)
            {
                try
                {
                    // Any failure reading the parameter is swallowed. Only a non-empty name shows
                    // the field, and nothing here hides it again.
                    var scanFieldName = parameters.GetValue<string>("ScanFieldName");
                    if (scanFieldName != null && scanFieldName.Length > 0)
                    {
                        ScanFieldName = scanFieldName;
                        ShowScanField = true;
                    }
                }
                catch
                {
                    // no action, this was just a test for param
                }
            }
        }
    }
}
