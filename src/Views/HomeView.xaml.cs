/*
 * Shows the home page of one event and fills it from HomeViewModel, which gets this page as its
 * listener. OnEventLoaded, OnScheduleDatesLoaded and OnNewsLoaded each post their UI work to the
 * main thread. The map, the two stacks, the about label and its wrapper are captured from
 * Handle_BindingContextChanged, so they stay null until those elements raise that event.
 * OnAppearing asks for messages on every appearance, which is why the strips fill only when empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Norvezo.Model;
using Norvezo.Services;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : BaseContentPage, EventLoadListener {
        
        /// <summary>
        /// Built in the constructor with this page as listener and the event id.
        /// </summary>
        private HomeViewModel viewModel;
        /// <summary>
        /// The ContentView whose HeightRequest Handle_Clicked switches; this is the first
        /// ContentView seen by Handle_BindingContextChanged.
        /// </summary>
        private ContentView wrapper;
		private WebView mapViewWeb;
		private StackLayout datesStack;
        private StackLayout newsStack;
		private Label about;

		/// <summary>
		/// Starts collapsed, matching the 50-unit height Handle_Clicked uses.
		/// </summary>
		private bool _isExpanded = false;
		/// <summary>
		/// Kept so Handle_Tapped_More can rebuild MainView for the same event.
		/// </summary>
		private readonly int eventId;
        public HomeView (int _eventId) {
			InitializeComponent ();
			eventId = _eventId;
            NavigationPage.SetHasNavigationBar(this,false);  
			viewModel = new HomeViewModel(this, _eventId);
            this.BindingContext = viewModel; 
		}

		/// <summary>
		/// Removes the bottom page Count - 1 times, so three stacked pages leave only the top one.
		/// </summary>
		private void ClearBackStack(){
            for (int i = Navigation.NavigationStack.Count; i > 1; i--)
				Navigation.RemovePage(Navigation.NavigationStack[0]);
		}

		protected override void OnAppearing() {
			base.OnAppearing();
			viewModel.LoadMessages();
		}

		/// <summary>
		/// A null event draws nothing; an empty HowGet is replaced on the event itself with "0;0",
		/// read as "lat;lng".
		/// </summary>
		private void loadMap(Event _event) {
			var defaultLocation = "0;0";
			if (_event != null) {
				if (string.IsNullOrEmpty(_event.HowGet))
					_event.HowGet = defaultLocation;
				var xyParts = _event.HowGet.Split(';');
				// "-23.5 ; -46.6" gives "-23.5" and "-46.6"; "abc" has no index 1, and both
				// coordinates become "0".
				var xyParsed = new[] { CoordinateAt(xyParts, 0), CoordinateAt(xyParts, 1) };

				Device.BeginInvokeOnMainThread(() => {
					// The page loads the Maps JavaScript API with App.GoogleMapsKey, and its
					// initMap callback centres the map at zoom 19 with one marker. Coordinates go
					// in as bare JavaScript numbers.
					var html =
						"<!DOCTYPE html><html><head><meta name=\"viewport\" content=\"initial-scale=1.0, user-scalable=no\" ><meta charset=\"utf-8\" ><title>Simple markers</title>\n" +
						"            <style> html, body { height: 100%; margin: 0; padding: 0; } #map { height: 100%; } </style></head>\n" +
						"            <body><div id= \"map\" ></div><script>\n" +
						"            function initMap() {  var myLatLng = {lat: " + xyParsed[0] + ", lng: " + xyParsed[1] + "};\n" +
						"            var map = new google.maps.Map(document.getElementById('map'), { zoom: 19, center: myLatLng, mapTypeControl: false, streetViewControl: false });\n" +
						"            var marker = new google.maps.Marker({ position: myLatLng, map: map, title: 'Hello World!' });}\n" +
						"            </script><script async defer src=\"https://maps.googleapis.com/maps/api/js?key=" + App.GoogleMapsKey + "&callback=initMap\" ></script></body></html>";
					mapViewWeb.Source = new HtmlWebViewSource { Html = html};
				});
			}
		}

		/// <summary>
		/// Returns "0" for a missing index, unparsable text, NaN or infinity. Otherwise it returns
		/// round-trip text with an invariant '.', so 12.5 stays "12.5" and does not become "12,5",
		/// which would break the script.
		/// </summary>
		private static string CoordinateAt(string[] parts, int index) {
			double value;
			if (index < parts.Length
				&& double.TryParse(parts[index].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)
				&& !double.IsNaN(value) && !double.IsInfinity(value))
				return value.ToString("R", CultureInfo.InvariantCulture);
			return "0";
		}

        /// <summary>
        /// Called with each element as sender; only the first of each kind is kept. The two stacks
        /// are told apart by StyleId, and the first Label seen becomes the about text.
        /// </summary>
        void Handle_BindingContextChanged(object sender, EventArgs e)
        {
            if (sender is ContentView && wrapper == null)
            {
                wrapper = (ContentView) sender;
            }
			
			if (sender is WebView && mapViewWeb == null) {
				mapViewWeb = (WebView)sender;
			}
			
			if (sender is StackLayout) {
				var stackId = ((StackLayout)sender).StyleId;
				if (stackId == "DatesStack" && datesStack == null)
					datesStack = (StackLayout)sender;
				else if (stackId == "NewsStack" && newsStack == null)
					newsStack = (StackLayout)sender;
			}
			
            if (sender is Label && about == null) 
			{
                about = (Label) sender;
            }

        }
        /// <summary>
        /// Switches between the about label's height plus 20 (a 130-unit label gives 150) and 50.
        /// </summary>
        void Handle_Clicked(object sender, EventArgs e)
        { 
            _isExpanded = !_isExpanded;
            wrapper.HeightRequest = _isExpanded ? about.Height + 20 : 50;
        }

        protected override void OnDisappearing() {
			base.OnDisappearing();
		}

		public void OnEventLoaded(Event e) {
			loadMap(e);
		}

		public void OnScheduleDatesLoaded(List<string> dates) {
			// Only fills the strip once, so repeated loads on each appearing do not duplicate day
			// views; the check runs on the UI thread that fills the strip.
			Device.BeginInvokeOnMainThread(() => {
				if (datesStack.Children.Count == 0) {
					foreach (var date in dates) {
						// Tapping a day reads its WeekDayViewModel, filters the schedule to that
						// day and highlights it.
						var dayView = new WeekDayView(date);
                        dayView.GestureRecognizers.Add(new TapGestureRecognizer(tappedView => {
							var day = (WeekDayViewModel) tappedView.BindingContext;
							viewModel.FilterSchedule(day.WeekDay);
							SetSelection(day.WeekDay);
						}));
                        datesStack.Children.Add(dayView);
						// Highlights the first date; with an empty list the loop never runs, so
						// dates[0] is never read.
						SetSelection(dates[0]);
					}
				}
			});
		}

		/// <summary>
		/// Marks as selected only the child whose WeekDay matches; every child must carry a
		/// WeekDayViewModel.
		/// </summary>
		private void SetSelection(string weekDay) {
			foreach (var item in datesStack.Children) {
				var day = (WeekDayViewModel) item.BindingContext;
				day.IsSelected = day.WeekDay == weekDay;
			}

		}

		public void OnNewsLoaded(List<Post> news) {
            // Like the dates strip, news is added only when the stack is still empty; the check
            // runs on the UI thread that fills it, so two loads in quick succession add it once.
			Device.BeginInvokeOnMainThread(() => {
				if (newsStack.Children.Count == 0) {
					foreach (var post in news) {
						var label = new Label { Text = post.ShortMessage };
						// A tapped post opens its link, as in the feed.
						label.GestureRecognizers.Add(new TapGestureRecognizer(tap => {
							// Posts without a link ignore taps.
							if (!string.IsNullOrEmpty(post.Link))
								Navigate(new DetailContentWebView(post.Link, "Facebook", 0));
						}));
						newsStack.Children.Add(label);
					}
				}
			});
		}

        void Handle_BindingContextChanged_1(object sender, EventArgs e)
        { 
        }

		public void BackPressed() {
            // Removes the page below this one before popping, so back goes two levels. As the
            // side menu's root page the home has nothing below it, and back stays there.
            if (Navigation.NavigationStack.Count > 1)
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
            Navigation.PopAsync();
		}

        void Handle_Tapped(object sender, EventArgs e)
        {
			BackPressed();
        }
		public void Navigate(Page page) {
			Navigation.PushAsync(page);
		}

        void Handle_Tapped_More(object sender, EventArgs e)
        {
			// The side menu is MainView's: it opens in place there, else MainView becomes the main
			// page for this event with its menu open.
			if (Application.Current.MainPage is MasterDetailPage main)
				main.IsPresented = true;
			else
				Application.Current.MainPage = new MainView(eventId) { IsPresented = true };
        }

        void Handle_Tapped_Close(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Returning true stops the default back handling, so only BackPressed runs.
		/// </summary>
		protected override bool OnBackButtonPressed() {
			BackPressed();
			return true;
		}
    }
}
