/*
 * Backs a page that shows a web page. The path is either one of the LIVE, REGISTRATION or
 * CROWDFUNDING keys, resolved against the event's URLs, or a literal URL. With an event id, the
 * detail is loaded on a worker thread, and OnDetailRetrieved stores it and calls LoadUrl. LoadUrl
 * then sets Url, or marks the page offline when the URL is empty or there is no connection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Norvezo.Model;
using Norvezo.Util;
using Xamarin.Forms;

namespace Norvezo
{
    public class DetailContentWebViewModel : BaseViewModel, IAsyncDataListener<Model.Event>
    {
        public const string LIVE = "LIVE_URL";
        public const string REGISTRATION = "REGISTRATION_URL";
        public const string CROWDFUNDING = "CROWDFUNDING_URL";

        private string _path;
        private string _url;
        private string _title;

        private NorveZoDAO _eventDao;
        private Model.Event _event;

        public DetailContentWebViewModel(string path, string title, int _eventId)
        {
            _eventDao = new NorveZoDAO(this);
            this._path = path;
            // Without an event (callers pass 0) the path is a plain URL: it shows at once.
            if (_eventId == 0) LoadUrl(); else Task.Run(() => _eventDao.LoadDetail(_eventId));
            // TryAgain does not reload the event; it only re-runs LoadUrl with the event already
            // held.
            TryAgain = new Command(() =>
            {
                IsOffline = false;
                LoadUrl();
            });
            Title = title;
        }

        public void LoadUrl()
        {
            string url = "";

            // Keys match exactly: a path of REGISTRATION loads the event's registration URL, and
            // any other text is itself the URL. Before the event arrives, a key resolves to null
            // and the page shows as offline.
            switch (_path)
            {
                case LIVE:
                    url = _event?.LiveUrlString;
                    break;
                case REGISTRATION:
                    url = _event?.RegistrationUrlString;
                    break;
                case CROWDFUNDING:
                    url = _event?.CrowdfundingUrlString;
                    break;
                default:
                    url = _path;
                    break;
            }

            if (!string.IsNullOrWhiteSpace(url))
            {
                // The event's detail comes twice (stored, then from the server): the page it
                // already shows is not loaded again, so the spinner is not turned on again.
                IsLoading = url != Url;
                // Read from App's static flag, which the reachability handler keeps current.
                bool hasInternet = Norvezo.App.HasInternetConnection;
                if (!hasInternet)
                {
                    Console.WriteLine("No Reachable");
                    IsOffline = true;
                    // Url is left as it was, so a page already shown stays bound.
                    IsLoading = false;
                }
                else
                {
                    Console.WriteLine("Internet works");
                    Url = url;
                    IsOffline = false;
                }
            }
            else
            {
                Console.WriteLine("Empty URL");
                // This also covers an event that lacks the requested URL, so TryAgain gives the
                // same result until the event changes.
                IsOffline = true;
                IsLoading = false;
            }
        }

        public string Url
        {
            get { return _url; }
            set { SetProperty(ref _url, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public void OnDataRetrieved(IEnumerable<Model.Event> data)
        {
        }

        public void OnDetailRetrieved(Model.Event detail)
        {
            _event = detail;
            LoadUrl();
        }
    }
}
