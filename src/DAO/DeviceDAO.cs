/*
 * Registers the device's token with the service on a background task; it returns at once and never
 * sees the outcome.
 */
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;

namespace Norvezo.DAO
{
    public class DeviceDAO : BaseDAO
    {
        public void RegisterDevice(string sessionToken, string fcmToken, string platform)
        {
            var api = new TelrirelApiRest();
            Task.Run(() => api.RegisterDevice(sessionToken, fcmToken, platform));
        }
    }
}
