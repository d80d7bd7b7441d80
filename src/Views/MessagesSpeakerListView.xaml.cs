/*
 * Page listing speakers for messaging, optionally narrowed to one schedule item; a null item is
 * passed on to the view model unchanged.
 */
using Norvezo.Model;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    public partial class MessagesSpeakerListView : BaseContentPage, NavigationListener
    {
        public MessagesSpeakerListView(ScheduleItem _item = null)
        {
            InitializeComponent();

            this.BindingContext = new MessagesSpeakerListViewModel(this, _item);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
