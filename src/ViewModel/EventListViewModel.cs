/*
 * Drives the event list screen in two modes. The parameterless constructor loads top-level events
 * plus the signed-in participant's detail, and registers the device for push when a push token
 * exists. The id constructor loads only the children of one event. NorveZoDAO and ParticipantDAO
 * report back through the two listener interfaces. Event data is applied on the UI thread before
 * the OnReadyForLoad listener's load is called. Selecting an event navigates to its children view
 * when it has children, and to its splash view otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Model;
using Norvezo.Services;
using Norvezo.ViewModel;
using Norvezo.Helper;
using Norvezo.Views;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Norvezo.ViewModel
{
    public class EventListViewModel : BaseViewModel, IAsyncDataListener<Event>, IAsyncDataListener<Participant>
    {
        private Participant _participant;

        private List<Event> _events;
        private Event _selectedItem;
        private readonly NorveZoDAO dao;
        private readonly Norvezo.DAO.ParticipantDAO _participantDao;

        /// <summary>
        /// Null in the top-level mode. DoRefresh uses it to choose between a full reload and a
        /// reload of one event's children.
        /// </summary>
        private readonly int? _id;
        private readonly OnReadyForLoad _listener;

        public EventListViewModel(OnReadyForLoad listener)
        {
            _listener = listener;
            StartLoading();

            dao = new NorveZoDAO(this);
            _participantDao = new Norvezo.DAO.ParticipantDAO(this);

            // The device is registered only when a push token is stored. The call passes the
            // session token, the push token and the platform name.
            if (!string.IsNullOrEmpty(Settings.FcmToken))
            {
                var deviceDao = new Norvezo.DAO.DeviceDAO();
                deviceDao.RegisterDevice(Settings.SessionToken, Settings.FcmToken, Device.OS.ToString());
            }

            RefreshCommand = new Command(DoRefresh);
            ProfileCommand = new Command(GoToProfile);

            // Both loads are started from one background task. Each result comes back through its
            // own OnDataRetrieved or OnDetailRetrieved overload.
            Task.Run(() =>
            {
                dao.LoadData();
                _participantDao.LoadDetail(Settings.SessionToken);
            });
        }

        /// <summary>
        /// The children mode creates no ParticipantDAO and sets no ProfileCommand, so Detail stays
        /// null and Picture returns the placeholder.
        /// </summary>
        public EventListViewModel(int id, OnReadyForLoad listener)
        {
            _listener = listener;
            _id = id;
            dao = new NorveZoDAO(this);
            Task.Run(() => dao.LoadChildren(id));

            RefreshCommand = new Command(DoRefresh);
        }
        
        public ICommand RefreshCommand { get; set; }
        public ICommand ProfileCommand { get; set; }
        
        /// <summary>
        /// Loading is cleared again when OnDataRetrieved for events sets IsLoading to false.
        /// </summary>
        public void DoRefresh()
        {
            StartLoading();

            if (_id == null)
            {
                Task.Run(() => dao.LoadData());
            }
            else
            {
                Task.Run(() => dao.LoadChildren(_id));
            }
        }

        public void GoToProfile()
        {
            _listener.navigate(new ProfileView());
        }

        public List<Event> Events
        {
            get { return _events ?? new List<Event>(); }
            set { SetProperty(ref _events, value); }
        }

        public Event SelectedItem
        {
            get { return _selectedItem; }
            // Setting an event navigates, then resets the selection to null so the same event can
            // be chosen again. The reset re-enters this setter and stops at the null check.
            set
            {
                SetProperty(ref _selectedItem, value);

                if (value != null)
                {
                    NavigateToEventOrChildren(value);
                    SelectedItem = null;
                }
            }
        }

        public void NavigateToEventOrChildren(Event value)
        {
            if (dao.HasChildren(value.Id))
            {
                _listener.navigate(new EventChildrenView(value));
                return;
            }
           
            _listener.navigate(new EventSplashView(value));
        }

        /*
		 *	EVENT LIST
		 */
        public void OnDataRetrieved(IEnumerable<Event> data)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The cast requires the DAO to hand over an actual List<Event>. Any other
                // IEnumerable throws InvalidCastException here, on the UI thread.
                Events = (List<Event>)data;
                IsLoading = false;
                _listener.load();
            });
        }

        public void OnDetailRetrieved(Event detail)
        {
            throw new NotImplementedException();
        }

        /*
		 *	PARTICIPANT DETAIL
		 */
        public string Picture
        {
            get
            {
                // Returns the ic_profile placeholder when there is no detail or no picture URL.
                if (Detail == null || string.IsNullOrEmpty(Detail.ProfilePictureUrl))
                {
                    return "ic_profile";
                }
                else
                {
                    return Detail.ProfilePictureUrl;
                }
            }
        }

        public Participant Detail
        {
            get{
                return _participant;
            }
            set{
                SetProperty(ref _participant, value);
            }
        }

        public void OnDataRetrieved(IEnumerable<Participant> data)
        {}

        /// <summary>
        /// Picture is computed from Detail, so its change notification is raised by hand after
        /// Detail is set.
        /// </summary>
        public void OnDetailRetrieved(Participant detail)
        {
            StopLoading();
            Detail = detail;

            OnPropertyChanged("Picture");
        }
    }
}
