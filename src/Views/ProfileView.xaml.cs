/*
 * Profile page that lets the signed-in user retake their avatar and sign out. Tapping the profile
 * checks camera and storage permissions, asking for them if needed, then takes a front-camera
 * photo, resizes it and posts it through ParticipantDAO, which reports back to this page as its
 * listener. When the updated participant arrives, the cached picture is dropped and the image is
 * reloaded. Signing out asks for confirmation on the main thread, resets the stored session and
 * replaces the app's root page with the login page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Norvezo.Model;
using Norvezo.ViewModel;
using System.IO;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Norvezo.Services;
using Newtonsoft.Json;
using Norvezo.DAO;
using Norvezo.Helper;
using FFImageLoading.Forms;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Norvezo.Views
{
    public partial class ProfileView : ContentPage, IAsyncDataListener<Participant>
    {
        public ProfileView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            this.BindingContext = new ProfileViewModel();

        }
        private async void Handle_ProfileTappedAsync(object sender, EventArgs e)
        {
            await CheckPermissionsAndCallCamera();
        }

        /// <summary>
        /// Returns an empty string for a missing file. Otherwise the platform image service resizes
        /// the photo to fit 300 by 300 and returns the string the upload sends.
        /// </summary>
        private string ResizeImage(MediaFile file)
        {
            if (file == null)
            {
                return string.Empty;
            }

            IImageServices imageServices = DependencyService.Get<IImageServices>();
            return imageServices.ResizeImage(file.Path, 300, 300);
        }

        /// <summary>
        /// Permissions are requested only when either one is not already granted; if the request
        /// leaves either one ungranted, the camera is not opened.
        /// </summary>
        private async Task CheckPermissionsAndCallCamera()
        {
            PermissionStatus cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            PermissionStatus storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var permissions = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = permissions[Permission.Camera];
                storageStatus = permissions[Permission.Storage];

                if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                {
                    CallCamera();
                }
            }
            else
            {
                CallCamera();
            }
        }


        private async Task CallCamera()
        {
            await CrossMedia.Current.Initialize();

            MediaFile file = null;

            try
            {
                await CrossMedia.Current.Initialize();

                // The tick count makes each shot's file name distinct.
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    DefaultCamera = CameraDevice.Front,
                    SaveToAlbum = true,
                    Name = "avatar" + DateTime.Now.Ticks + ".png",
                });

                // A cancelled capture yields a null file, so nothing is uploaded.
                if (file != null)
                {
                    string filePath = ResizeImage(file);
                    // The DAO gets this page as its listener, so the upload result comes back
                    // through OnDetailRetrieved.
                    ParticipantDAO dao = new ParticipantDAO(this);
                    dao.PostNewProfilePicture(filePath);
                }

                return;

            }
            catch (Exception e)
            {
                // Capture and upload failures are only written to the console.
                Console.WriteLine(e.Message);
            }



        }

        /// <summary>
        /// Required by the listener interface; lists of participants are ignored here.
        /// </summary>
        public void OnDataRetrieved(IEnumerable<Participant> data)
        {

        }

        public void OnDetailRetrieved(Participant detail)
        {
            if (detail != null)
            {
                // The address is evicted from every cache level and a random query string is
                // appended, so the loader fetches the picture again instead of reusing a cached
                // copy of the same address.
                CachedImage.InvalidateCache(ImageSource.FromUri(new Uri(detail.ProfilePictureUrl)), FFImageLoading.Cache.CacheType.All);
                img.Source = ImageSource.FromUri(new Uri(detail.ProfilePictureUrl + "?nocache=" + Guid.NewGuid()));

            }
        }

        private void Handle_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Handle_Clicked(object sender, EventArgs e)
        {
            // Runs on a worker thread, which hands ConfirmLogout to the main thread, where the
            // alert can be shown.
            Task.Run(async () => await logoutAsync());
        }

        private async Task logoutAsync()
        {
            try
            {
                Device.BeginInvokeOnMainThread(ConfirmLogout);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private async void ConfirmLogout()
        {
            bool confirm = await DisplayAlert("Sair", "Deseja encerrar sua sessão?", "Sim", "Não");
            if (!confirm)
            {
                return;
            }

            // The participant id is set to -1 and the token emptied before the root swap, which
            // drops the tabbed pages and their stacks in favour of a new login stack.
            Settings.CurrentParticipant = -1;
            Settings.SessionToken = string.Empty;

            App.AppNavigation = new NavigationPage(new LoginView());
            App.Current.MainPage = App.AppNavigation;
        }

    }
}
