/*
 * The page is passed to its view model twice, as NavigationListener and as ScannerListener. When
 * the view model reports that the scan has finished, the page pops itself off the navigation
 * stack.
 */
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScannerView : BaseContentPage, NavigationListener,ScannerListener
	{
		public ScannerView(int _eventId)
		{
			InitializeComponent();
			BindingContext = new ScannerViewModel(this,this, _eventId);
		}

		public void onScannerFinished()
		{
			Navigation.PopAsync();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}
	}
}
