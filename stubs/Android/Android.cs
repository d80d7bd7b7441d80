// Stand-in for Android itself (Mono.Android): the Android.* and Java.IO types that src/Droid and
// src/BeldaDex/Droid call. A context's folders are real folders under <home>/Android; starting an
// activity prints what would open.
using System;
using System.Collections.Generic;
using System.IO;
using Norvezo.Droid;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        // The ids in Resource.Designer.cs are already the final ones: nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value)
        {
            _values[key] = value;
        }

        public string GetString(string key)
        {
            return _values.TryGetValue(key, out var value) ? value as string : null;
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.Error.WriteLine("D/" + tag + ": " + msg);
            // Android's Log.d returns the number of bytes written and goes to logcat; this stub
            // writes to standard error and returns 0, as Log.e below does.
            return 0;
        }

        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine("E/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _text;

        Uri(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The text is kept as given and never parsed, so even a null string is accepted, where
        /// Android's Uri.parse throws on null.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        // The file on this machine that a content:// uri given by FileProvider stands for.
        public string LocalPath { get; internal set; }

        public override string ToString()
        {
            return _text;
        }
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// Path.GetFullPath drops . and .. segments, which Java's getAbsolutePath keeps; in Java
        /// only getCanonicalPath removes them.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists()
        {
            return System.IO.File.Exists(Path) || Directory.Exists(Path);
        }

        public override string ToString()
        {
            return Path;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        ClearWhenTaskReset = 524288,
        NewTask = 268435456,
    }

    public class Context
    {
        public const string ClipboardService = "clipboard";

        ClipboardManager _clipboard;

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;

        public virtual object GetSystemService(string name)
        {
            if (name == ClipboardService)
            {
                var app = Android.App.Application.Context;
                if (app != null && app != this)
                {
                    return app.GetSystemService(name);
                }

                return _clipboard ?? (_clipboard = new ClipboardManager());
            }

            // Every name but the clipboard gives null here, where Android returns the matching
            // system service.
            return null;
        }

        // <home>/Android/files/<type>, made on first use, as the app's external files folder.
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var path = Path.Combine(AndroidHome.Folder, "files");
            if (!string.IsNullOrEmpty(type))
            {
                path = Path.Combine(path, type);
            }

            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        // Nothing opens on this machine: the launcher prints what would.
        public virtual void StartActivity(Intent intent)
        {
            // Intent flags are not checked, and no ActivityNotFoundException is thrown when
            // nothing would handle the intent, as Android throws.
            Launcher.ReportOpened(intent.Describe());
        }
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        public string Type { get; private set; }

        public Android.Net.Uri Data { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            // Android's setType also clears any data set before it; this stub leaves Data as it
            // is.
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return _extras.TryGetValue(name, out var value) ? value as string : null;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser._extras[ExtraIntent] = target;
            chooser._extras[ExtraTitle] = title;
            return chooser;
        }

        // One line saying what the phone would open for this intent.
        internal string Describe()
        {
            if (Action == ActionChooser && _extras.TryGetValue(ExtraIntent, out var inner) && inner is Intent target)
            {
                return target.Describe();
            }

            if (Action == ActionSend)
            {
                return "SHARE: " + GetStringExtra(ExtraText);
            }

            if (Action == ActionView)
            {
                var line = "VIEW: " + Data + " " + Type;
                if (Data?.LocalPath != null)
                {
                    line += " (" + Data.LocalPath + ")";
                }

                return line;
            }

            return "INTENT: " + Action + " " + Data + " " + Type;
        }
    }

    public class ClipData
    {
        ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }

        public string Text { get; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    // What the app puts in the clipboard is printed, as what it opens is.
    public class ClipboardManager
    {
        ClipData _primaryClip;

        public ClipData PrimaryClip
        {
            get => _primaryClip;
            set
            {
                _primaryClip = value;
                Launcher.ReportOpened("COPY: " + value);
            }
        }
    }
}

namespace Android.Content.Res
{
}

namespace Android.Views
{
}

namespace Android.Widget
{
}

namespace Android.Media
{
}

namespace Android.Support.V4.App
{
}

namespace Android.Support.V4.View
{
}

namespace Android.Support.V7.App
{
}

namespace Android.Support.V4.Content
{
    public static class FileProvider
    {
        // content://<authority>/<path under the external files folder>, as res/xml/file_paths.xml
        // shares that folder (external-files-path "Download").
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            var root = context.GetExternalFilesDir(null).AbsolutePath;
            var relative = Path.GetRelativePath(root, file.AbsolutePath).Replace(Path.DirectorySeparatorChar, '/');
            if (relative.StartsWith("..", StringComparison.Ordinal))
            {
                throw new ArgumentException("Failed to find configured root that contains " + file.AbsolutePath);
            }

            // Path segments are joined unencoded, while FileProvider percent-encodes them, so a
            // file name with spaces gives a different uri string here.
            var uri = Android.Net.Uri.Parse("content://" + authority + "/" + relative);
            uri.LocalPath = file.AbsolutePath;
            return uri;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            ToArgb = argb;
        }

        public int ToArgb { get; }

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color((alpha << 24) | (red << 16) | (green << 8) | blue);
        }
    }
}

