// Stand-in for Xamarin.Firebase.Common, Xamarin.Firebase.Iid and Xamarin.Firebase.Messaging: the
// app and its instance id are kept here and nothing is sent anywhere; tokens are made up locally.
// A new token starts the app's token service, as Firebase does on the phone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase
{
    public class FirebaseApp
    {
        FirebaseApp(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }

        public static FirebaseApp Instance { get; private set; }

        public static FirebaseApp InitializeApp(Android.Content.Context context)
        {
            Instance = new FirebaseApp(context);
            return Instance;
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public const string InstanceIdScope = "FCM";
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        static readonly FirebaseInstanceId s_instance = new FirebaseInstanceId();

        readonly object _gate = new object();
        readonly Dictionary<string, string> _scopedTokens = new Dictionary<string, string>();
        string _id;
        string _token;

        public static FirebaseInstanceId Instance => s_instance;

        // The instance id of this install; a new one is made after DeleteInstanceId.
        public string Id
        {
            get
            {
                lock (_gate)
                {
                    return _id ?? (_id = Guid.NewGuid().ToString("N").Substring(0, 11));
                }
            }
        }

        public string Token
        {
            get
            {
                string token;
                lock (_gate)
                {
                    if (_token != null)
                    {
                        return _token;
                    }

                    token = _token = Id + ":local-" + Guid.NewGuid().ToString("N");
                }

                StartTokenService();
                return token;
            }
        }

        // Firebase tells the app of a new token by starting its service that filters
        // com.google.firebase.INSTANCE_ID_EVENT, found as Android finds it in the manifest: by the
        // [Service] and [IntentFilter] attributes of the app's classes. It runs off the main thread.
        static void StartTokenService()
        {
            var service = Android.App.Application.Context?.GetType().Assembly.GetTypes().FirstOrDefault(type =>
                typeof(FirebaseInstanceIdService).IsAssignableFrom(type)
                && type.IsDefined(typeof(Android.App.ServiceAttribute), false)
                && type.GetCustomAttributes(typeof(Android.App.IntentFilterAttribute), false).Cast<Android.App.IntentFilterAttribute>()
                    .Any(filter => filter.Actions.Contains("com.google.firebase.INSTANCE_ID_EVENT")));
            if (service != null)
            {
                Task.Run(() => ((FirebaseInstanceIdService)Activator.CreateInstance(service)).OnTokenRefresh());
            }
        }

        public string GetToken(string authorizedEntity, string scope)
        {
            lock (_gate)
            {
                var key = authorizedEntity + "|" + scope;
                if (!_scopedTokens.TryGetValue(key, out var token))
                {
                    token = Id + ":" + scope + "-" + Guid.NewGuid().ToString("N");
                    _scopedTokens[key] = token;
                }

                return token;
            }
        }

        public void DeleteInstanceId()
        {
            lock (_gate)
            {
                _id = null;
                _token = null;
                _scopedTokens.Clear();
            }
        }
    }

    // Firebase starts the app's service of this kind when the token changes.
    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}
