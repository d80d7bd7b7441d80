/*
 * Device description sent with the start requests for login and customer creation, filled by
 * DeviceInformationUtil.Get in the mappers.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Model
{
    public class DeviceModel
    {
        [JsonProperty("deviceType")]
        public int DeviceType { get; set; }

        [JsonProperty("deviceModel")]
        public string DeviceModelString { get; set; }

        [JsonProperty("osVersion")]
        public string OsVersion { get; set; }
    }
}
