/*
 * Lists speakers for asking questions, grouped by event and activity. LoadData fetches every
 * speaker through SpeakerDAO on a background task; OnDataRetrieved removes duplicate entries and
 * fills both the shown list and the full list. Search and clearing the search change Speakers and
 * then raise a notification for GroupedSpeakers, which the view reads and which is rebuilt from
 * Speakers on each get. Picking a speaker opens the question screen for the schedule item given at
 * construction together with that speaker.
 */
using Norvezo.Util;
using Norvezo.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace Norvezo.ViewModel
{
    using DAO;
    using Util;
    public class MessagesSpeakerListViewModel : BaseViewModel, IAsyncDataListener<Speaker>
    {
        private IEnumerable<Speaker> _speakers;
        private IEnumerable<Speaker> _allSpeakers;
        private Speaker _selected;
        private ScheduleItem _item;
        private string _title;
        private string _search;
		private EventScheduleDAO _scheduleDao;
		private SpeakerDAO _speakerDao;

		private NavigationListener _listener;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

		public string Search
		{
			get { return _search; }
			set
			{
				SetProperty(ref _search, value);
				ClearSearch();
			}
		}

		public MessagesSpeakerListViewModel(NavigationListener listener, ScheduleItem _item)
        {
            this._item = _item;
            Title = "PERGUNTAS";
            _listener = listener;
            _speakerDao = new SpeakerDAO(this);
            LoadData();
            SearchCommand = new Command(SearchItems);
            RefreshCommand = new Command(LoadData);
        }

        private void LoadData()
        {   
            StartLoading();
			// The load is not narrowed to _item; _item is only passed on when a speaker is picked.
			Task.Run(() => _speakerDao.LoadSpeakersAll());
        }
        
        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public IEnumerable<Speaker> Speakers
        {
            get { return _speakers ?? (_speakers = new List<Speaker>()); }
            set { SetProperty(ref _speakers, value); }
        }

        public IEnumerable<Speaker> AllSpeakers
        {
            get { return _allSpeakers ?? (_allSpeakers = new List<Speaker>()); }
            set { SetProperty(ref _allSpeakers, value); }
        }

        public Speaker Selected
        {
            get { return _selected; }
            set
            {
                SetProperty(ref _selected, value);
                ViewDetail();
            }
        }

        void ViewDetail()
        {
            if (Selected == null) return;

            // _item may be null, in which case the question screen takes its activity from the
            // speaker.
            var page = new MessageSpeakerView(_item, Selected);
            _listener.Navigate(page);
            // Clearing the selection lets the same speaker be picked again; the nested setter call
            // stops at the null check.
            Selected = null;
			IsLoading = false;
        }

		private void ClearSearch()
		{
			if (String.IsNullOrEmpty(Search))
			{
				Speakers = AllSpeakers;
			}
            // GroupedSpeakers is computed from Speakers, so the view must be told to rebuild the
            // groups whenever Speakers changes.
            OnPropertyChanged("GroupedSpeakers");

		}

		public async void SearchItems()
		{
			if (!String.IsNullOrEmpty(Search))
			{
                var search = Search.RemoverAcentos().ToLower();
				Speakers = AllSpeakers.Where(c => c.Name.RemoverAcentos().ToLower().Contains(search));
			}
			else
			{
				Speakers = AllSpeakers;
			}
            OnPropertyChanged("GroupedSpeakers");

        }

        public void OnDataRetrieved(IEnumerable<Speaker> data)
        {
            // An empty result empties the list as well, and loading stops.
            if (data != null)
            {
                // Entries count as duplicates only when activity name, event id and speaker id all
                // match, so a speaker remains once for each activity and event. Both lists are
                // materialised separately, so filtering Speakers never changes AllSpeakers.
                Speakers = data.DistinctBy(x => x.ActivityName + " - " + x.EventId + " - " + x.Id).ToList();
                AllSpeakers = data.DistinctBy(x => x.ActivityName + " - " + x.EventId + " - " + x.Id).ToList();
                OnPropertyChanged("GroupedSpeakers");
                StopLoading();
            }
        }

        public void OnDetailRetrieved(Speaker detail)
        {

        }

        public ObservableCollection<Grouping<string, Speaker>> GroupedSpeakers
        {
            get
            {
                // Speakers are sorted by event name, then activity name, then name, and grouped
                // under the key EventName + "-" + ActivityName. Groups keep the order of their
                // first member, so they come out sorted too, and a speaker in event "Expo" and
                // activity "Opening" lands under "Expo-Opening".
                var groupedSpeaker = from speaker in
                                  (from speaker in Speakers orderby speaker.EventName, speaker.ActivityName, speaker.Name select speaker)
                              group speaker by (speaker.EventName + "-" + speaker.ActivityName) into speakerGroup
                              select new Grouping<string, Speaker>(speakerGroup.Key, speakerGroup);

                // Each read returns a new collection, so every GroupedSpeakers notification gives
                // the view a fresh set of groups.
                return new ObservableCollection<Grouping<string, Speaker>>(groupedSpeaker);
            }
        }
    }
}
