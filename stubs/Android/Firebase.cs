// Stand-in for Xamarin.Firebase.Common, Xamarin.Firebase.Iid and Xamarin.Firebase.Messaging: the
// app and its instance id are kept here and nothing is sent anywhere; tokens are made up locally.
using System;
using System.Collections.Generic;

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
                lock (_gate)
                {
                    return _token ?? (_token = Id + ":local-" + Guid.NewGuid().ToString("N"));
                }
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

    // Android starts a service of this kind when the token changes; here nothing starts it by
    // itself, a caller can call OnTokenRefresh.
    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}
