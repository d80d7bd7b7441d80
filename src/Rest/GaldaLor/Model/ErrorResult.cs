/*
 * Shape of an error response body, read by LoginRest.TryCatchAsync.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Model
{
    public class ErrorResult
    {
        [JsonProperty("error")]
        public Error Error { get; set; }
    }
}
