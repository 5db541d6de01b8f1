/*
 * Paging envelope with the same offset, portion and total_count fields as CarsGroupsPortion,
 * carrying short plate descriptions under the plates key instead of groups.
 */
using Framework;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PlateRecognition.Server.Rest.JsonObjects
{
    [Serializable]
    [JsonDto]
    internal class CarsPlatesPortion
    {
        [JsonProperty("offset")] public int Offset { get; set; }
        [JsonProperty("portion")] public int Portion { get; set; }
        [JsonProperty("total_count")] public int TotalCount { get; set; }
        [JsonProperty("plates")] public IEnumerable<ShortCarPlateDescription>? Plates { get; set; }
    }
}
