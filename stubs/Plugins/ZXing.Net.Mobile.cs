// Stand-in for the ZXing.Net.Mobile(.Forms) package: a scanner page whose "camera" reads the code
// typed into it; the result is a ZXing.Result from the served ZXing.Net package.
using System;
using Xamarin.Forms;

namespace ZXing.Mobile
{
    /// <summary>
    /// Only here so the namespace exists for the app's usings; the page takes no options.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(ZXing.Result result);

    /// <summary>
    /// An Entry for the code and a "Scan" button; the button raises OnScanResult while IsScanning.
    /// </summary>
    public class ZXingScannerPage : ContentPage
    {
        private readonly Entry codeEntry;

        public ZXingScannerPage()
        {
            Title = "Scanner";
            IsScanning = true;
            codeEntry = new Entry { Placeholder = "QR code" };
            var scanButton = new Button { Text = "Scan" };
            scanButton.Clicked += (sender, e) => Scan(codeEntry.Text);
            Content = new StackLayout { Children = { codeEntry, scanButton } };
        }

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        /// <summary>
        /// What the camera would do on seeing a QR code with this text.
        /// </summary>
        public void Scan(string text)
        {
            if (!IsScanning || string.IsNullOrEmpty(text))
            {
                return;
            }
            OnScanResult?.Invoke(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE));
        }
    }
}
