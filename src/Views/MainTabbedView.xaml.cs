/*
 * Builds the app's main tab bar from five navigation stacks in the order home, favorites, search,
 * messages and notifications, each rooted at its own page and given a tab icon. Each time the page
 * appears, it registers an app link entry for events with the application. When the user switches
 * tabs, the shared App.AppNavigation is pointed at the tab now in front, and three of the stacks
 * are reset to their root pages.
 */
using System;

using Xamarin.Forms;


namespace Norvezo.Views
{
	public partial class MainTabbedView : TabbedPage
	{
		/// <summary>
		/// Kept as fields so tab switches can reach their stacks.
		/// </summary>
		private NavigationPage home, favorites, search, messages, notifications;
		public MainTabbedView()
		{
			InitializeComponent();

            home = new NavigationPage(new EventListView())
            {
                Icon = "ic_home_tab"
            };

            favorites = new NavigationPage(new FavoritesView())
            {
                Icon = "ic_bookmark_tab"
            };

            search = new NavigationPage(new SearchView())
            {
                Icon = "ic_search_tab"
            };

            messages = new NavigationPage(new MessagesSpeakerListView())
            {
                Icon = "ic_message_tab"
            };

            notifications = new NavigationPage(new MessagesView(20))
            {
                Icon = "ic_notification_tab"
            };

            Children.Add(home);
            Children.Add(favorites);
            Children.Add(search);
            Children.Add(messages);
            Children.Add(notifications);


            this.CurrentPageChanged += (sender, e) =>
            {
                System.Console.Write("");
            };

		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            string url = "http://beldadex.example/evento/20";



            // The entry is built and registered again on every appearance, with keys describing
            // the content and app.
            var appLinkEntry = new Xamarin.Forms.AppLinkEntry
            {
                Title = App.APP_TITLE,
                Description = "Eventos TELRIREL",
                AppLinkUri = new Uri(url),
                IsLinkActive = true
            };

            appLinkEntry.KeyValues.Add("contentType", "Evento");
            appLinkEntry.KeyValues.Add("appName", App.APP_TITLE);
            appLinkEntry.KeyValues.Add("companyName", "TELRIREL");

            Application.Current.AppLinks.RegisterLink(appLinkEntry);
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            // View models push on App.AppNavigation: it follows the tab in front.
            App.AppNavigation = (NavigationPage)CurrentPage;

            // Favorites, search and messages return to their root pages on every switch, including
            // the tab just selected; home keeps its stack.
            favorites.PopToRootAsync();
            search.PopToRootAsync();
            messages.PopToRootAsync();
        }
    }
}
