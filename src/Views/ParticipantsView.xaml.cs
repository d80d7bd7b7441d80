/*
 * Binds a ParticipantsViewModel built from the event id; the page adds no logic of its own.
 */
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ParticipantsView : BaseContentPage
	{
        public ParticipantsView(int _eventId)
        {
			InitializeComponent();
			BindingContext = new ParticipantsViewModel(_eventId);

        }
	}
}
