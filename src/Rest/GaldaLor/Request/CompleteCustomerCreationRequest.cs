/*
 * JSON body that completes customer creation. AccountData comes from CustomerMapper and holds only
 * the customer fields that have values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Norvezo.Rest.GaldaLor.Request
{
    public class CompleteCustomerCreationRequest
    {
        [JsonProperty("creationToken")]
        public string CreationToken { get; set; }

        [JsonProperty("challenge")]
        public string Challenge { get; set; }

        [JsonProperty("accountData")]
        public Dictionary<string, string> AccountData { get; set; }
    }
}
