/*
 * Drives the venue map. It loads the current event's partners, keeps the exhibitors sorted by
 * name, and tracks a selected booth plus route endpoints. The partner load runs on a background
 * task. OnDataRetrieved publishes the exhibitors and broadcasts the full partner list under
 * "EXHIBITORS". A booth tap arrives through OnBoothSelected and sets Selected. SetEndpointCommand
 * copies Selected into ToSelected or FromSelected, and ClearSelectionsCommand resets all three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.DAO;
using Norvezo.Model;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class MapViewModel : BaseViewModel, IAsyncDataListener<Partner>
    {
        private PartnersDAO _partnerDao;
        private List<Partner> _exhibitors;
        private Partner _selected;
        private Partner _fromSelected;
        private Partner _toSelected;
        public MapViewModel()
        {
            SetEndpointCommand = new Command(() =>
            {
                // The first use sets ToSelected, and the second sets FromSelected. Once both are
                // set, ToSelected is replaced again. For example, taps on A, B and C leave To = C
                // and From = B.
                if (ToSelected == null || (FromSelected != null && ToSelected != null))
                {
                    ToSelected = Selected;
                    return;
                }

                FromSelected = Selected;
            }
            );
            ClearSelectionsCommand = new Command(() => {
                Selected = null;
                ToSelected = null;
                FromSelected = null;
            });
            _partnerDao = new PartnersDAO(this);
            LoadData();
        }

        public ICommand SetEndpointCommand { get; set; }
        public ICommand ClearSelectionsCommand { get; set; }

        public List<Partner> Exhibitors
        {
            get
            {
                return _exhibitors ?? (_exhibitors = new List<Partner>());
            }
            set
            {
                SetProperty(ref _exhibitors, value);
            }
        }

        public Partner Selected
        {
            get
            {
                return _selected;
            }

            set
            {
                SetProperty(ref _selected, value);
            }
        }

        public Partner FromSelected
        {
            get
            {
                return _fromSelected;
            }

            set
            {
                SetProperty(ref _fromSelected, value);
            }
        }

        public Partner ToSelected
        {
            get
            {
                return _toSelected;
            }

            set
            {
                SetProperty(ref _toSelected, value);
            }
        }

        private void LoadData()
        {
            // The partners loaded are those of the event stored in Settings.CurrentEvent.
            Task.Run(() => _partnerDao.LoadData(Norvezo.Helper.Settings.CurrentEvent));
        }

        public void OnDataRetrieved(IEnumerable<Partner> data)
        {
            // A failed or offline load brings no list; the exhibitors already known stay.
            if (data == null)
            {
                return;
            }
            // Only exhibitors appear in the list, while the message below carries every partner
            // received.
            Exhibitors = data.Where(x => x.IsExhibitor).OrderBy(x => x.Name).ToList();
            MessagingCenter.Send(this, "EXHIBITORS", data.ToList());
            OnPropertyChanged("Exhibitors");
        }

        public void OnDetailRetrieved(Partner detail)
        {
        }

        public List<string> Items { get; set; }

        internal void OnBoothSelected(string boothId)
        {
            // A partner with no booth assigned matches no booth.
            var partner = Exhibitors?.Find((x => x.BoothId != null && x.BoothId.Equals(boothId)));
            if (partner == null)
            {
                // A tap on a booth without a known exhibitor still selects a placeholder partner
                // with a fixed label.
                partner = new Partner() { Name = "Expositor não identificado" };
            }

            Selected = partner;
        }

    }
}
