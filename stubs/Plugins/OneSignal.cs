// Stand-in for the Com.OneSignal package (push notifications): records what the app sends instead of
// talking to OneSignal.
using System.Collections.Generic;

namespace Com.OneSignal
{
    public class OneSignal
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, string> tags = new Dictionary<string, string>();

        public static OneSignal Current { get; } = new OneSignal();

        /// <summary>
        /// The app id passed to StartInit, and whether EndInit ran.
        /// </summary>
        public string AppId { get; private set; }

        public bool Initialized { get; private set; }

        public bool RegisteredForPushNotifications { get; private set; }

        /// <summary>
        /// A copy of the tags sent so far.
        /// </summary>
        public IReadOnlyDictionary<string, string> Tags
        {
            get
            {
                lock (sync)
                {
                    return new Dictionary<string, string>(tags);
                }
            }
        }

        public Builder StartInit(string appId)
        {
            AppId = appId;
            return new Builder(this);
        }

        public void RegisterForPushNotifications()
        {
            RegisteredForPushNotifications = true;
        }

        public void SendTag(string key, string value)
        {
            lock (sync)
            {
                tags[key] = value;
            }
        }

        public class Builder
        {
            private readonly OneSignal owner;

            internal Builder(OneSignal owner)
            {
                this.owner = owner;
            }

            public void EndInit()
            {
                owner.Initialized = true;
            }
        }
    }
}
