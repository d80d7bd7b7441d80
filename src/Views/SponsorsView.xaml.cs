/*
 * Binds a SponsorsViewModel for the event and gives it the page as NavigationListener. Navigate
 * pushes whatever page the view model asks for.
 */
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SponsorsView : BaseContentPage, NavigationListener
    {
        public SponsorsView(int _eventId)
        {
            InitializeComponent();
            BindingContext = new SponsorsViewModel(this, _eventId);
        }

        public void Navigate(ContentPage view)
        {
            Navigation.PushAsync(view);
        }
    }
}
