/*
 * JSON body that starts customer creation. Unlike LoginRequest, it sends an email and a phone
 * instead of an identifier, and asks for no account data.
 */
using Norvezo.Rest.GaldaLor.Model;
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Request
{
    public class StartCustomerCreationRequest
    {
        [JsonProperty("emailAddress")]
        public string EmailAddress { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("sendSms")]
        public bool SendSms { get; set; }

        [JsonProperty("device")]
        public DeviceModel Device { get; set; }

        [JsonProperty("applicationId")]
        public string ApplicationId { get; set; }
    }
}
