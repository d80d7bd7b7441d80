/*
 * Page listing an event's schedule items for messaging. Its view model receives this page and
 * pushes further pages through Navigate.
 */
using Norvezo.Model;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    public partial class MessagesScheduleListView : BaseContentPage, NavigationListener
    {
        public MessagesScheduleListView(Event _event)
        {
            InitializeComponent();

            this.BindingContext = new MessagesScheduleListViewModel(this, _event);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
