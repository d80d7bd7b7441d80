/*
 * Splash page for one event, shown without a navigation bar; its view model pushes the next page
 * through Navigate.
 */
using Norvezo.Model;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    public partial class EventSplashView : ContentPage, NavigationListener
    {
        public EventSplashView(Event detail)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new EventSplashViewModel(detail, this);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the device back button cannot leave
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
