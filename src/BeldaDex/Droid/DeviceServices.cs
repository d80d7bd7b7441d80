/*
 * Android implementation of IDeviceServices, registered with the Xamarin.Forms DependencyService
 * by the assembly attribute. It copies text to the clipboard, opens the system share chooser,
 * builds geo: URIs for maps, opens a URL in a custom tab, and writes error logs. Downloaded files
 * live in the app's external Downloads folder. DownloadedPath maps a name to a path there, and
 * FileExists and PreviewFile both go through it. PreviewFile exposes the file through a
 * FileProvider, with a MIME type chosen from its extension.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System.IO;
using System.Linq;
using Norvezo.Services;
using Norvezo.Helper;
using Norvezo.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(BeldaDex.Droid.DeviceServices))]
namespace BeldaDex.Droid
{
    public class DeviceServices : IDeviceServices
    {
        public DeviceServices()
        {
        }

        public void CopyToClipboard(string text)
        {
            // Null or empty text leaves the clipboard unchanged.
            if(!string.IsNullOrEmpty(text))
            {
                var clipboard = (Android.Content.ClipboardManager)Xamarin.Forms.Forms.Context.GetSystemService(Android.Content.Context.ClipboardService);
                // The first argument is only the clip's label; the text is what gets copied.
                var clipData = ClipData.NewPlainText("xxx_title", text);
                clipboard.PrimaryClip = clipData;
            }
        }

        public void DismissKeyboard()
        {
            
        }

        public void DoShare(string content)
        {
            if(!string.IsNullOrEmpty(content))
            {
                Intent sendIntent = new Intent();
                sendIntent.SetAction(Intent.ActionSend);
                sendIntent.SetType("text/plain");
                sendIntent.PutExtra(Intent.ExtraText, content);
                Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(sendIntent, "Escolha um App"));
            }
        }

        public bool FileExists(string name)
        {
            // Null or empty names are reported missing without touching the file system.
            if(string.IsNullOrEmpty(name))
            {
                return false;
            }

            return File.Exists(DownloadedPath(name));

        }

        // Where a download of this name is saved (MainActivity's PathNameForDownloadedFile) and
        // looked for.
        internal static string DownloadedPath(string name)
        {
            // The folder is normalized with GetFullPath so the prefix test below compares paths in
            // the same form.
            var directory = Path.GetFullPath(global::Android.App.Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath);
            var path = Path.GetFullPath(Path.Combine(directory, name));
            // If the combined path leaves the folder, as with a name like "../x.pdf" or an
            // absolute path, only the file name is kept, so "../x.pdf" becomes x.pdf inside
            // Downloads. The trailing separator stops a sibling folder such as "DownloadsOld" from
            // passing as inside.
            if (!path.StartsWith(directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
            {
                path = Path.Combine(directory, Path.GetFileName(name));
            }

            return path;
        }

        public string MapAction(string address)
        {
            // The address is inserted as given; the 0,0 point with a q query asks the maps app to
            // search for it.
            return string.Format("geo:0,0?q={0}", address);
        }

        public bool PreviewFile(string name)
        {
            var file = DownloadedPath(name);
            var fileUri = Android.Support.V4.Content.FileProvider.GetUriForFile(global::Android.App.Application.Context, "com.galdalor.beldadex.fileprovider", new Java.IO.File(file));
            string mimeType = "";
            string extension = Path.GetExtension(file);

            switch (extension.ToLower())
            {
                case ".doc":
                case ".docx":
                    mimeType = "application/msword";
                    break;
                case ".pdf":
                    mimeType = "application/pdf";
                    break;
                case ".xls":
                case ".xlsx":
                    mimeType = "application/vnd.ms-excel";
                    break;
                case ".jpg":
                case ".jpeg":
                    mimeType = "image/jpeg";
                    break;
                case ".png":
                    mimeType = "image/png";
                    break;
                default:
                    mimeType = "*/*";
                    break;
            }

            Intent viewIntent = new Intent(Intent.ActionView).SetDataAndType(fileUri, mimeType);

            // NewTask is required when starting an activity from the application context;
            // GrantReadUriPermission lets the viewer read the content URI.
            viewIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset | ActivityFlags.GrantReadUriPermission);

            // StartActivity throws when no app can handle the intent, and that is reported as
            // false.
            try
            {
                global::Android.App.Application.Context.StartActivity(viewIntent);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public void PrintLog(string output)
        {
            Android.Util.Log.Error("TELRIREL ERROR", output);
        }

        public void loadCustomTab(string url)
        {
            // Binds to the custom tabs service through MainActivity.Instance. The URL is launched
            // only after the connection event fires.
            var manager = new Android.Support.CustomTabs.CustomTabsActivityManager(MainActivity.Instance);

            var builder = new Android.Support.CustomTabs.CustomTabsIntent.Builder(manager.Session);
            // The toolbar is opaque dark grey: alpha 255, RGB 51, 51, 51.
            builder.SetToolbarColor(Android.Graphics.Color.Argb(255, 51, 51, 51));
            builder.EnableUrlBarHiding();
            builder.SetShowTitle(false);
            var intent = builder.Build();

            manager.CustomTabsServiceConnected += (sender, e) =>
            {
                manager.LaunchUrl(url, intent);
            };

            manager.BindService(null);
        }
    }
}
