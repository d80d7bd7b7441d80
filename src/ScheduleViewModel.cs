/*
 * Loads one event's schedule through EventScheduleDAO and keeps two lists. AllEvents holds every
 * loaded item, and Events holds what the search currently shows. GroupedEvents groups Events by
 * day. Both lists are cleared and refilled in place, so only the GroupedEvents notification tells
 * bindings to refresh. Selecting an item pushes ScheduleItemView on App.AppNavigation and then
 * clears the selection.
 */
using Norvezo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Xml.Serialization;
using Xamarin.Forms;
using Norvezo.Util;
using Norvezo.Views;

namespace Norvezo
{
	public class ScheduleViewModel:BaseViewModel, IAsyncDataListener<ScheduleItem>
	{
		private readonly EventScheduleDAO _scheduleDao;
		private string _search;
		private int _eventId;

		public ICommand SearchCommand { get; set; }
		public ICommand FavoritedCommand { get; set; }
        [XmlIgnore]
        public ICommand TryAgain { get;private set; }
		public ScheduleViewModel(int eventId)
		{
            _eventId = eventId;
			_scheduleDao = new EventScheduleDAO(this);

            TryAgain = new Command(()=> {
                IsOffline = false;
                LoadEvents();
            });

			// LoadEvents itself starts another task, so StartLoading here runs off the UI thread.
			Task.Run(() => LoadEvents());
			SearchCommand = new Command(SearchEvents);
			FavoritedCommand = new Command((item) =>
			{
				Task.Run(() =>
				{
					// The command parameter must be a ScheduleItem. The flag is flipped and saved
					// on a background thread.
					var scheduleItem = (ScheduleItem)item;
					scheduleItem.IsFavorite = !scheduleItem.IsFavorite;
					_scheduleDao.SetFavorite(scheduleItem);
				});
			});
		}

		private List<ScheduleItem> _events;
		public List<ScheduleItem> Events
		{
			get
			{
				if (_events == null) _events = new List<ScheduleItem>();
				return _events;
			}
			set
			{
				SetProperty(ref _events, value);
			}
		}


		/// <summary>
		/// Holds the same item references as Events, so a favorite toggled through one list shows
		/// in the other.
		/// </summary>
		public List<ScheduleItem> AllEvents
		{
			get
			{
				if (_allEvents == null) _allEvents = new List<ScheduleItem>();
				return _allEvents;
			}
			set
			{
				SetProperty(ref _allEvents, value);
			}
		}

		public void LoadEvents() {
			StartLoading();

			Task.Run(() => _scheduleDao.LoadDataByEvent(_eventId));
		}
		
		private List<ScheduleItem> _allEvents;
		public ObservableCollection<Grouping<string, ScheduleItem>> GroupedEvents
		{
			get
			{
				// Ordena e agrupa os eventos por data
				var groups = Events.OrderBy(schedule => schedule.ScheduleDate)
                              .GroupBy(schedule => schedule.ScheduleDateString)
                              .Select(scheduleGroup => new
                                   Grouping<string, ScheduleItem>(scheduleGroup.Key, scheduleGroup));


				return new ObservableCollection<Grouping<string, ScheduleItem>>(groups);
			}
		}
		
		public string Search
		{
			get
			{
				return _search;
			}
			set
			{
				SetProperty(ref _search, value);

				// Only an empty or null search restores the full list here; non-empty text filters
				// only when SearchCommand runs.
				ClearSearch();
			}
		}
		
		
		private ScheduleItem _selectedEvent;
		public ScheduleItem SelectedEvent
		{
			get
			{
				return _selectedEvent;
			}
			
			set
			{
				SetProperty(ref _selectedEvent, value);
				GoToEventPage();
			}
		}
		
		void GoToEventPage ()
		{
			if (SelectedEvent == null) return;
			
			var page = new ScheduleItemView(SelectedEvent,_eventId);
			
			App.AppNavigation.PushAsync(page);
			
			// Resetting re-enters the setter once, where the null check stops a second navigation.
			SelectedEvent = null;
		}

		
		public void OnDataRetrieved (IEnumerable<ScheduleItem> data)
		{
			IsLoading = false;

			if (data == null)
			{
				IsOffline = true;
				return;
			}
			IsOffline = false;
			
			Device.BeginInvokeOnMainThread(() => 
			{
				// Both lists are refilled from the same data on the main thread, and the search
				// filter is dropped.
				Events.Clear();
				AllEvents.Clear();
				Events.AddRange(data);
				AllEvents.AddRange(data);
				OnPropertyChanged("GroupedEvents");
				IsLoading = false;
			});
		}
		public void OnDetailRetrieved (ScheduleItem detail)
		{			
			// Re-raises both notifications so bindings re-read the lists; nothing is changed here.
			OnPropertyChanged("Events");
			OnPropertyChanged("GroupedEvents");
		}

		private void ClearSearch()
		{
			if(string.IsNullOrEmpty(Search))
			{
				Events.Clear();
				Events.AddRange(AllEvents);
				OnPropertyChanged("GroupedEvents");
			}
		}

		public async void SearchEvents()
		{
			
			if(!string.IsNullOrEmpty(Search))
			{
				// Search text and each title pass through FieldValidationUtil.RemoverAcentos and
				// ToLower, then match by substring.
				var search = FieldValidationUtil.RemoverAcentos(Search).ToLower();
				Events.Clear();
				Events.AddRange(AllEvents.Where(c=> FieldValidationUtil.RemoverAcentos(c.Title).ToLower().Contains(search) ));
			}
			else
			{
				Events.Clear();
				Events.AddRange(AllEvents);
			}

			OnPropertyChanged("GroupedEvents");
		}
	}
}
