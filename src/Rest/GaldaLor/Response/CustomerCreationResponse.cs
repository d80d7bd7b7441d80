/*
 * Result of starting customer creation; LoginRest passes on only CreationToken.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Response
{
    public class CustomerCreationResponse
    {
        [JsonProperty("creationToken")]
        public string CreationToken { get; set; }

        [JsonProperty("pinRequired")]
        public bool PinRequired { get; set; }
    }
}
