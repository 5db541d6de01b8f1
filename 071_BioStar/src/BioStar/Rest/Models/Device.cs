/*
 * Holds a device's id and name, read from JSON through Newtonsoft attributes.
 */
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    public class Device
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
