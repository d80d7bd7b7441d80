/*
 * Shows one speaker by id. The view model gets the page as its BaseListener and pushes the pages
 * it opens through Navigate.
 */
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeakerDetailView : ContentPage, BaseListener
    {
        public SpeakerDetailView(int speakerId, int _eventId)
        {
            InitializeComponent();
            BindingContext = new SpeakerDetailViewModel(speakerId,this, _eventId);

            // An empty back-button title leaves pushed pages with a bare back arrow.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        public void Navigate(Page page)
        {
            Navigation.PushAsync(page);
        }
      
    }
}
