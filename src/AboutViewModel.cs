/*
 * Backs the event's about page. The constructor loads the detail of the current App.Event on a
 * worker thread, and OnDetailRetrieved stores it in Event and raises change notices for the bound
 * properties. AllowSubscription is derived from the event's registration URL. The two commands
 * push the registration web view or the social feed onto the shared App.AppNavigation stack.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Norvezo.Model;
using Norvezo.Util;
using Norvezo.Views;
using Plugin.Settings;
using Xamarin.Forms;

namespace Norvezo
{
    public class AboutViewModel : BaseViewModel, IAsyncDataListener<Model.Event>
    {
        Event _event;

        public Event Event
        {
            get { return _event; }
            set { SetProperty(ref _event, value); }
        }

        public AboutViewModel()
        {
            NorveZoDAO eventDao = new NorveZoDAO(this);
            // With no current App.Event, id 0 is requested.
            Task.Run(() => eventDao.LoadDetail(App.Event?.Id ?? 0));
            SignupCommand = new Command(() =>
            {
                // Event.Id is read when the command runs, from the detail the DAO delivered.
                App.AppNavigation.PushAsync(
                    new Views.DetailContentWebView(DetailContentWebViewModel.REGISTRATION, "Inscrições", Event.Id));
            });
            SocialCommand = new Command(() =>
            {
                App.AppNavigation.PushAsync(new FeedView());
            });
        }

        public ICommand SocialCommand { get; set; }
        public ICommand SignupCommand { get; set; }
        public void OnDataRetrieved(IEnumerable<Model.Event> data)
        {

        }

        public void OnDetailRetrieved(Model.Event detail)
        {
            Event = detail;
            OnPropertyChanged(nameof(Event.About));
            OnPropertyChanged(nameof(Event.LogoUriString));
            // AllowSubscription has no setter, so its change notice is raised here, after Event is
            // replaced.
            OnPropertyChanged(nameof(AllowSubscription));
        }

        public bool AllowSubscription
        {
            get
            {
                // True only when the event has a non-empty registration URL; false while Event is
                // still null.
                return !string.IsNullOrEmpty(Event?.RegistrationUrlString);
            }
        }
    }
}
