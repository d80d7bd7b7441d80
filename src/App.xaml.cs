/*
 * Starts the app and routes it between login, the main tabs and an event's splash page. The
 * constructor shows a session loader, tracks reachability in HasInternetConnection, starts push
 * notifications, and loads the participant on a worker thread if a session token is stored.
 * OnDetailRetrieved(Participant) then either returns to login or registers for push and calls
 * StartAppLogged. StartAppLogged shows the main tabs when no event id is set, or loads that event,
 * whose detail arrives in OnDetailRetrieved(Event) and becomes a splash page. App links containing
 * "/evento/" supply the id. Page changes are posted to the main thread because these callbacks can
 * arrive on worker threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Com.OneSignal;
using Norvezo.DAO;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Util;
using Norvezo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using XLabs.Platform.Services;

namespace Norvezo
{
    public partial class App : Application, IAsyncDataListener<Model.Event>, IAsyncDataListener<Participant>
    {
        /// <summary>
        /// Event id to open after login; null or empty means the main tabbed view.
        /// </summary>
        private string _eventId = null;
        public const string APP_TITLE = "TELRIREL Connect";
        public const string EVENT_ID = "4";
        public const string FEED_URL = "abfoficial";
        public const string FACEBOOK_PAGE_ID = "403668043069752";
        // The servers' addresses; each can be set from an environment variable, so a run can
        // point the app at this machine.
        public static string BASE_API_URL = Setting("NORVEZO_API_URL", "https://eventosapi.ralbenia.com/api");
        public static string BASE_IMAGE_URL = Setting("NORVEZO_IMAGE_URL", "https://eventosapi.ralbenia.com");
        public static string BASE_LOGIN_API_URL = Setting("NORVEZO_LOGIN_API_URL", "https://conta.api.ralbenia.com");
        public static string FEED_GRAPH_URL = Setting("NORVEZO_FEED_URL", "https://graph.facebook.com");
        public static string FEED_ACCESS_TOKEN = Setting("NORVEZO_FEED_TOKEN", "FACEBOOK_APP_ID%7CFACEBOOK_APP_SECRET");

        /// <summary>
        /// Only null falls back to the default, so a variable that is set but empty is returned as
        /// an empty string.
        /// </summary>
        private static string Setting(string name, string defaultValue)
        {
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }

        public const string FORMAT_TIME = "HH:mm";
        public const string FORMAT_DATE = "dd/MM/yyyy";
        public const string FORMAT_DATETIME = "yyyy-MM-dd HH:mm:ss";
        public const string FORMAT_DATETIME_STRING = "dd/MM/yyyy HH:mm";
        public const string GoogleMapsKey = "YOUR_GOOGLE_MAPS_API_KEY";
        public App(string eventId)
        {
            _eventId = eventId;
            var db = new DbHelper();

            InitializeComponent();

            // Resolved from the XLabs container, so a platform INetwork must be registered before
            // App is constructed.
            var network = XLabs.Ioc.Resolver.Resolve<INetwork>();
            // Any status other than NotReachable counts as online.
            HasInternetConnection = network.InternetConnectionStatus() != NetworkStatus.NotReachable;
            network.ReachabilityChanged += Network_ReachabilityChanged;

            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID")
              .EndInit();

            // The loader page is shown while the stored session is checked; AppNavigation is
            // static so view models can push pages onto it.
            AppNavigation = new NavigationPage(new Views.SessionLoaderView());
            MainPage = AppNavigation;
            ParticipantDAO participantDao = new ParticipantDAO(this);
            // A stored token means an earlier login: the participant is fetched off the UI thread
            // and the result chooses between login and the app.
            if (!string.IsNullOrEmpty(Settings.SessionToken))
            {
                Task.Run(() =>
                {
                    participantDao.LoadDetail(Settings.SessionToken);
                });
            }
            else
            {
                StartLogin();
            }
        }

        private void StartAppLogged()
        {
            if (string.IsNullOrEmpty(_eventId))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage = new Views.MainTabbedView();
                });
            }
            else
            {
                NorveZoDAO eventDao = new NorveZoDAO(this);
                // Runs on the thread that delivered the participant; int.Parse throws if the id is
                // not numeric.
                eventDao.LoadDetail(int.Parse(_eventId));
            }

        }

        /// <summary>
        /// Entry point for app links. A null id only clears the stored id and leaves the current
        /// page in place.
        /// </summary>
        public void StartAppLogged(string eventId)
        {
            _eventId = eventId;
            if (_eventId != null)
            {
                NorveZoDAO eventDao = new NorveZoDAO(this);
                eventDao.LoadDetail(int.Parse(eventId));
            }
        }
        private void StartLogin()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // A new NavigationPage replaces the static AppNavigation, so later pushes go onto
                // the login stack.
                AppNavigation = new NavigationPage(new Views.LoginView());
                MainPage = AppNavigation;
            });
        }

        private void Network_ReachabilityChanged(NetworkStatus status)
        {
            HasInternetConnection = status != NetworkStatus.NotReachable;
        }

        public static NavigationPage AppNavigation { get; set; }
        public static Page CurrentPage { get; set; }
        public static Model.Event Event { get; set; }
        public void OnDataRetrieved(IEnumerable<Model.Event> data)
        {
            // App only requests single records; a list result throws.
            throw new NotSupportedException();
        }

        public void OnDetailRetrieved(Model.Event detail)
        {
            // The splash page becomes the root of a new NavigationPage, set on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new NavigationPage(new EventSplashView(detail));
            });
        }

        public void OnDataRetrieved(IEnumerable<Participant> data)
        {
            throw new NotSupportedException();
        }

        public void OnDetailRetrieved(Participant detail)
        {
            // Null means the token yielded no participant, so login is shown again.
            if (detail == null)
            {
                StartLogin();
                return;
            }

            OneSignal.Current.RegisterForPushNotifications();
            // The tag key "id4all" carries the customer id; it is skipped when there is none.
            if (detail.CustomerId.HasValue)
            {
                OneSignal.Current.SendTag("id4all", detail.CustomerId.ToString());
            }
            StartAppLogged();
        }

        public static bool HasInternetConnection { get; set; }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            // Lowercased so the "/evento/" test ignores case. The id is the text after the last
            // slash, for example a link ending in "/Evento/27" gives "27".
            var formattedUrl = uri.ToString().ToLowerInvariant();

            if(!formattedUrl.Contains("/evento/"))
            {
                return;
            }

            var index = formattedUrl.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);

            var eventId = formattedUrl.Substring(index + 1);
            StartAppLogged(eventId);

            base.OnAppLinkRequestReceived(uri);
        }
    }
}
