// Stand-in for ZXing.Net.Mobile.Forms (not served here; a camera): ZXingScannerView, a
// Xamarin.Forms View with the bindable IsScanning, IsAnalyzing, Result, ScanResultCommand and
// IsTorchOn that ScannerPage.xaml binds.
//
// How the phone makes "the camera see a barcode": find the ZXingScannerView on the current page
// and call, on the main thread,
//     bool taken = view.RaiseScanResult(new ZXing.Result(code, Encoding.UTF8.GetBytes(code),
//                                        new ZXing.ResultPoint[0], ZXing.BarcodeFormat.CODE_128));
// When the view IsScanning and IsAnalyzing it sets Result, then runs ScanResultCommand with that
// Result (when CanExecute allows it) and returns true; otherwise nothing happens and it returns
// false.
using System.Windows.Input;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public static readonly BindableProperty ResultProperty =
            BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null);

        public static readonly BindableProperty ScanResultCommandProperty =
            BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView), null);

        public static readonly BindableProperty IsTorchOnProperty =
            BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(ZXingScannerView), false);

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool IsAnalyzing
        {
            get => (bool)GetValue(IsAnalyzingProperty);
            set => SetValue(IsAnalyzingProperty, value);
        }

        public Result Result
        {
            get => (Result)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        public ICommand ScanResultCommand
        {
            get => (ICommand)GetValue(ScanResultCommandProperty);
            set => SetValue(ScanResultCommandProperty, value);
        }

        public bool IsTorchOn
        {
            get => (bool)GetValue(IsTorchOnProperty);
            set => SetValue(IsTorchOnProperty, value);
        }

        // Delivers a decoded barcode as the camera would. False (and nothing happens) when the
        // view is not scanning or not analyzing.
        public bool RaiseScanResult(Result result)
        {
            if (!IsScanning || !IsAnalyzing)
                return false;
            Result = result;
            var command = ScanResultCommand;
            if (command != null && command.CanExecute(result))
                command.Execute(result);
            return true;
        }
    }
}
