/*
 * Drives a searchable list of events. One constructor loads every event and the other loads only
 * the children of a given event. Both call NorveZoDAO on a background task, and results come back
 * through OnDataRetrieved, which stores the same sequence in AllEvents, the source, and in Events,
 * the list shown. Search filters AllEvents by name, and selecting an event opens either another
 * list of its children or its schedule list.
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

    public class MessagesEventListViewModel : BaseViewModel, IAsyncDataListener<Event>
    {
        private IEnumerable<Event> _events;
        private IEnumerable<Event> _allEvents;
        private Event _selected;
        private string _search;
		private NorveZoDAO dao;
		private NavigationListener _listener;

		public string Search
		{
			get { return _search; }
			set
			{
				SetProperty(ref _search, value);
				// Clearing the text restores the full list at once; non-empty text only filters
				// when SearchCommand runs.
				ClearSearch();
			}
		}

		public MessagesEventListViewModel(NavigationListener listener)
		{
			_listener = listener;
			dao = new NorveZoDAO(this);
			LoadData();
			SearchCommand = new Command(SearchEvents);
			RefreshCommand = new Command(LoadData);
		}

		/// <summary>
		/// Shows only the children of the given parent; Refresh reloads those children.
		/// </summary>
		public MessagesEventListViewModel(NavigationListener listener, Event parent)
		{
            _listener = listener;
			dao = new NorveZoDAO(this);
			LoadChildren(parent);
			SearchCommand = new Command(SearchEvents);
			// The lambda captures parent, so a refresh reloads the same children.
			RefreshCommand = new Command(() => LoadChildren(parent));
		}

		private void LoadData()
		{
			StartLoading();
			Task.Run(() => dao.LoadData());
		}

        private void LoadChildren(Event parent)
        {
			StartLoading();
			Task.Run(() => dao.LoadChildren(parent.Id));
		}

		public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public IEnumerable<Event> Events
        {
            // The getter creates an empty list on the first read, so it never returns null before
            // data arrives.
            get { return _events ?? (_events = new List<Event>()); }
            set { SetProperty(ref _events, value); }
        }

        public IEnumerable<Event> AllEvents
        {
            get { return _allEvents ?? (_allEvents = new List<Event>()); }
            set { SetProperty(ref _allEvents, value); }
        }

        public Event Selected
        {
            get { return _selected; }
            set
            {
                SetProperty(ref _selected, value);
                // Setting Selected to a non-null event navigates at once.
                ViewDetail();
            }
        }

        void ViewDetail()
        {
            if (Selected == null) return;

            NavigateToEventOrChildren(Selected);
            // Resetting lets the same event be opened again after returning.
            Selected = null;
        }

		public void NavigateToEventOrChildren(Event value)
		{
			// The DAO decides the page: an event with children opens a nested event list for it,
			// otherwise its schedule list opens.
			if (dao.HasChildren(value.Id))
			{
				_listener.Navigate(new MessagesEventListView(value));
			}
			else
			{
				_listener.Navigate(new MessagesScheduleListView(value));
			}
		}

		public void OnDataRetrieved(IEnumerable<Event> data)
        {
            IsLoading = false;

            // Events and AllEvents refer to the same sequence until a search narrows Events.
            Events = data;

            AllEvents = data;

            // This callback can arrive from the background load, so StopLoading is posted to the
            // main thread.
            Device.BeginInvokeOnMainThread(() =>
				{
					StopLoading();
				});
		}

		public void OnDetailRetrieved(Event detail)
        {
               
        }
        private void ClearSearch()
        {
      
            if (String.IsNullOrEmpty(Search))
            {
                Events = AllEvents;
            }
        }

        public async void SearchEvents()
        {
            if (!String.IsNullOrEmpty(Search))
            {
                var search = Search.RemoverAcentos().ToLower();
                // Both the name and the search text go through RemoverAcentos and ToLower before
                // the substring test, so "RUN" matches "Morning Run". Where is deferred, so the
                // filter runs each time Events is enumerated.
                Events = AllEvents.Where(c => c.Name.RemoverAcentos().ToLower().Contains(search)); 
            }
            else
            {
                Events = AllEvents;
            }
        }
    }
}