namespace Android.Support.CustomTabs
{
    public class CustomTabsSession
    {
    }

    public class CustomTabsIntent
    {
        public class Builder
        {
            public Builder(CustomTabsSession session)
            {
            }

            /// <summary>
            /// The toolbar colour, url bar hiding and title setters ignore their arguments, so
            /// Build gives a CustomTabsIntent with none of them set.
            /// </summary>
            public Builder SetToolbarColor(int color)
            {
                return this;
            }

            public Builder SetToolbarColor(Android.Graphics.Color color)
            {
                return this;
            }

            public Builder EnableUrlBarHiding()
            {
                return this;
            }

            public Builder SetShowTitle(bool showTitle)
            {
                return this;
            }

            public CustomTabsIntent Build()
            {
                return new CustomTabsIntent();
            }
        }
    }

    public class CustomTabsActivityManager
    {
        public CustomTabsActivityManager(Android.App.Activity activity)
        {
        }

        public CustomTabsSession Session { get; } = new CustomTabsSession();

        public event EventHandler CustomTabsServiceConnected;

        // No browser service here: it counts as connected at once.
        public bool BindService(string packageName)
        {
            CustomTabsServiceConnected?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public void LaunchUrl(string url, CustomTabsIntent customTabsIntent)
        {
            // The CustomTabsIntent is ignored; only the url is printed, with no toolbar or title
            // as a browser tab would show.
            Launcher.ReportOpened("OPEN " + url);
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;
    using Android.Runtime;

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Service : Context
    {
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        // As on Android, the application's lifecycle callbacks hear of the activity from here.
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        // What Android calls; the launcher goes through these.
        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        internal void PerformStart()
        {
            OnStartCore();
        }

        /// <summary>
        /// Only lifecycle callbacks hear of the resume: this Activity has no OnResume for a
        /// subclass to override, unlike Android's.
        /// </summary>
        internal void PerformResume()
        {
            Dispatch(c => c.OnActivityResumed(this));
        }

        internal virtual void OnStartCore()
        {
            Dispatch(c => c.OnActivityStarted(this));
        }

        void Dispatch(Action<Application.IActivityLifecycleCallbacks> call)
        {
            if (Application.Context is Application application)
            {
                foreach (var callback in application.LifecycleCallbacks)
                {
                    call(callback);
                }
            }
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }
    }

    public class Application : Context
    {
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
            Context = this;
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
            : this()
        {
        }

        public static Context Context { get; private set; }

        public override Context ApplicationContext => this;

        internal IReadOnlyList<IActivityLifecycleCallbacks> LifecycleCallbacks
        {
            get
            {
                lock (_callbacks)
                {
                    return _callbacks.ToArray();
                }
            }
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_callbacks)
            {
                _callbacks.Add(callback);
            }
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_callbacks)
            {
                _callbacks.Remove(callback);
            }
        }
    }
}

namespace Norvezo.Droid
{
    // The app's home: $NORVEZO_HOME, else ~/.norvezo. Its own files folder (the personal folder)
    // is the home; the stand-in keeps the phone's other files under <home>/Android.
    internal static class AndroidHome
    {
        public static string Home
        {
            get
            {
                var home = System.Environment.GetEnvironmentVariable("NORVEZO_HOME");
                if (string.IsNullOrEmpty(home))
                {
                    home = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".norvezo");
                }

                return Path.GetFullPath(home);
            }
        }

        public static string Folder => Path.Combine(Home, "Android");

        // Makes the home the folder that .NET gives as the personal folder (on Linux, the XDG
        // documents folder), as Android gives an app its own files folder.
        public static void UseAsPersonalFolder()
        {
            Directory.CreateDirectory(Home);
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Home);
        }
    }
}
