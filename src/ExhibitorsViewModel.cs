/*
 * Loads the partners of one event on a background task and keeps those that are exhibitors, sorted
 * by name, once the DAO calls back into OnDataRetrieved. The sorted result is stored as
 * AllExhibitors, the full set, and as Exhibitors, the bound list. A search narrows Exhibitors out
 * of AllExhibitors, and emptying the search text restores the full set. Choosing an item navigates
 * to its detail view and then clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Model;
using Norvezo.Util;
using Norvezo.ViewModel;
using Norvezo.Views;
using Iridium.DB.Query;
using Xamarin.Forms;

namespace Norvezo
{
    /// <summary>
    /// Implementing the listener lets PartnersDAO, which gets this instance in the constructor,
    /// report its results back through OnDataRetrieved.
    /// </summary>
    public class ExhibitorsViewModel : BaseViewModel, IAsyncDataListener<Partner>
    {
        private PartnersDAO _partnerDao;
        /// <summary>
        /// Exhibitors is what is shown, while AllExhibitors keeps the whole result; every search
        /// filters from AllExhibitors, so searches never narrow an already narrowed list.
        /// </summary>
        private List<Partner> _exhibitors;

        private List<Partner> _allExhibitors;
        private Partner _selectedExhibitor;
        private string _search;


        private NavigationListener _listener;

        private int _eventId;

        public string Search
        {
            get { return _search; }
            set
            {
                SetProperty(ref _search, value);
                // Only an empty value acts at once: it restores the full list. Non-empty text
                // waits until SearchCommand runs.
                ClearSearch();

            }
        }

        public ICommand SearchCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public ExhibitorsViewModel(NavigationListener listener, int eventId)
        {
            _listener = listener;
            _eventId = eventId;
            _partnerDao = new PartnersDAO(this);
            OpenScannerCommand = new Command(() =>
            {
                ViewScanner();
            });
            SearchCommand = new Command(SearchExhibitors);
            RefreshCommand = new Command(() =>
            {
                LoadData();
            });
        }

        private void ViewScanner()
        {
            _listener.Navigate(new ScannerView(_eventId));
        }

        public ICommand OpenScannerCommand { get; set; }

        public List<Partner> Exhibitors
        {
            get
            {
                // The getter creates an empty list on first read, so a binding never receives null
                // before data arrives.
                return _exhibitors ?? (_exhibitors = new List<Partner>());
            }
            set
            {
                SetProperty(ref _exhibitors, value);
                
            }
        }
        public List<Partner> AllExhibitors
        {
            get
            {
                return _allExhibitors ?? (_allExhibitors = new List<Partner>());
            }
            set
            {
                SetProperty(ref _allExhibitors, value);
            }
        }

        public Partner SelectedItem
        {
            get { return _selectedExhibitor; }
            set
            {
                SetProperty(ref _selectedExhibitor, value);
                ViewDetail(_selectedExhibitor);
            }
        }

        private void ViewDetail(Partner exhibitor)
        {
            if (SelectedItem == null)
            {
                return;
            }
            var detail = new PartnerDetailView(SelectedItem, _eventId);

            _listener.Navigate(detail);
            // Clearing the selection lets the same exhibitor be chosen again later.
            SelectedItem = null;
        }

        /// <summary>
        /// The result arrives later through OnDataRetrieved, which clears IsLoading; a load that
        /// ends without one, or fails, clears it too.
        /// </summary>
        public void LoadData()
        {
            IsLoading = true;
            Task.Run(() => {
                return _partnerDao.LoadData(_eventId);
            }).ContinueWith(loadTask => {
                if (loadTask.Exception != null) Console.WriteLine(loadTask.Exception.Message);
                // This continuation runs whether or not the load threw, so IsLoading is cleared
                // even on failure.
                IsLoading = false;
            });
        }

        public void OnDataRetrieved(IEnumerable<Partner> data)
        {
            IsLoading = false;

            // For example, partners A (exhibitor, this event), B (not an exhibitor) and C
            // (exhibitor, another event) leave only A.
            var exhibitors = data.Where(x => x.IsExhibitor && x.EventId == _eventId).OrderBy(x => x.Name).ToList();

            Exhibitors = exhibitors;
            // Both properties hold the same list instance; this is harmless because searches build
            // new lists with ToList and never change it.
            AllExhibitors = exhibitors;
        }

        public void OnDetailRetrieved(Partner detail)
        {
        }

        private void ClearSearch()
        {

            if (string.IsNullOrEmpty(Search))
            {
                Exhibitors = AllExhibitors;
            }
        }

        public async void SearchExhibitors()
        {
            if (!string.IsNullOrEmpty(Search))
            {
                var search = FieldValidationUtil.RemoverAcentos(Search).ToLower();

                // Search text and names both go through RemoverAcentos and ToLower, so "Ab"
                // matches a name containing "aB".
                Exhibitors = AllExhibitors.Where(c => FieldValidationUtil.RemoverAcentos(c.Name).ToLower().Contains(search)).ToList();
            }
            else
            {
                Exhibitors = AllExhibitors;
            }
        }
    }
}
