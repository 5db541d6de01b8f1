/*
 * Maps JSON replies onto classes: the device group list paired with a response status, and an
 * entity holding an id and a name.
 */
using Newtonsoft.Json;
using Torvinix.Biostar2.Biostar.Rest;

namespace BioStar.Rest.Models
{
    class DeviceGroupResponse
    {
        [JsonProperty("DeviceGroupCollection")]
        public DeviceGroupList DeviceGroupCollection { get; set; }
        [JsonProperty("Response")]
        public RestResponseStatus Response { get; set; }
    }
    class NamedEntity
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
