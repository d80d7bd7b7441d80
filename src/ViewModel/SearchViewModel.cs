/*
 * Runs the global search and routes a tapped result to the right detail page. With an empty
 * filter, Result holds the locally stored events converted to results. SearchCommand sends the
 * filter to SearchDAO in the background, and OnDataRetrieved replaces Result with what comes back.
 * GroupedResults groups the list by type for display. Selecting a result dispatches on its Type
 * text and reads the full record from local storage through NorveZoDAO. The event-listener methods
 * are empty, because that DAO is used here only for local reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.Views;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class SearchViewModel : BaseViewModel,
        IAsyncDataListener<SearchResult>,
        IAsyncDataListener<Event>
    {
        private DAO.SearchDAO _searchDao;
        private NorveZoDAO _eventDao;
        private NavigationListener _listener;
        private string _filter;
        private List<SearchResult> _result;
        private SearchResult _selectedItem;

        public SearchViewModel(NavigationListener listener)
        {
            _listener = listener;
            _searchDao = new DAO.SearchDAO(this);
            _eventDao = new NorveZoDAO(this);
            SearchCommand = new Command(() =>
            {
                DoSearch();
            });
            // The filter starts empty, so the list starts with the local events.
            loadEvents(_eventDao.GetLocalData<Event>());
        }

        /// <summary>
        /// Local events are typed "Eventos", the same text GoToDetail matches, so tapping one leads
        /// to event navigation.
        /// </summary>
        private void loadEvents(List<Event> list)
        {
            Result.Clear();
            foreach (Event localEvent in list)
            {
                Result.Add(new SearchResult()
                {
                    Id = localEvent.Id,
                    Type = "Eventos",
                    Description = localEvent.About,
                    ImageURL = localEvent.ImageUrl,
                    Title = localEvent.Name
                });
            }
            OnPropertyChanged("GroupedResults");
        }

        public ICommand SearchCommand { get; set; }

        public string Filter {
            get
            {
                return _filter;
            }
            set
            {
                SetProperty(ref _filter, value);
                if (String.IsNullOrEmpty(Filter))
                {
                    loadEvents(_eventDao.GetLocalData<Event>());
                }
            }
        }

        public void DoSearch()
        {
            Task.Run(() => _searchDao.LoadData(Filter));
        }

        public List<SearchResult> Result {
            get {
                return _result ?? (_result = new List<SearchResult>());
            }
            set {
                _result = value;
            }
        }

        public SearchResult SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                SetProperty(ref _selectedItem, value);
                GoToDetail();
            }
        }

        private void GoToDetail()
        {
            // Results with Id 0 are ignored. A type not listed in the switch does not navigate,
            // but the selection is still cleared.
            if (SelectedItem == null || SelectedItem.Id == 0)
            {
                return;
            }
            switch (SelectedItem.Type)
            {
                case "Eventos":
                    NavigateToEventOrChildren(SelectedItem.Id);
                    break;
                case "Palestrantes":
                    NavigateToSpeaker(SelectedItem.Id);
                    break;
                case "Palestras":
                    NavigateToScheduleItem(SelectedItem.Id);
                    break;
                case "Parceiros":
                    NavigateToExhibitor(SelectedItem.Id);
                    break;
            }
            // Re-entering the setter with null makes GoToDetail return at once, so the same result
            // can be tapped again.
            SelectedItem = null;
        }

        private void NavigateToScheduleItem(int id)
        {
            var schedule = _eventDao.GetLocalDetail<ScheduleItem>(id);
            _listener.Navigate(new ScheduleItemView(schedule, schedule.EventObjectId));
        }

        private void NavigateToExhibitor(int id)
        {
            var exhibitor = _eventDao.GetLocalDetail<Partner>(id);
            _listener.Navigate(new PartnerDetailView(exhibitor, exhibitor.EventId));
        }

        private void NavigateToSpeaker(int id)
        {
            // A search result carries no event id: the stored speaker's is used.
            _listener.Navigate(new SpeakerDetailView(id, _eventDao.GetLocalDetail<Speaker>(id).EventId ?? 0));
        }

        public void NavigateToEventOrChildren(int id)
        {
            var eventItem = _eventDao.GetLocalDetail<Event>(id);
            // An event that has children opens the children list; one without children opens its
            // splash view.
            if (_eventDao.HasChildren(id))
            {
                _listener.Navigate(new EventChildrenView(eventItem));
                return;
            }
            _listener.Navigate(new EventSplashView(eventItem));
        }

        public void OnDataRetrieved(IEnumerable<SearchResult> data)
        {
            // Arrives on the background thread that called DoSearch; the list is replaced on the
            // UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Result.Clear();
                foreach (SearchResult result in data)
                {
                    Result.Add(result);
                }
                OnPropertyChanged("GroupedResults");
            });
        }

        public void OnDetailRetrieved(SearchResult detail)
        {
        }

        public void OnDataRetrieved(IEnumerable<Event> data)
        {

        }

        public void OnDetailRetrieved(Event detail)
        {

        }

        public ObservableCollection<Grouping<string, SearchResult>> GroupedResults
        {
            get
            {
                // Groups are keyed by type and ordered by type, with titles sorted within each
                // group.
                var sorted = from result in Result
                             orderby result.Type, result.Title
                             group result by result.Type into resultGroup
                             select new Grouping<string, SearchResult>(resultGroup.Key, resultGroup);
                return
                    new ObservableCollection<Grouping<string, SearchResult>>(sorted);
            }
        }
    }
}
