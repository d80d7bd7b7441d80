/*
 * Page showing a speaker's schedule within one event. Its view model receives the speaker, this
 * page and the event id, and pushes further pages through Navigate.
 */
using Xamarin.Forms;
using Norvezo.Model;
using Norvezo.ViewModel;

namespace Norvezo.Views
{
    public partial class SpeakerScheduleView : ContentPage, NavigationListener
    {
        public SpeakerScheduleView(Speaker speaker, int _eventId)
        {
            InitializeComponent();
            // An empty title leaves pages pushed from here with a back button that shows no text.
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = new SpeakerScheduleViewModel(speaker, this, _eventId);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
