/*
 * Keeps a session token, an FCM token and the ids of the current event and participant in the
 * platform key/value store through Plugin.Settings. Each property reads or writes straight through
 * to the store on every access, with no caching, so values persist between runs. Reads of a key
 * that was never written return the defaults declared below.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Norvezo.Helper
{
    public static class Settings
    {
        const string SessionTokenKey = "sessionToken";
        const string FcmTokenKey = "fcmToken";
        const string CurrentEventKey = "currentEvent";
        const string CurrentParticipantKey = "currentParticipant";

        static readonly string SessionTokenDefault = string.Empty;
        static readonly string FcmTokenDefault = string.Empty;
        /// <summary>
        /// A getter returns -1 for CurrentEvent or CurrentParticipant until an id has been stored.
        /// </summary>
        static readonly int CurrentEventDefault = -1;
        static readonly int CurrentParticipantDefault = -1;

        #region Setting Constants
        /// <summary>
        /// CrossSettings.Current is read again on every access, not held in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        public static string SessionToken
        {
            get => AppSettings.GetValueOrDefault(SessionTokenKey, SessionTokenDefault);
            set => AppSettings.AddOrUpdateValue(SessionTokenKey, value);
        }

        public static string FcmToken
        {
            get => AppSettings.GetValueOrDefault(FcmTokenKey, FcmTokenDefault);
            set => AppSettings.AddOrUpdateValue(FcmTokenKey, value);
        }

        public static int CurrentEvent
        {
            get => AppSettings.GetValueOrDefault(CurrentEventKey, CurrentEventDefault);
            set => AppSettings.AddOrUpdateValue(CurrentEventKey, value);
        }

        public static int CurrentParticipant
        {
            get => AppSettings.GetValueOrDefault(CurrentParticipantKey, CurrentParticipantDefault);
            set => AppSettings.AddOrUpdateValue(CurrentParticipantKey, value);
        }

        #endregion

    }
}
