// Stand-in for Xamarin.Forms.Platform.Android (FormsAppCompatActivity, Forms.Init, Forms.Context)
// and Xamarin.Forms.AppLinks (AndroidAppLinks): instead of renderers, Forms.Init installs headless
// platform services whose main thread is the launcher's one UI thread, and LoadApplication hands
// the application to the text screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Norvezo.Droid;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        // The activity that called Init, as Xamarin.Forms on Android keeps it.
        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            UiLoop.EnsureStarted();
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResourcesProvider>();
            IsInitialized = true;
        }
    }

    // The main thread is the launcher's UI thread; timers post there; what would open on the phone
    // is printed.
    internal class HeadlessPlatformServices : IPlatformServices
    {
        static readonly HttpClient s_http = new HttpClient();

        public bool IsInvokeRequired => !UiLoop.EnsureStarted().IsUiThread;

        /// <summary>
        /// Always light, where the Android platform follows the phone's dark theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            UiLoop.EnsureStarted().Post(action);
        }

        public Ticker CreateTicker()
        {
            return new HeadlessTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return string.Concat(bytes.Select(b => b.ToString("x2")));
            }
        }

        public string GetMD5Hash(string input)
        {
            return GetHash(input);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await s_http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage(Path.Combine(AndroidHome.Folder, "isolated"));
        }

        public void OpenUriAction(Uri uri)
        {
            Launcher.ReportOpened("OPEN " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                UiLoop.EnsureStarted().Post(() =>
                {
                    if (callback())
                    {
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    }
                    else
                    {
                        timer.Dispose();
                    }
                });
            }, null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            Launcher.RequestQuit();
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 100 by 20 whatever the constraints, where Android measures the
            // native view.
            return new SizeRequest(new Size(100, 20));
        }
    }

    // Animation frames every 16 ms, run on the UI thread.
    internal class HeadlessTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer()
        {
            _timer?.Dispose();
            // Frames come from a timer that posts to the UI loop every 16 ms, not from Android's
            // animator frames, so while the UI thread is busy the posted frames queue up.
            _timer = new Timer(_ => UiLoop.EnsureStarted().Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    // A phone of 360x640 dp at 3x.
    internal class HeadlessDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed whatever the screen, where Android reads them from the display
        /// metrics, so rotating changes nothing here.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    // The system styles that DynamicResource can name (Device.Styles).
    internal class HeadlessSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = Device.Styles.TitleStyle,
                [Device.Styles.SubtitleStyleKey] = Device.Styles.SubtitleStyle,
                [Device.Styles.BodyStyleKey] = Device.Styles.BodyStyle,
                [Device.Styles.CaptionStyleKey] = Device.Styles.CaptionStyle,
                [Device.Styles.ListItemTextStyleKey] = Device.Styles.ListItemTextStyle,
                [Device.Styles.ListItemDetailTextStyleKey] = Device.Styles.ListItemDetailTextStyle,
            };
        }
    }

    // The application's isolated store as a plain folder.
    internal class FolderStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public FolderStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path)
        {
            return Path.Combine(_root, path);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;

        // Layout ids the activity would inflate for tabs and the toolbar.
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        internal Application FormsApplication => _application;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        // A VIEW intent with data is a link the app is asked to open, as Xamarin.Forms hands it on.
        protected override void OnNewIntent(global::Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent?.Action == global::Android.Content.Intent.ActionView && intent.Data != null)
            {
                _application?.SendOnAppLinkRequestReceived(new Uri(intent.Data.ToString()));
            }
        }

        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            Application.SetCurrentApplication(application);
            application.SetAppIndexingProvider(new AndroidAppIndexProvider());
            _application = application;
            Launcher.ApplicationLoaded(this, application);
        }

        internal override void OnStartCore()
        {
            base.OnStartCore();
            _application?.SendStart();
        }
    }

    // Gives Application.AppLinks the IAppLinks that AndroidAppLinks.Init registered.
    internal class AndroidAppIndexProvider : IAppIndexingProvider
    {
        public IAppLinks AppLinks => DependencyService.Get<IAppLinks>();
    }
}

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    // Keeps the links the app registers, as the phone's index would.
    public class AndroidAppLinks : IAppLinks
    {
        static readonly List<IAppLinkEntry> s_links = new List<IAppLinkEntry>();

        public static bool IsInitialized { get; private set; }

        public static IReadOnlyList<IAppLinkEntry> Links
        {
            get
            {
                lock (s_links)
                {
                    return s_links.ToArray();
                }
            }
        }

        public static void Init(global::Android.App.Activity activity)
        {
            DependencyService.RegisterSingleton<IAppLinks>(new AndroidAppLinks());
            IsInitialized = true;
        }

        public void RegisterLink(IAppLinkEntry appLink)
        {
            lock (s_links)
            {
                s_links.RemoveAll(l => l.AppLinkUri == appLink.AppLinkUri);
                s_links.Add(appLink);
            }
        }

        public void DeregisterLink(IAppLinkEntry appLink)
        {
            DeregisterLink(appLink.AppLinkUri);
        }

        public void DeregisterLink(Uri appLinkUri)
        {
            lock (s_links)
            {
                s_links.RemoveAll(l => l.AppLinkUri == appLinkUri);
            }
        }
    }
}
