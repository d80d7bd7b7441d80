/*
 * Drives a check-in screen for one event. StartScanCommand checks camera and storage permissions,
 * asks for them if needed, then pushes a ZXing scanner page through the navigation listener. A
 * decoded code goes to the main thread, where the scanner listener is told and OnScanResult runs;
 * ScanResultCommand feeds the same method. A non-negative integer code starts loading and a
 * background PartnersDAO.DoCheckin call for the constructor's event id. OnDetailRetrieved applies
 * the returned partner, sets the found and not-found flags and stops loading; IsReady starts true
 * and turns false once a partner is found.
 */
using System;
using System.Windows.Input;
using ZXing.Mobile;
using Xamarin.Forms;
using Norvezo.DAO;
using Norvezo.Model;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZXing.Net.Mobile.Forms;
using System.Collections.Generic;

namespace Norvezo.ViewModel
{
    public class ScannerViewModel : BaseViewModel, IAsyncDataListener<Partner>
    {
        bool _isScanning;
        bool _isReady;
        bool _partnerNotFound;
        bool _partnerFound;
        string _scannedString;
        PartnersDAO _partnerDao;
        Partner _scannedPartner;
        NavigationListener _listener;
        ScannerListener _scannerListener;
        int _eventId;

        public ScannerViewModel(NavigationListener listener, ScannerListener scannerListener, int eventId) {
            _eventId = eventId;
            _scannerListener = scannerListener;
            _listener = listener;
            // The DAO is given this instance as its IAsyncDataListener<Partner>, which is how it
            // can call back into OnDetailRetrieved below.
            _partnerDao = new PartnersDAO(this);
            // A view bound to ScanResultCommand can hand a result straight to OnScanResult,
            // bypassing the permission check and the scanner page.
            ScanResultCommand = new Command((object result) => OnScanResult(result));
            StartScanCommand = new Command(() => CheckPermissionsAndCallCamera());
            IsReady = true;
        }

        public bool IsScanning {
            get { return _isScanning; }
            set { SetProperty(ref _isScanning, value); }
        }

        public bool IsReady
        {
            get { return _isReady; }
            set { SetProperty(ref _isReady, value); }
        }

        public bool PartnerFound {
            get { return _partnerFound; }
            set { SetProperty(ref _partnerFound, value); }
        }

        public bool PartnerNotFound {
            get { return _partnerNotFound; }
            set { SetProperty(ref _partnerNotFound, value); }
        }

        public string ScannedString {
            get { return _scannedString; }
            set { SetProperty(ref _scannedString, value); }
        }

        public Partner ScannedPartner {
            get { return _scannedPartner; }
            set { SetProperty(ref _scannedPartner, value); }
        }

        async Task CheckPermissionsAndCallCamera() {
            var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            // A request is made only when either permission is missing; when both are already
            // granted, control falls through to the direct CallScanner call.
            if (camera != PermissionStatus.Granted || storage != PermissionStatus.Granted)
            {
                
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new Permission[] { Permission.Camera, Permission.Storage });

                camera = results[Permission.Camera];
                storage = results[Permission.Storage];

                // After a request the scanner opens only if both permissions are now granted;
                // denying either ends here with no message.
                if ((camera == PermissionStatus.Granted && storage == PermissionStatus.Granted))
                {
                   CallScanner();
                } 
                return;
            }
            CallScanner();
            
        }

        public async Task CallScanner() {
            try
            {
                var scanPage = new ZXingScannerPage();
                scanPage.OnScanResult += (result) =>
                {
                   // Scanning is switched off on the first decoded result, so the page stops
                   // decoding further frames while the UI work is queued.
                   scanPage.IsScanning = false;

                   // The listener is notified before OnScanResult runs, and both run on the main
                   // thread because OnScanResult updates bound properties.
                   Device.BeginInvokeOnMainThread(() => {
                       _scannerListener.onScannerFinished();
                       OnScanResult(result.Text);
                    });
                };

                _listener.Navigate(scanPage);
            }
            catch (Exception e)
            {
                // Only failures while creating or pushing the page land here and are just written
                // to the console; the handler's later work runs outside this try.
                Console.WriteLine(e.Message);
            }
           

        }

        void OnScanResult(object result)
        {
            IsScanning = false;
            Console.WriteLine("QRCODE => " + result);
            // Codes that aren't whole numbers, and negative numbers such as "-5", are dropped.
            int id = -1;
            // "42" gives id 42 and starts a check-in; "0" also passes, because the test is id >
            // -1.
            if (Int32.TryParse(result.ToString(), out id) && id > -1)
            {
                // ScannedString is set only for accepted codes, so a rejected scan leaves the
                // previous text and partner flags as they were.
                ScannedString = result.ToString();
                StartLoading();
                // DoCheckin runs on a worker thread, and loading stays on until OnDetailRetrieved
                // calls StopLoading.
                Task.Run(() => _partnerDao.DoCheckin(id, _eventId));
            }
        }

        public void OnDataRetrieved(IEnumerable<Partner> data)
        {
            
        }

        public void OnDetailRetrieved(Partner detail)
        {
            // The updates are posted to the main thread because this callback can arrive from the
            // Task.Run worker.
            Device.BeginInvokeOnMainThread(() => {
                ScannedPartner = detail;
                // After each reply exactly one of PartnerFound and PartnerNotFound is true; a null
                // detail means not found and leaves IsReady true.
                PartnerFound = ScannedPartner != null;
                PartnerNotFound = ScannedPartner == null;
                IsReady = ! PartnerFound;
                StopLoading();
            });
        }

        public ICommand ScanResultCommand { get; set; }
        public ICommand StartScanCommand { get; set; }
    }
}
