/*
 * The side menu for the event shell. Menu items carry a target page type and optional arguments;
 * tapping one builds that page by reflection and installs it in a fresh NavigationPage. Logging
 * out asks first and clears the stored session. Tapping the profile checks camera and storage
 * permissions, takes a front-camera photo, resizes it and posts it through ParticipantDAO with
 * this page as listener. OnDetailRetrieved then reloads the picture without the cache.
 */
using System;
using System.Threading.Tasks;
using Norvezo.DAO;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Services;

using FFImageLoading.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Norvezo.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterView : ContentPage, IAsyncDataListener<Participant> {
		
		public MasterView() {
			InitializeComponent ();
			BindingContext = new MasterViewModel ();
			var circleImage = new CircleImage();
			var circ = new FFImageLoading.Transformations.CircleTransformation();
		}
		
		protected override void OnDisappearing() {
			base.OnDisappearing();
			((MasterViewModel) this.BindingContext).Unsubscribe();
		}
		
		/// <summary>
		/// Tapping the current page's type only closes the menu, except DetailContentWebView, which
		/// is always rebuilt. Items with no target expand or collapse their group.
		/// </summary>
		async void OnItemTapped( object sender, ItemTappedEventArgs e ) {
			var item = (MenuItem) e.Item;
			if(item.Target != App.CurrentPage.GetType() || item.Target == typeof(Views.DetailContentWebView)) {
				if (item.Target == null) {
					((MasterViewModel) this.BindingContext).CollapseExpand(item);
				}
				else {
				Page page;
				if(item.Args == null)
					page = (Page) Activator.CreateInstance( item.Target);
				else
					page = (Page) Activator.CreateInstance( item.Target, item.Args);
				
				// Cancelling returns with the menu unchanged; confirming sets the participant to
				// -1 and the token to empty before navigating.
				if(page is LoginView) {
					var confirmed = await DisplayAlert("Sair","Deseja encerrar sua sessão?","Sim","Não");
					if(!confirmed)
						return;
					else {
						Settings.CurrentParticipant = -1;
						Settings.SessionToken = string.Empty;
					}
				}
				App.CurrentPage = page;
				App.AppNavigation = new NavigationPage(page);
				// The event list and login replace the whole main page and drop the menu shell;
				// other pages become the Detail of the current MasterDetailPage and close the
				// menu.
				if(page is EventListView || page is LoginView){
					Application.Current.MainPage = App.AppNavigation;
				} else {
					((MasterDetailPage) Application.Current.MainPage).Detail = App.AppNavigation;
					((MasterDetailPage) Application.Current.MainPage).IsPresented = false;
				}
			} 
			} else 
				((MasterDetailPage) Application.Current.MainPage).IsPresented = false;
		}

		async void Handle_ProfileTappedAsync(object sender, EventArgs e) {
			await CheckPermissionsAndCallCamera();
		}
		
		/// <summary>
		/// A null file gives an empty path; otherwise the platform IImageServices resizes the photo
		/// with 300 by 300 and returns the path to upload.
		/// </summary>
		private string ResizeImage(MediaFile file) {
			if(file == null)
				return string.Empty;
			
			return DependencyService.Get<IImageServices>().ResizeImage(file.Path, 300, 300);
		}

		/// <summary>
		/// Asks for both permissions only if either is missing, and opens the camera only if both
		/// are granted afterwards.
		/// </summary>
		private async Task CheckPermissionsAndCallCamera () {
			var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
			var storage = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
			
			if(camera != PermissionStatus.Granted || storage != PermissionStatus.Granted) {
				var permissions = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera , Permission.Storage});
				camera = permissions[ Permission.Camera ];
				storage = permissions[ Permission.Storage ];

				if (camera == PermissionStatus.Granted && storage == PermissionStatus.Granted)
					CallCamera();
			}
			else
				CallCamera();
			
		}

		private async Task CallCamera () {
			await CrossMedia.Current.Initialize();
			MediaFile file = null;
			try {

				await CrossMedia.Current.Initialize();

				// Ticks in the name keep each saved avatar distinct.
				file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions {
					DefaultCamera = CameraDevice.Front,
					SaveToAlbum = true,
					Name = "avatar"+DateTime.Now.Ticks+ ".png"
				});

				// A cancelled capture returns null; the finally block still runs with nothing to
				// dispose.
				if (file == null) return;

				string path = ResizeImage( file );
				var participantDao = new ParticipantDAO(this);
				await participantDao.PostNewProfilePicture(path);
			} catch (Exception e) {
				Console.WriteLine(e.Message);			
				await DisplayAlert("Erro", "Não foi possível atualizar sua foto.", "OK");
			} finally {
				file?.Dispose();
			}
	
		}

		public void OnDataRetrieved(System.Collections.Generic.IEnumerable<Participant> data) {
			
		}

		/// <summary>
		/// Clears every FFImageLoading cache entry for the URL, then loads it with a random query
		/// string so the new photo is fetched; a null detail is ignored.
		/// </summary>
		public void OnDetailRetrieved(Participant detail) {
			if(detail != null) {
				CachedImage.InvalidateCache(ImageSource.FromUri(new Uri(detail.ProfilePictureUrl)) , FFImageLoading.Cache.CacheType.All , false);
				_profilePic.Source = ImageSource.FromUri(new Uri(detail.ProfilePictureUrl + "?nocache=" + Guid.NewGuid()));
			}
		}	
}
}
