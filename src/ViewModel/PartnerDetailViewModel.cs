/*
 * Backs a partner detail screen. It shows the partner, decides whether the map button and the
 * check-in controls apply, and opens the map or the scanner. The partner's event is read locally
 * through NorveZoDAO in the constructor. Refresh reloads the partner through PartnersDAO, whose
 * OnDetailRetrieved callback recomputes the check-in flags.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Model;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Norvezo.Views;

namespace Norvezo.ViewModel
{
    public class PartnerDetailViewModel : BaseViewModel, IAsyncDataListener<Event>, IAsyncDataListener<Partner>
    {
        private readonly PartnersDAO _partnersDao;
        private Partner _partner;
        private bool _isOnMap;
        private readonly int _eventId;
        private readonly NorveZoDAO _eventDao;

        public PartnerDetailViewModel(Partner detail, NavigationListener listener, int eventId)
        {
            _eventId = eventId;
            Detail = detail;
            ShowOnMapCommand = new Command(ShowOnMap);
            CheckinCommand = new Command(() => listener.Navigate(new ScannerView(_eventId)));
            _eventDao = new NorveZoDAO(this);

            // Read synchronously from local storage. The next line dereferences the result, so the
            // partner's event must already be stored. The map button then shows only when the
            // partner has a booth id and the event has no map URL.
            Event partnerEvent = _eventDao.GetLocalDetail<Event>(detail.EventId);

            IsOnMap = !string.IsNullOrEmpty(Detail.BoothId) && string.IsNullOrEmpty(partnerEvent.MapURL);
            _partnersDao = new PartnersDAO(this);

            // Check-in flags apply only to exhibitors. An exhibitor not yet checked in can check
            // in, one already checked in shows as done, and a non-exhibitor gets both flags false.
            CanCheckin = Detail.IsExhibitor && !Detail.CheckIn;
            DidCheckin = Detail.IsExhibitor && Detail.CheckIn;
        }

        public ICommand ShowOnMapCommand { get; set; }
        public ICommand CheckinCommand { get; set; }

        public void Refresh()
        {
            Task.Run(() => _partnersDao.LoadDetail(Detail.Id));
        }

        public void OnDataRetrieved(IEnumerable<Event> data)
        {
        }

        public void OnDetailRetrieved(Event detail)
        {
        }

        public bool CanCheckin { get; set; }
        public bool DidCheckin { get; set; }

        public Partner Detail
        {
            get { return _partner; }
            set { SetProperty(ref _partner, value); }
        }

        private void ShowOnMap()
        {
            App.AppNavigation.PushAsync(new MapView(Detail.BoothId));
        }

        public void OnDataRetrieved(IEnumerable<Partner> data)
        {
        }

        /// <summary>
        /// IsExhibitor is still read from the original Detail, while CheckIn comes from the
        /// reloaded partner; Detail itself is not replaced. The two flags are plain properties, so
        /// their change notifications are raised by hand.
        /// </summary>
        public void OnDetailRetrieved(Partner detail)
        {
            CanCheckin = Detail.IsExhibitor && !detail.CheckIn;
            DidCheckin = Detail.IsExhibitor && detail.CheckIn;
            OnPropertyChanged("CanCheckin");
            OnPropertyChanged("DidCheckin");
        }

        public bool IsOnMap
        {
            get { return _isOnMap; }
            set { SetProperty(ref _isOnMap, value); }
        }
    }
}
