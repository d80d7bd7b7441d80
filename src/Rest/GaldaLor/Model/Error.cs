/*
 * One API error; LoginRest compares Code and reports Message.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Model
{
    public class Error
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
