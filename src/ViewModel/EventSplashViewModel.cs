/*
 * Shows up to two splash images of an event for four seconds each, then navigates to the event's
 * home view. The constructor gathers the non-empty splashes, and a background loop advances
 * Position on the UI thread. A continuation navigates once the loop ends. It runs even when there
 * are no splashes, in which case navigation is immediate.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Norvezo.DAO;
using Norvezo.Model;
using Norvezo.Views;
using Xamarin.Forms;

namespace Norvezo.ViewModel
{
    public class EventSplashViewModel : BaseViewModel
    {
        private Event _event;
        private ObservableCollection<string> _splashes;
        private int _position;
        /// <summary>
        /// Each splash stays for 4 × 1000 ms, that is four seconds, before Position moves on.
        /// </summary>
        private const int SPLASH_TIME_MILIS = 4 *1000;
        private readonly NavigationListener _listener;
       
        public EventSplashViewModel(Event detail, NavigationListener listener)
        {
            _listener = listener;
            _event = detail;

            if (!string.IsNullOrEmpty(detail.Splash1))
            {
                Splashes.Add(detail.Splash1);
            }

            if (!string.IsNullOrEmpty(detail.Splash2))
            {
                Splashes.Add(detail.Splash2);
            }

            Task.Run(async () =>
            {

                // With two splashes, Position is set to 0 and then 1, with a delay after each, so
                // the view navigates after eight seconds.
                for (int i = 0; i < Splashes.Count; i++)
                {
                    Device.BeginInvokeOnMainThread(() => { Position = i; });
                    await Task.Delay(SPLASH_TIME_MILIS);
                }
                
            }).ContinueWith((task)=>{
                Device.BeginInvokeOnMainThread(() => {
                    _listener.Navigate(new HomeView(detail.Id));
                });
            });
        }

        public ObservableCollection<string> Splashes
        {
            get { return _splashes ?? (_splashes = new ObservableCollection<string>()); }
            set { SetProperty(ref _splashes, value); }
        }

        public int Position
        {
            get { return _position; }
            set { SetProperty(ref _position, value); }
        }

        public void Navigate(ContentView view)
        {
        }
    }
}
