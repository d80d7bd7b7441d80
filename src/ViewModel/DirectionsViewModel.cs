/*
 * Backs the directions screen for one event. The constructor starts a background load of the
 * event's detail through the DAO and wires three commands that read the loaded event. When the DAO
 * calls OnDetailRetrieved, the event is broadcast over MessagingCenter under "EVENT" and then
 * stored in Event, which the commands use. The share and copy commands use the event's location.
 * The route command builds a map address from the event's HowGet text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.Services;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class DirectionsViewModel : BaseViewModel, IAsyncDataListener<Event>
    {
        private NorveZoDAO eventDao;
        private Event _event;

        public DirectionsViewModel(int _eventId)
        {
            eventDao = new NorveZoDAO(this);
            // Event stays null until OnDetailRetrieved runs; until then the commands do nothing.
            Task.Run(() => eventDao.LoadDetail(_eventId));
            ShareCommand = new Command(() =>
            {
                DependencyService.Get<IDeviceServices>().DoShare(Event?.Location);
            });
            CopyCommand = new Command(() =>
            {
                DependencyService.Get<IDeviceServices>().CopyToClipboard(Event?.Location);
            });
            RouteCommand = new Command(() =>
            {
                if (Event == null)
                {
                    return;
                }
                // Semicolons in HowGet become commas before the text goes to the device service's
                // MapAction. The string it returns is opened as a URI by the platform.
                Device.OpenUri(new Uri(String.Format(DependencyService.Get<IDeviceServices>().MapAction(Event.HowGet.Replace(";", ",")))));
            });
        }

        public ICommand ShareCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand RouteCommand { get; set; }

        public void OnDataRetrieved(IEnumerable<Event> data)
        {
        }

        public void OnDetailRetrieved(Event detail)
        {
            // Subscribers to "EVENT" receive the detail before the Event property changes.
            MessagingCenter.Send(this, "EVENT", detail);
            Event = detail;
        }

        public Event Event
        {
            get
            {
                return _event;
            }

            set
            {
                SetProperty(ref _event, value);
            }
        }
    }
}
