/*
 * Lists speakers, either all of an event's speakers or only those of one schedule item, with a
 * name search and a refresh command. LoadData picks the DAO query by whether a ScheduleItem was
 * given and runs it on a worker. OnDataRetrieved stores the result both as the shown Speakers and
 * as the AllSpeakers base. SearchSpeakers filters AllSpeakers by a lowercased substring match
 * after both sides pass through FieldValidationUtil.RemoverAcentos; emptying Search restores the
 * full list at once. Selecting a speaker pushes a SpeakerDetailView and clears the selection.
 */
using System;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.ViewModel;
using System.Collections.Generic;
using Norvezo.Views;
using Xamarin.Forms;
using Norvezo.DAO;
using Norvezo.Util;
using System.Linq;
using System.Threading.Tasks;

namespace Norvezo.ViewModel
{
    public class SpeakersListViewModel : BaseViewModel, IAsyncDataListener<Speaker>
    {
        IEnumerable<Speaker> _speakers;
        /// <summary>
        /// Holds the last loaded list; searches always filter from it, so a second search doesn't
        /// narrow an already narrowed result.
        /// </summary>
        IEnumerable<Speaker> _allSpeakers;
        Speaker _selected;
        string _search;
        SpeakerDAO _speakerDao;
        NavigationListener _listener;
        ScheduleItem _scheduleItem;
        int _eventId;

        public string Search {
            get { return _search; }
            set {
                SetProperty(ref _search, value);
                // Only a null or empty value changes the list here; any other text waits for
                // SearchCommand.
                ClearSearch();
            }
        }

        public SpeakersListViewModel(NavigationListener listener, ScheduleItem scheduleItem, int eventId) {
            _eventId = eventId;
            _listener = listener;
            _scheduleItem = scheduleItem;
            _speakerDao = new SpeakerDAO(this);
            LoadData();

            SearchCommand = new Command(SearchSpeakers);
            RefreshCommand = new Command(LoadData);
        }

        void LoadData() {
            StartLoading();
            // Without a schedule item, the event id selects the speakers; with one, only the
            // item's Id is passed and _eventId is not used.
            if (_scheduleItem == null)  {
                Task.Run(() => _speakerDao.LoadData(_eventId));
                return;
            }
            Task.Run(() => _speakerDao.LoadDataByActivity(_scheduleItem.Id));

        }

        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public IEnumerable<Speaker> Speakers
        {
            // Null is replaced by a stored empty list, so later reads return that same instance.
            get { return _speakers ?? (_speakers = new List<Speaker>()); }
            set { SetProperty(ref _speakers, value); }
        }

        public IEnumerable<Speaker> AllSpeakers
        {
            get { return _allSpeakers ?? (_allSpeakers = new List<Speaker>()); }
            set { SetProperty(ref _allSpeakers, value); }
        }

        public Speaker Selected {
            get { return _selected; }
            set {
                SetProperty(ref _selected, value);
                ViewDetail();
            }
        }

        void ViewDetail() {
            if (Selected == null) return;
            SpeakerDetailView view = new SpeakerDetailView(Selected.Id, _eventId);
            _listener.Navigate(view);
            // Clearing Selected re-enters the setter, where the null check stops a second
            // navigation.
            Selected = null;
            IsLoading = false;
        }

        public void OnDataRetrieved(IEnumerable<Speaker> data)
        {
            // Both properties refer to the same sequence; searches assign new sequences to
            // Speakers and never change this one.
            Speakers = data;
            AllSpeakers = data;
            Device.BeginInvokeOnMainThread(() => {
                StopLoading();
            });
            IsLoading = false;
        }

        public void OnDetailRetrieved(Speaker detail)
        {
            
        }

        void ClearSearch() {
            if (string.IsNullOrEmpty(Search))
            {
                Speakers = AllSpeakers;
            }
        }

        public async void SearchSpeakers()
        {
            if (!string.IsNullOrEmpty(Search))
            {
                var search = FieldValidationUtil.RemoverAcentos(Search).ToLower();
                // Where is lazy, so Speakers holds a query that is evaluated again each time the
                // list enumerates it.
                Speakers = AllSpeakers.Where(c => FieldValidationUtil.RemoverAcentos(c.Name).ToLower().Contains(search));
                return;
            }
            // An empty Search sent through the command restores the full list, the same as
            // ClearSearch does.
            Speakers = AllSpeakers;
        }
    }
}
