/*
 * JSON body that completes a login: the token from the start step, the challenge, and account data
 * from CustomerMapper.
 */
using Norvezo.Rest.GaldaLor.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Norvezo.Rest.GaldaLor.Request
{
    public class CompleteLoginRequest
    {
        [JsonProperty("loginToken")]
        public string LoginToken { get; set; }

        [JsonProperty("challenge")]
        public string Challenge { get; set; }

        [JsonProperty("accountData")]
        public Dictionary<string, string> AccountData { get; set; }
    }
}
