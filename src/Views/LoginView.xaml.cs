/*
 * Sets up the login page with iOS large titles and safe-area insets, and binds it to a
 * LoginViewModel. While the page is visible, a LoginViewModel ERROR message shows a
 * connection-error alert.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Norvezo.ViewModel;

namespace Norvezo.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginView : ContentPage {
		public LoginView () {
			InitializeComponent ();
			// These settings go on the shared App.AppNavigation and also on this page; outside iOS
			// they have no effect.
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.
								  SetPrefersLargeTitles(
										 App.AppNavigation.On
																  <Xamarin.Forms.PlatformConfiguration.iOS> (),
										 true);
			  Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetLargeTitleDisplay(App.AppNavigation.On
																  <Xamarin.Forms.PlatformConfiguration.iOS>(), Xamarin.Forms.PlatformConfiguration.iOSSpecific.LargeTitleDisplayMode.Always);
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetLargeTitleDisplay(this.On
																  <Xamarin.Forms.PlatformConfiguration.iOS> (), Xamarin.Forms.PlatformConfiguration.iOSSpecific.LargeTitleDisplayMode.Always);
            this.BindingContext = new LoginViewModel();
		}

		protected override void OnAppearing() {
			base.OnAppearing();

			// The subscription is removed in OnDisappearing, so alerts only show while the page is
			// on screen.
			MessagingCenter.Subscribe<LoginViewModel> (this, LoginViewModel.ERROR, (sender) => {
				DisplayAlert ("Erro", "Não foi possível completar a solicitação.\nVerifique sua conexão.", "OK");
			});
		}

		protected override void OnDisappearing() {
			base.OnDisappearing ();
			MessagingCenter.Unsubscribe<LoginViewModel> (this, LoginViewModel.ERROR);
		}
	}
}
