/*
 * Shows one speaker's schedule items grouped by event title, and opens the question screen when an
 * item is picked. The schedule is loaded synchronously in the constructor through an
 * EventScheduleDAO that has no listener. GroupedSchedule, on each read, fills every item's
 * EventTitle from the locally stored events before it groups the items.
 */
using Norvezo.DAO;
using Norvezo.Model;
using Norvezo.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Norvezo.ViewModel
{
    using DAO;
    using Util;

    public class SpeakerScheduleViewModel : BaseViewModel
    {
        private EventScheduleDAO _scheduleDao;
        private IEnumerable<ScheduleItem> _schedule;
        private ScheduleItem _selected;
		private NavigationListener _listener;

		private Speaker _speaker;

        public SpeakerScheduleViewModel(Speaker speaker, NavigationListener listener, int eventId)
        {
			_speaker = speaker;
			_listener = listener;
			_scheduleDao = new EventScheduleDAO(null);
			// This call runs on the constructing thread and returns the list directly, with no
			// listener callback.
			_schedule = _scheduleDao.LoadDataBySpeakerId(speaker.Id);


        }

		public ScheduleItem Selected
		{
			get { return _selected; }
			set 
			{
				SetProperty(ref _selected, value);
				// NavigateToQuestion sets Selected back to null, which comes back through this
				// setter; the null check stops the navigation from repeating.
				if (value == null) return;
				NavigateToQuestion();
			}
		}

		private void NavigateToQuestion()
		{
			_listener.Navigate(new MessageSpeakerView(Selected, _speaker));
			Selected = null;
		}

        

        public ObservableCollection<Grouping<string, ScheduleItem>> GroupedSchedule
        {
            get
            {
                var events = _scheduleDao.GetLocalData<Norvezo.Model.Event>();
                foreach (var schedule in _schedule)
                {
                    try
                    {
                        // First throws when no stored event has the item's EventObjectId; the
                        // exception is caught and the item keeps its previous EventTitle.
                        schedule.EventTitle = events.First(x => x.Id == schedule.EventObjectId).Name;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }

                // Items whose EventTitle is still null are dropped. The rest are ordered by title
                // and then date, so each event's group lists its items in date order.
                var groupedSchedule = from schedule in
                                          (from schedule in _schedule
                                           where schedule.EventTitle != null
                                           orderby schedule.EventTitle, schedule.ScheduleDate
                                           select schedule)
                                      group schedule by schedule.EventTitle into scheduleGroup
                                      select new Grouping<string, ScheduleItem>(scheduleGroup.Key, scheduleGroup);

                return new ObservableCollection<Grouping<string, ScheduleItem>>(groupedSchedule);
            }
        }
    }
}
