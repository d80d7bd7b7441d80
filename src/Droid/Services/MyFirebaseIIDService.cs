/*
 * Handles Firebase instance-ID token refresh on Android. It stores the new token in settings, then
 * registers it with the server together with the session token and the platform name.
 */
using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;

using Firebase.Iid;

using Math = System.Math;

namespace Norvezo.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "MyFirebaseIIDService";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;

            // The token is saved before the server call, so it is still in settings if
            // registration throws; the call below reads it back from there.
            Helper.Settings.FcmToken = refreshedToken;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);

            //send the token to server
            try
            {
                var deviceDao = new DAO.DeviceDAO();
                deviceDao.RegisterDevice(Helper.Settings.SessionToken, Helper.Settings.FcmToken, "Android");
            }
            catch (Exception e)
            {
                Console.Write(e);
            }

        }
    }
}
