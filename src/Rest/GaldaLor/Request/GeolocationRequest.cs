/*
 * Position payload of latitude, longitude and an integer accuracy, serialized under lower-case
 * JSON keys.
 */
using Newtonsoft.Json;

namespace Norvezo.Rest.GaldaLor.Request
{
    public class GeolocationRequest
    {
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("accuracy")]
        public int Accuracy { get; set; }
    }
}
