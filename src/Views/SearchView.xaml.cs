/*
 * Search page with the navigation bar hidden. Its view model receives this page and pushes results
 * through Navigate.
 */
using Xamarin.Forms;
using Norvezo.ViewModel;


namespace Norvezo.Views
{
    public partial class SearchView : ContentPage, NavigationListener
    {
        public SearchView()
        {
            InitializeComponent();

            this.BindingContext = new SearchViewModel(this);

            NavigationPage.SetHasNavigationBar(this, false);
        }



        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
