/*
 * Holds the nested user object; PhotoExists stays null when photo_exists is missing or null.
 */
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    public class User
    {
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("photo_exists")]
        public bool? PhotoExists { get; set; }
    }
}
