/*
 * Static page that only loads its XAML, with no view model or logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SocialNetworksView : ContentPage
	{
		public SocialNetworksView()
		{
			InitializeComponent();
		}
	}
}
