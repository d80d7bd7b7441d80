/*
 * Result of starting a login. With no JsonProperty attributes, the serializer's own naming rules
 * match JSON keys to these properties.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Norvezo.Rest.GaldaLor.Response
{
    public class LoginResponse
    {
        public string LoginToken { get; set; }
        public string MaskedPhone { get; set; }
        public string MaskedEmailAddress { get; set; }
        public IList<string> LackingAccountData { get; set; }
    }
}
