/*
 * Page listing events for messaging, with the navigation bar hidden. Its view model receives this
 * page and pushes further pages through Navigate.
 */
using Xamarin.Forms;
using Norvezo.Model;
using Norvezo.ViewModel;


namespace Norvezo.Views
{
    public partial class MessagesEventListView : BaseContentPage, NavigationListener
    {
        public MessagesEventListView()
        {
            InitializeComponent();

            this.BindingContext = new MessagesEventListViewModel(this);

            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Same page scoped to the given parent event, passed on to the view model.
        /// </summary>
        public MessagesEventListView(Event parent) {
            InitializeComponent();

            this.BindingContext = new MessagesEventListViewModel(this, parent);

            NavigationPage.SetHasNavigationBar(this, false);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
