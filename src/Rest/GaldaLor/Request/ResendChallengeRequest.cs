/*
 * JSON body carrying the login token whose challenge is resent.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Request
{
    public class ResendChallengeRequest
    {
        [JsonProperty("loginToken")]
        public string LoginToken { get; set; }
    }
}
