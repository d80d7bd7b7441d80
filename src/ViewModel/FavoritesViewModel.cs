/*
 * Shows the user's favourite sessions grouped by event title, with accent-insensitive search and
 * navigation to a session. Loads run on background tasks through EventScheduleDAO, which reports
 * back to OnDataRetrieved and OnDetailRetrieved. AllEvents keeps every favourite from the last
 * load. Events is the filtered subset that GroupedEvents is built from. Each change is published
 * by raising a change notification for "GroupedEvents". A null load marks the screen offline, and
 * TryAgain reloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.Util;
using Norvezo.Views;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class FavoritesViewModel : BaseViewModel, IAsyncDataListener<ScheduleItem>
    {
        private readonly EventScheduleDAO _scheduleDao;
        private List<ScheduleItem> _events;
        private List<ScheduleItem> _allEvents;
        private ScheduleItem _selectedEvent;
        private string _search;
        private NavigationListener _listener;

        public string Search
        {
            get
            {
                return _search;
            }
            set
            {
                SetProperty(ref _search, value);
                // Emptying the search box restores the full list without waiting for the search
                // command.
                ClearSearch();
            }
        }
        public ICommand FavoritedCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand TryAgain { get; private set; }

        public FavoritesViewModel(NavigationListener listener)
        {
            _scheduleDao = new EventScheduleDAO(this);
            _listener = listener;

            TryAgain = new Command(() => {
                IsOffline = false;
                LoadEvents();
            });

            Task.Run(() =>
            {
                LoadEvents();
            });

            SearchCommand = new Command(SearchEvents);

            FavoritedCommand = new Command((object item) =>
            {
                // The flag is flipped in memory before it is saved; OnDetailRetrieved then refreshes
                // GroupedEvents.
                Task.Run(() => {
                    ((ScheduleItem)item).IsFavorite = !((ScheduleItem)item).IsFavorite;
                    _scheduleDao.SetFavorite((ScheduleItem)item);
                });
            });
        }

        public List<ScheduleItem> Events
        {
            get
            {
                // The empty list is stored so that later Clear and AddRange calls act on the same
                // instance.
                return _events ?? (_events = new List<ScheduleItem>());
            }
            set
            {
                SetProperty(ref _events, value);
            }
        }

        public List<ScheduleItem> AllEvents
        {
            get
            {
                return _allEvents ?? (_allEvents = new List<ScheduleItem>());
            }
            set
            {
                SetProperty(ref _allEvents, value);
            }
        }

        public void LoadEvents()
        {
            Task.Run(() => _scheduleDao.LoadFavorites());
        }

        /// <summary>
        /// Rebuilt on every read, which also refreshes each item's EventTitle from the locally
        /// stored events.
        /// </summary>
        public ObservableCollection<Grouping<string, ScheduleItem>> GroupedEvents
        {
            get
            {
                var localEvents = _scheduleDao.GetLocalData<Model.Event>();
                foreach (var item in Events)
                {
                    try
                    {
                        // An item with no matching event makes First throw. The exception is
                        // logged, the title keeps its previous value, and if that is null the item
                        // drops out of the groups below.
                        item.EventTitle = localEvents.Where(x => x.Id == item.EventObjectId).First().Name;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                // Only favourites with a title are kept, ordered by title and then date. For
                // example, sessions of event "A" at 10:00 and 9:00 form one group "A" listing 9:00
                // first.
                var sorted = from schedule in Events
                             where schedule.IsFavorite && schedule.EventTitle != null
                             orderby schedule.EventTitle, schedule.ScheduleDate
                             group schedule by schedule.EventTitle into scheduleGroup
                             select new Grouping<string, ScheduleItem>(scheduleGroup.Key, scheduleGroup);
                return new ObservableCollection<Grouping<string, ScheduleItem>>(sorted);
            }
        }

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

        private void GoToEventPage()
        {
            if (SelectedEvent == null)
            {
                return;
            }
            var view = new ScheduleItemView(SelectedEvent, SelectedEvent.EventObjectId);
            _listener.Navigate(view);
            // Clearing the selection re-enters the setter. GoToEventPage then returns at the null
            // check, so it navigates only once.
            SelectedEvent = null;
        }


        public void OnDataRetrieved(IEnumerable<ScheduleItem> data)
        {
            // The flag is cleared at once for the offline case, and again on the UI thread after
            // the lists are refilled.
            IsLoading = false;
            if (data == null)
            {
                IsOffline = true;
                return;
            }
            IsOffline = false;
            Device.BeginInvokeOnMainThread(() => {
                Events.Clear();
                AllEvents.Clear();
                // Both lists take only the favourites. A later search filters AllEvents back into
                // Events.
                Events.AddRange(data.Where(x => x.IsFavorite));
                AllEvents.AddRange(data.Where(x => x.IsFavorite));
                OnPropertyChanged("GroupedEvents");
                IsLoading = false;
            });
        }

        public void OnDetailRetrieved(ScheduleItem detail)
        {
            // A saved favourite change: the groups drop a session that is no longer a favourite.
            Device.BeginInvokeOnMainThread(() => OnPropertyChanged("GroupedEvents"));
        }

        private void ClearSearch()
        {
            if (String.IsNullOrEmpty(Search))
            {
                Events.Clear();
                Events.AddRange(AllEvents);
                OnPropertyChanged("GroupedEvents");
            }
        }

        public async void SearchEvents()
        {
            if (!String.IsNullOrEmpty(Search))
            {
                // The search term and each title are stripped of accents and lower-cased, so
                // "cafe" matches "Café".
                string search = FieldValidationUtil.RemoverAcentos(Search).ToLower();
                Events.Clear();
                Events.AddRange(AllEvents
                .Where(c => FieldValidationUtil.RemoverAcentos(c.Title).ToLower().Contains(search)));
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
