/*
 * Shows an event's location as a marker on a Google map inside a web view. The constructor
 * subscribes to the view model's "EVENT" message and then creates the view model from the event
 * id. When the event arrives, loadMap reads its HowGet text as "latitude;longitude" and builds an
 * HTML page that loads the Maps JavaScript API with App.GoogleMapsKey. That page is handed to
 * mapView on the main thread, and the subscription is dropped when the page disappears.
 */
using Norvezo.Model;
using Norvezo.ViewModel;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectionsView : BaseContentPage
    {
        public DirectionsView(int _eventId)
        {
            InitializeComponent();
            // The view model sends the event on "EVENT"; the map is built only once it arrives.
            // Subscribed before the view model starts loading, so the first event is not missed.
            MessagingCenter.Subscribe<DirectionsViewModel, Model.Event>(this, "EVENT", (vm, _event) =>
            {
                loadMap(_event);
            });
            BindingContext = new DirectionsViewModel(_eventId);
        }

        /// <summary>
        /// A null event leaves the map untouched. An empty HowGet is overwritten on the event
        /// object itself with "0;0", so the map then centers on 0,0.
        /// </summary>
        void loadMap(Model.Event _event)
        {
            var defaultLocation = "0;0";
            if (_event != null)
            {
                if (string.IsNullOrEmpty(_event.HowGet))
                {
                    _event.HowGet = defaultLocation;
                }
                // Parsing uses the invariant culture, so "-23.5;-46.6" gives lat -23.5 and lng
                // -46.6 whatever the device locale. Text without a ';' leaves lng at 0, and any
                // unparseable part becomes 0 because TryParse sets its out value to 0 on failure.
                string[] xy = _event.HowGet.Split(';');
                double lat, lng;
                double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat);
                double.TryParse(xy.Length > 1 ? xy[1] : "0", NumberStyles.Float, CultureInfo.InvariantCulture, out lng);
                // The message callback is not tied to the UI thread, so the web view's Source is
                // set through the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Coordinates are printed with the invariant culture so the JavaScript object
                    // literal gets a dot decimal separator, which a comma would break. The
                    // callback=initMap parameter runs initMap once the API script has loaded,
                    // centering at zoom 19.
                    var html = "<!DOCTYPE html><html><head><meta name=\"viewport\" content=\"initial-scale=1.0, user-scalable=no\" ><meta charset=\"utf-8\" ><title>Simple markers</title>\n" +
                                    "<style> html, body { height: 100%; margin: 0; padding: 0; } #map { height: 100%; } </style></head>\n" +
                                    "<body><div id= \"map\" ></div><script>\n" +
                                    "function initMap() {  var myLatLng = {lat: " + lat.ToString(CultureInfo.InvariantCulture) + ", lng: " + lng.ToString(CultureInfo.InvariantCulture) + "};\n" +
                                    "var map = new google.maps.Map(document.getElementById('map'), { zoom: 19, center: myLatLng });\n" +

                                    "var marker = new google.maps.Marker({ position: myLatLng, map: map, title: 'Hello World!' });}\n" +

                                    "</script><script async defer src=\"https://maps.googleapis.com/maps/api/js?key=" + App.GoogleMapsKey + "&callback=initMap\" ></script></body></html>";
                    mapView.Source = new HtmlWebViewSource { Html = html };
                });
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Ends the subscription made in the constructor.
            MessagingCenter.Unsubscribe<DirectionsViewModel, Model.Event>(this, "EVENT");
        }
    }
}
