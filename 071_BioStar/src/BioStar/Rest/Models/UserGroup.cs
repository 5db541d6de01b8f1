/*
 * Maps JSON id and name to GroupId and GroupName for a user group.
 */
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    public class UserGroup
    {
        [JsonProperty("id")]
        public string GroupId { get; set; }

        [JsonProperty("name")]
        public string GroupName { get; set; }
    }
}
