/*
 * Request body holding one flag, which Newtonsoft.Json writes under the lowercase key "favorited".
 */
using Newtonsoft.Json;
namespace Norvezo.Rest.TELRIREL.Model.Schedule
{
    public class FavoriteRequest
    {
        [JsonProperty("favorited")]
        public bool Favorited { get; set; }
    }
}
