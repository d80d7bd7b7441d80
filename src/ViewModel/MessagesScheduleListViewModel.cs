/*
 * Shows the schedule items of one event as a searchable list. The constructor titles the page with
 * the event name and starts a background load through EventScheduleDAO. The result arrives in
 * OnDataRetrieved, which stores it both as the full list and as the shown list. Search filters the
 * full list by title, and picking an item opens the speaker list for that item.
 */
using Norvezo.Model;
using Norvezo.Util;
using Norvezo.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
namespace Norvezo.ViewModel
{
    using Util;

    public class MessagesScheduleListViewModel : BaseViewModel, IAsyncDataListener<ScheduleItem>
    {
        private IEnumerable<ScheduleItem> _scheduleItems;
        private IEnumerable<ScheduleItem> _allScheduleItems;
        private ScheduleItem _selected;
        private Event _event;
        private string _title;
        private string _search;
        private EventScheduleDAO dao;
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

		public MessagesScheduleListViewModel(NavigationListener listener, Event _event)
        {
            this._event = _event;
            // _event must not be null, since its name and id are read here and on every refresh.
            Title = _event.Name;
            _listener = listener;
            dao = new EventScheduleDAO(this);
            LoadData();
            SearchCommand = new Command(SearchItems);
            RefreshCommand = new Command(LoadData);
        }

        private void LoadData()
        {   
            StartLoading();
			// Refresh reuses this method, so it reloads the same event's items.
			Task.Run(() => dao.LoadDataByEvent(_event.Id));

        }
        
        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public IEnumerable<ScheduleItem> ScheduleItems
        {
            get { return _scheduleItems ?? (_scheduleItems = new List<ScheduleItem>()); }
            set { SetProperty(ref _scheduleItems, value); }
        }

        public IEnumerable<ScheduleItem> AllScheduleItems
        {
            get { return _allScheduleItems ?? (_allScheduleItems = new List<ScheduleItem>()); }
            set { SetProperty(ref _allScheduleItems, value); }
        }

        public ScheduleItem Selected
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


			var page = new MessagesSpeakerListView(Selected);
			_listener.Navigate(page);
            // Resetting the selection lets the same item be picked again after coming back; the
            // nested setter call returns early because Selected is then null.
            Selected = null;
			IsLoading = false;
        }

        public void OnDataRetrieved(IEnumerable<ScheduleItem> data)
        {
            ScheduleItems = data;
            AllScheduleItems = data;
            // StopLoading is posted to the main thread because this callback can come from the
            // background load.
            Device.BeginInvokeOnMainThread(() =>
            {
                StopLoading();
            });
            IsLoading = false;
        }
        public void OnDetailRetrieved(ScheduleItem detail)
        {
               
        }

		private void ClearSearch()
		{
			if (String.IsNullOrEmpty(Search))
			{
				// Clearing the search text restores every item immediately.
				ScheduleItems = AllScheduleItems;
			}
		}

		public async void SearchItems()
		{
			if (!String.IsNullOrEmpty(Search))
			{
                var search = Search.RemoverAcentos().ToLower();
				// Titles and search text are compared after RemoverAcentos and ToLower, so "work"
				// matches "Workshop A"; the filter is re-run on each enumeration.
				ScheduleItems = AllScheduleItems.Where(c => c.Title.RemoverAcentos().ToLower().Contains(search));
			}
			else
			{
				ScheduleItems = AllScheduleItems;
			}
		}
    }
}
