/*
 * Shows one partner's detail. The view model receives the partner, the event id and the page as
 * its NavigationListener, and it pushes further pages through Navigate.
 */
using Norvezo.Model;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnerDetailView : ContentPage, NavigationListener
    {
        public PartnerDetailView(Partner detail,int _eventId)
        {
            InitializeComponent();
            BindingContext = new PartnerDetailViewModel(detail, this,_eventId);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }

        /// <summary>
        /// Refresh runs on every appearance, so it also runs when the user comes back from a page
        /// pushed from here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((PartnerDetailViewModel)BindingContext).Refresh();
        }
    }
}
