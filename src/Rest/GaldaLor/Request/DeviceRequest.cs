/*
 * Device description with the same JSON keys and types as DeviceModel; deviceType is sent as a
 * number.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Request
{
    public class DeviceRequest
    {
        [JsonProperty("deviceType")]
        public int DeviceType { get; set; }

        [JsonProperty("deviceModel")]
        public string DeviceModel { get; set; }

        [JsonProperty("osVersion")]
        public string OsVersion { get; set; }
    }
}
