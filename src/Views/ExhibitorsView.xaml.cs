/*
 * Lists an event's exhibitors, and its view model pushes further pages through Navigate.
 */
using Norvezo.Model;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
	public partial class ExhibitorsView : BaseContentPage, NavigationListener
	{
		public ExhibitorsView(int eventId)
		{
			InitializeComponent();
			BindingContext = new ExhibitorsViewModel(this, eventId);
		}

		public void Navigate(ContentPage view)
		{
			Navigation.PushAsync(view);
		}

        protected override void OnAppearing()
        {
            // Data reloads every time the page appears, including on return from a pushed page,
            // not only on first display.
            base.OnAppearing();

            (BindingContext as ExhibitorsViewModel).LoadData();
            
        }


     
    }
}
