/*
 * Session result of completing a login or customer creation; callers receive only SessionToken.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Response
{
    public class CompleteLoginResponse
    {
        [JsonProperty("sessionToken")]
        public string SessionToken { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }
    }
}
