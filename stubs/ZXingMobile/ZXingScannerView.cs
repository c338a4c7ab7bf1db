// Stand-in for ZXing.Net.Mobile.Forms (not served here; a camera): ZXingScannerView, a
// Xamarin.Forms View with the bindable IsScanning, IsAnalyzing, Result, ScanResultCommand and
// IsTorchOn that ScannerPage.xaml binds.
//
// How the phone makes "the camera see a barcode":
//     bool taken = ZXingScannerView.Seen("A12345");
// Seen gives the code to the newest scanner view that is on screen (its parent chain reaches
// the Application) and is scanning and analyzing; it returns false when there is none. A caller
// that already holds the view can call view.RaiseScanResult(result) instead. Either way the view
// sets Result, then runs ScanResultCommand with that Result (when CanExecute allows it), on the
// calling thread; run it on the main thread.
using System;
using System.Collections.Generic;
using System.Text;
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

        static readonly List<WeakReference<ZXingScannerView>> views = new List<WeakReference<ZXingScannerView>>();

        public ZXingScannerView()
        {
            lock (views)
                views.Add(new WeakReference<ZXingScannerView>(this));
        }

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

        // The camera sees the barcode `code`: the newest on-screen view that is scanning and
        // analyzing takes it. False when no such view exists.
        public static bool Seen(string code, BarcodeFormat format = BarcodeFormat.CODE_128)
        {
            var live = new List<ZXingScannerView>();
            lock (views)
            {
                views.RemoveAll(w => !w.TryGetTarget(out _));
                foreach (var w in views)
                    if (w.TryGetTarget(out var view))
                        live.Add(view);
            }
            var result = new Result(code, Encoding.UTF8.GetBytes(code), new ResultPoint[0], format);
            for (var i = live.Count - 1; i >= 0; i--)
                if (live[i].IsOnScreen && live[i].RaiseScanResult(result))
                    return true;
            return false;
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

        bool IsOnScreen
        {
            get
            {
                Element element = this;
                while (element.Parent != null)
                    element = element.Parent;
                return element is Application;
            }
        }
    }
}
