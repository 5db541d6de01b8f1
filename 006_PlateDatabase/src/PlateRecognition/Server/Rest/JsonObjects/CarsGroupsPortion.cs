/*
 * Response envelope for one page of groups: offset and portion copy the PagedResult values, so
 * portion is the number of groups returned, while total_count counts all matching groups.
 */
using Framework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PlateRecognition.Server.Rest.JsonObjects
{
    [Serializable]
    [JsonDto]
    internal class CarsGroupsPortion
    {
        [JsonProperty("offset")] public int Offset { get; set; }
        [JsonProperty("portion")] public int Portion { get; set; }
        [JsonProperty("total_count")] public int TotalCount { get; set; }
        [JsonProperty("groups")] public IEnumerable<ShortGroupDescription>? Groups { get; set; }
    }
}
