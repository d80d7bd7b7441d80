using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Request
{
    /// <summary>
    /// Carries the session token returned at completion.
    /// </summary>
    public class LogoutRequest
    {
        [JsonProperty("sessionToken")]
        public string SessionToken { get; set; }
    }
}
