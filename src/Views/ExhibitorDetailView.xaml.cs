/*
 * Shows one partner's details by binding the page to an ExhibitorDetailViewModel built from the
 * partner and event id.
 */
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    public partial class ExhibitorDetailView : ContentPage
	{
        public ExhibitorDetailView(Model.Partner detail, int _eventId)
        {
            InitializeComponent();

            BindingContext = new ExhibitorDetailViewModel(detail, _eventId);
        }
    }
}
