/*
 * Binds a MessagesViewModel built from the event id and hides the navigation bar for this page.
 */
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessagesView : BaseContentPage
	{
        public MessagesView(int _eventId)
        {
			InitializeComponent();
			BindingContext = new MessagesViewModel(_eventId);
            NavigationPage.SetHasNavigationBar(this, false);

        } 
	}
}
