/*
 * Shows an event's participants grouped by initial, with accent-insensitive name search. The
 * participant DAO loads the list on a background task. OnDataRetrieved then stores it as both
 * Participants and AllParticipants on the UI thread. A search replaces Participants with a
 * filtered copy of AllParticipants. Clearing the search, or searching with an empty term, points
 * Participants back at AllParticipants. Each change is published by raising a change notification
 * for "GroupedParticipants".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Model;
using Norvezo.Util;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class ParticipantsViewModel : BaseViewModel, IAsyncDataListener<Participant>
    {
        private List<Participant> _participants;
        private List<Participant> _allParticipants;
        private string _search;
        private ParticipantDAO _participantDao;

        public string Search
        {
            get
            {
                return _search;
            }
            set
            {
                SetProperty(ref _search, value);
                ClearSearch();
            }
        }

        public ICommand SearchCommand { get; set; }

        public ParticipantsViewModel(int _eventId)
        {
            _participantDao = new ParticipantDAO(this);
            Task.Run(() => _participantDao.LoadData(_eventId));
            SearchCommand = new Command(SearchParticipants);
        }

        public void OnDataRetrieved(IEnumerable<Participant> data)
        {
            Device.BeginInvokeOnMainThread(() => {
                var list = data.ToList();
                Participants.Clear();
                // Participants and AllParticipants now share one list. That is why a search builds
                // a new list instead of clearing Participants in place.
                Participants = list;
                AllParticipants = list;
                OnPropertyChanged("GroupedParticipants");
            });
        }

        public void OnDetailRetrieved(Participant detail)
        {
        }

        public List<Participant> Participants
        {
            get
            {
                return _participants ?? (_participants = new List<Participant>());
            }
            set
            {
                SetProperty(ref _participants, value);
            }
        }
        public List<Participant> AllParticipants
        {
            get
            {
                return _allParticipants ?? (_allParticipants = new List<Participant>());
            }
            set
            {
                SetProperty(ref _allParticipants, value);
            }
        }

        public ObservableCollection<Grouping<string, Participant>> GroupedParticipants
        {
            get
            {
                // Groups follow the list's order of first appearance. For example, Ana, Bruno,
                // Alice yields group A (Ana, Alice) and then group B (Bruno).
                var groups = from participant in Participants
                            group participant by participant.Initial into participantsGroup
                            select new Grouping<string, Participant>(participantsGroup.Key, participantsGroup);
                return new ObservableCollection<Grouping<string, Participant>>(groups);
            }
        }

        private void ClearSearch()
        {
            if (String.IsNullOrEmpty(Search))
            {
                Participants = AllParticipants;
                OnPropertyChanged("GroupedParticipants");
            }
        }

        public async void SearchParticipants()
        {
            if (!String.IsNullOrEmpty(Search))
            {
                // Both the term and each name are stripped of accents and lower-cased before the
                // substring test.
                string search = FieldValidationUtil.RemoverAcentos(Search).ToLower();
                Participants =
                new List<Participant>(AllParticipants
                .Where(c => FieldValidationUtil.RemoverAcentos(c.Name).ToLower().Contains(search)));
                OnPropertyChanged("GroupedParticipants");
            }
            else
            {
                Participants = AllParticipants;
                OnPropertyChanged("GroupedParticipants");
            }
        }
    }
}
