/*
 * Extends the short plate description with model, color, owner and group references. Order = 0
 * places model, color and groups after the base fields marked Order = -1, and groups holds only
 * ids.
 */
using System;
using System.Collections.Generic;
using Framework;
using Newtonsoft.Json;

namespace PlateRecognition.Server.Rest.JsonObjects
{
#pragma warning disable 1591 // disable warning about non specified _description fields
    [Serializable]
    [JsonDto]
    internal class DetailedCarPlateDescription : ShortCarPlateDescription
    {
        [JsonProperty("model", Order = 0)] public string? Model { get; set; }
        [JsonProperty("color", Order = 0)] public string? Color { get; set; }
        [JsonProperty("owner")] public CarOwnerDescription? Owner { get; set; }
        [JsonProperty("groups", Order = 0)] public IEnumerable<GroupId>? Groups { get; set; }
    }
}
