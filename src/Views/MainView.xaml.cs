/*
 * Builds the side-menu shell for one event, with MasterView as the menu and HomeView in a
 * NavigationPage as App.AppNavigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views {
    public class MainView :MasterDetailPage
    {
		public MainView(int eventId) {
			Master = new MasterView();
			HomeView homeView = new HomeView(eventId);
			NavigationPage navigation =  new NavigationPage(homeView);
			App.AppNavigation = navigation;
			App.CurrentPage = homeView;
			Detail = navigation;
		}

    }
}
