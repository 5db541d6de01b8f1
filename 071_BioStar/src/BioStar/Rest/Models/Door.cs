/*
 * Holds a door's id and name, mapped from the JSON keys id and name.
 */
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    public class Door
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
