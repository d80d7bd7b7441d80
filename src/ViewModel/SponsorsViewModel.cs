/*
 * Shows an event's sponsors grouped by sponsor class, with a name search. LoadData asks
 * PartnersDAO for the event's partners on a worker. OnDataRetrieved keeps only partners flagged
 * IsSponsor whose EventId matches and stores them as both Sponsors and AllSponsors.
 * GroupedSponsors is rebuilt from Sponsors on every read, so each assignment to Sponsors here is
 * followed by a "GroupedSponsors" change notification. Selecting a sponsor pushes a
 * PartnerDetailView and clears the selection.
 */
using System;
using System.Windows.Input;
using Norvezo.ViewModel;
using Norvezo.DAO;
using System.Collections.Generic;
using Norvezo.Model;
using Norvezo.Views;
using Norvezo.Util;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class SponsorsViewModel : BaseViewModel, IAsyncDataListener<Partner>
    {
        PartnersDAO _partnerDao;
        List<Partner> _sponsors;
        List<Partner> _allSponsors;
        Partner _selectedSponsor;
        string _search;
        NavigationListener _listener;
        int _eventId;
        public string Search
        {
            get { return _search; }
            set
            {
                SetProperty(ref _search, value);
                // Emptying the text restores the full list and regroups it; other text waits for
                // SearchCommand.
                ClearSearch();
            }
        }

        public ICommand SearchCommand { get; set; }

        public SponsorsViewModel(NavigationListener listener, int eventId) {
            _listener = listener;
            _eventId = eventId;
            _partnerDao = new PartnersDAO(this);
            LoadData();

            SearchCommand = new Command(SearchSponsors);
        }

        public List<Partner> Sponsors
        {
            get { return _sponsors ?? (_sponsors = new List<Partner>()); }
            set { SetProperty(ref _sponsors, value); }
        }

        public List<Partner> AllSponsors
        {
            get { return _allSponsors ?? (_allSponsors = new List<Partner>()); }
            set { SetProperty(ref _allSponsors, value); }
        }

        public Partner SelectedItem
        {
            get { return _selectedSponsor; }
            set
            {
                SetProperty(ref _selectedSponsor, value);
                ViewDetail();
            }
        }

        void ViewDetail()
        {
            if(SelectedItem == null) return;
            PartnerDetailView view = new PartnerDetailView(SelectedItem, _eventId);
            _listener.Navigate(view);
            // Clearing the selection re-enters the setter, where the null check stops a second
            // navigation.
            SelectedItem = null;
        }

        void LoadData()
        {
            Task.Run(() => _partnerDao.LoadData(_eventId));
        }

        public void OnDataRetrieved(IEnumerable<Partner> data)
        {
            // The EventId test drops partners of other events even if the DAO returns them. ToList
            // makes one fixed list, which Sponsors and AllSponsors then share.
            var sponsors = data.Where(x => x.IsSponsor && x.EventId == _eventId).ToList();
            Sponsors = sponsors;
            AllSponsors = sponsors;
            OnPropertyChanged("GroupedSponsors");
        }

        public void OnDetailRetrieved(Partner detail) { }

        public ObservableCollection<Grouping<string, Partner>> GroupedSponsors
        {
            get
            {
                // Items are sorted by SponsorClass.Position, then Name, before grouping. LINQ
                // grouping keeps groups in the order their first member appears, so a class at
                // Position 1 is shown before one at Position 2, and names stay sorted within each
                // group.
                var groups = from sponsor in Sponsors.OrderBy(sponsor => sponsor.SponsorClass.Position).ThenBy(sponsor => sponsor.Name)
                             group sponsor by sponsor.SponsorClass.Description into sponsorsGroup
                             select new Grouping<string, Partner>(sponsorsGroup.Key, sponsorsGroup);
                // A new collection is built on every read, so each raised notification hands the
                // view freshly built groups.
                return new ObservableCollection<Grouping<string, Partner>>(groups);
            }
        }

        void ClearSearch()
        {
            if (string.IsNullOrEmpty(Search))
            {
                Sponsors = AllSponsors;
                OnPropertyChanged("GroupedSponsors");
            }
        }

        public async void SearchSponsors()
        {
            if (!string.IsNullOrEmpty(Search))
            {
                var search = FieldValidationUtil.RemoverAcentos(Search).ToLower();
                // ToList turns the filtered result into a fixed snapshot taken from AllSponsors,
                // so later searches start again from the full list.
                Sponsors = AllSponsors.Where(c => FieldValidationUtil.RemoverAcentos(c.Name).ToLower().Contains(search)).ToList();
                OnPropertyChanged("GroupedSponsors");
                return;
            }
            Sponsors = AllSponsors;
            OnPropertyChanged("GroupedSponsors");
        }
    }
}
