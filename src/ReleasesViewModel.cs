/*
 * Loads the schedule items of one event through EventScheduleDAO on a background task and exposes
 * them grouped by day. The constructor passes itself as the DAO listener, so results come back
 * through OnDataRetrieved. That method either sets the offline flag or stores the list and raises
 * GroupedEvents. TryAgain clears the offline flag and repeats the load.
 */
using Norvezo;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Norvezo
{
	public class ReleasesViewModel:BaseViewModel,IAsyncDataListener<ScheduleItem>
	{
		private readonly EventScheduleDAO _scheduleDao;
		private readonly int _eventId;
        [XmlIgnore]
        public ICommand TryAgain { get;private set; }
		public ReleasesViewModel(int eventId)
		{
			_scheduleDao = new EventScheduleDAO(this);
			_eventId = eventId;

            TryAgain = new Command(()=> {
            	IsOffline = false;
                LoadEvents();
            });

			LoadEvents();
		}

		private List<ScheduleItem> _events;
		public List<ScheduleItem> Events
		{
			get
			{
				// Created lazily, so GroupedEvents works on an empty list before data arrives.
				if (_events == null) _events = new List<ScheduleItem>();
				return _events;
			}
			set
			{
				SetProperty(ref _events, value);
			}
		}

		public void LoadEvents() {
			StartLoading();

			Task.Run(() => _scheduleDao.LoadDataByEvent(_eventId));
		}

		public ObservableCollection<Grouping<string, ScheduleItem>> GroupedEvents
		{
			get
			{
				// Recomputed on every read. Sorting by ScheduleDate before GroupBy keeps groups in
				// date order, because GroupBy keeps the order of first appearance. Items sharing a
				// ScheduleDateString fall into one group.
				var groups = Events.OrderBy(schedule => schedule.ScheduleDate)
                              .GroupBy(schedule => schedule.ScheduleDateString)
                              .Select(scheduleGroup => new
                                   Grouping<string, ScheduleItem>(scheduleGroup.Key, scheduleGroup));


				return new ObservableCollection<Grouping<string, ScheduleItem>>(groups);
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
				// ClearSelection sets the property back to null, which re-enters this setter once
				// and then stops, so no selection is kept.
				ClearSelection();
			}
		}

		void ClearSelection ()
		{
			if (SelectedEvent == null) return;

			SelectedEvent = null;
		}

		
		public void OnDataRetrieved (IEnumerable<ScheduleItem> data)
		{
			if (data == null)
			{
				StopLoading();
				IsOffline = true;
				return;
			}
			IsOffline = false;
			// The data must be a List<ScheduleItem> at run time, or this cast throws.
			Events = (List<ScheduleItem>)data;
			StopLoading();
			OnPropertyChanged("GroupedEvents");			
		}

		public void OnDetailRetrieved(ScheduleItem detail)
		{
		}
	}
}
