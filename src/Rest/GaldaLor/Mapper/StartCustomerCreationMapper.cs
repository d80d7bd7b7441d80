/*
 * Builds the body that starts customer creation from a phone and an email. It sets the same device
 * information, SMS flag and platform-prefixed application id that LoginRequestMapper sets.
 */
using Norvezo.Rest.GaldaLor.Request;
using Norvezo.Util;
using Xamarin.Forms;

namespace Norvezo.Rest.GaldaLor.Mapper
{
    public static class StartCustomerCreationMapper
    {
        public static StartCustomerCreationRequest ToRepositoryEntity(string phone, string email)
        {
            return new StartCustomerCreationRequest
            {
                PhoneNumber = phone,
                EmailAddress = email,
                Device = DeviceInformationUtil.Get(),
                SendSms = true,
                ApplicationId = Device.RuntimePlatform + "_YOUR_APPLICATION_ID"
            };
        }
    }
}
