/*
 * Lists the speakers of a schedule item. The view model gets the page as NavigationListener along
 * with the item and the event id. It pushes the pages it opens through Navigate.
 */
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeakersListView : BaseContentPage, NavigationListener
    {
        public SpeakersListView(ScheduleItem scheduleItem, int _eventId)
        {
            InitializeComponent();
            BindingContext = new SpeakersListViewModel(this, scheduleItem, _eventId);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
