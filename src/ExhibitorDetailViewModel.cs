/*
 * Backs an exhibitor's detail page. It holds the Partner and, at construction, synchronously reads
 * the stored event through GetLocalDetail, setting MapaInterativo to true when that event has no
 * map URL. ShowOnMapCommand pushes a MapView for the partner's booth. The listener callbacks are
 * empty, so nothing is updated afterwards.
 */
using System.Collections.Generic;
using Norvezo.Model;
using Norvezo.Views;
using Xamarin.Forms;

namespace Norvezo
{
    public class ExhibitorDetailViewModel : BaseViewModel, IAsyncDataListener<Model.Event>
    {
        Partner detail;
        bool mapaInterativo;


        public ExhibitorDetailViewModel(Partner detail, int _eventId)
        {
            this.detail = detail;
            ShowOnMapCommand = new Command(() => ShowOnMap());
            NorveZoDAO eventDao = new NorveZoDAO(this);
            Event exhibitorEvent = eventDao.GetLocalDetail<Norvezo.Model.Event>(_eventId);
            MapaInterativo = string.IsNullOrEmpty(exhibitorEvent.MapURL);
        }

        void ShowOnMap()
        {
            // The map opens on the booth of the current Detail, so a replaced partner is used.
            var mapView = new MapView(Detail.BoothId);
            App.AppNavigation.PushAsync(mapView);
        }

        public void OnDataRetrieved(IEnumerable<Event> data)
        {
        }

        public void OnDetailRetrieved(Event detail)
        {
        }

        public Partner Detail
        {
            get { return detail; }
            set
            {
                SetProperty(ref detail, value);
            }
        }

        public bool MapaInterativo
        {
            get { return mapaInterativo; }
            set
            {
                SetProperty(ref mapaInterativo, value);
            }
        }

        public System.Windows.Input.ICommand ShowOnMapCommand { get; set; }

        /// <summary>
        /// Id and Name read the current detail directly and raise no change notice of their own.
        /// </summary>
        public int Id
        {
            get { return detail.Id; }
        }

        public string Name
        {
            get { return detail.Name; }
        }
    }
}
