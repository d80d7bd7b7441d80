/*
 * Starts the Android side of the app. The activity sets up the Forms runtime and its plugins,
 * registers device and network services with the resolver if none is set yet, starts Firebase and
 * loads the shared App with an event id taken from the launch intent's action. The Firebase
 * instance-id calls run on a background task, and any exception they throw is only written to the
 * console. The application class subscribes to its own activity lifecycle callbacks so that the
 * current-activity plugin follows the activity most recently created, started or resumed.
 */
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using FFImageLoading.Forms.Platform;
using Firebase;
using Firebase.Iid;
using Plugin.CurrentActivity;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppLinks;
using CarouselView.FormsPlugin.Android;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;

namespace Norvezo.Droid
{
    /// <summary>
    /// Because the activity declares that it handles screen size and orientation changes itself,
    /// rotation does not recreate it or the Forms app inside it; the screen is also fixed to
    /// portrait.
    /// </summary>
    [Activity(Label = "Norvezo.ralbenia", Icon = "@mipmap/ic_launcher", Theme = "@style/MyTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			// The static Instance is set before anything else so that code run from the rest of
			// OnCreate can reach it; each new creation overwrites it.
			Instance = this;
            // These layouts must be assigned before base.OnCreate, because the AppCompat Forms
            // activity inflates the tab bar and toolbar from them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(bundle);

			Forms.Init(this, bundle);
            CarouselViewRenderer.Init();
            CachedImageRenderer.Init(true);
			// The resolver is process-wide, so this guard keeps a recreated activity from building
			// and setting a second container.
			if (!Resolver.IsSet)
			{
				var container = new SimpleContainer();
				container.Register<IDevice>(t => AndroidDevice.CurrentDevice);
				// INetwork is resolved through IDevice, so it always yields the network of the
				// same current device.
				container.Register<INetwork>(t => t.Resolve<IDevice>().Network);
				Resolver.SetResolver(container.GetResolver());
			}
		    ZXing.Net.Mobile.Forms.Android.Platform.Init();
			AndroidAppLinks.Init(this);
			FirebaseApp.InitializeApp(this);


            // The token work is kept off the startup path, and its failures are caught and only
            // printed.
            Task.Run(() =>
            {
				try
				{
					FirebaseInstanceId instanceId = FirebaseInstanceId.Instance;
					instanceId.DeleteInstanceId();
					string refreshedToken = instanceId.Token;
					string fcmToken = instanceId.GetToken("YOUR_FIREBASE_SENDER_ID", Firebase.Messaging.FirebaseMessaging.InstanceIdScope);
				}
				catch (System.Exception e)
				{
					System.Console.Write(e.Message);
				}
			});

			// Each downloaded file's local path is built from the value of its "name" header.
			CrossDownloadManager.Current.PathNameForDownloadedFile = (file) => BeldaDex.Droid.DeviceServices.DownloadedPath(file.Headers["name"]);

            string eventId = null;

            // The launcher's MAIN action carries no event; any other action is an event id.
            if (Intent.Action != null && Intent.Action != Intent.ActionMain)
            {
                eventId = Intent.Action;
            }

			// The launch intent's event id, if any, is handed to the shared app.
			LoadApplication(new App(eventId: eventId));
		}

		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			// Permission results are passed to the permissions plugin so that its pending requests
			// can complete; the base class is not called.
			PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

        public static Android.App.Activity Instance { get; set; }

        protected override void OnNewIntent(Intent intent)
        {
            // Replacing Intent makes later reads of it see the newest intent, but OnCreate does
            // not run again, so the event id is not re-read here.
            this.Intent = intent;
            base.OnNewIntent(intent);
        }
    }

	[Application]
    public class MainApplication : Android.App.Application, Android.App.Application.IActivityLifecycleCallbacks
	{
		public MainApplication(System.IntPtr handle, JniHandleOwnership transer)
		: base(handle, transer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			// The application registers itself, which routes every activity's lifecycle events to
			// the methods below.
			RegisterActivityLifecycleCallbacks(this);
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
			UnregisterActivityLifecycleCallbacks(this);
		}

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
			// Created, started and resumed all update the plugin, so a returning activity becomes
			// current again without being recreated.
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityDestroyed(Activity activity)
        {
            
        }

		public void OnActivityPaused(Activity activity)
        {
            
        }

		public void OnActivityResumed(Activity activity)
        {
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
            
        }

		public void OnActivityStarted(Activity activity)
        {
			CrossCurrentActivity.Current.Activity = activity;
		}

		public void OnActivityStopped(Activity activity)
        {
           
        }
    }
}
