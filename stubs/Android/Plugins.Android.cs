// Stand-in for the Android halves of the plugins MainActivity starts: Plugin.CurrentActivity,
// Plugin.Permissions (its Android result hook), FFImageLoading.Forms.Platform,
// CarouselView.FormsPlugin.Android, ZXing.Net.Mobile.Forms.Android and XLabs.Platform.Droid
// (AndroidDevice). Nothing here draws: the inits only record that they ran.
using System;
using XLabs.Platform.Services;

namespace Plugin.CurrentActivity
{
    public class CurrentActivityImplementation
    {
        public Android.App.Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        // Every permission is granted here, so a result only ever confirms it.
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            IsInitialized = true;
        }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }
    }
}

namespace XLabs.Platform.Device
{
    public class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();

        public INetwork Network { get; } = new AndroidNetwork();
    }

    // This machine counts as a phone on Wi-Fi that stays reachable.
    public class AndroidNetwork : INetwork
    {
        public event Action<NetworkStatus> ReachabilityChanged;

        public NetworkStatus InternetConnectionStatus()
        {
            return NetworkStatus.ReachableViaWiFiNetwork;
        }
    }
}
