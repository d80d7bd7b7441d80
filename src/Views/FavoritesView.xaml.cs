using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    /// <summary>
    /// The favourites tab of MainTabbedView: the user's favourite sessions grouped by event. The
    /// view model opens a session through this page's Navigate.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesView : ContentPage, NavigationListener
    {
        public FavoritesView()
        {
            InitializeComponent();
            BindingContext = new FavoritesViewModel(this);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Reloads on each appearance so sessions favourited elsewhere show up.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((FavoritesViewModel)BindingContext).LoadEvents();
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
