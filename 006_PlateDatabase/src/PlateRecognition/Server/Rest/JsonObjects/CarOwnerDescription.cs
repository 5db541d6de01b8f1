/*
 * JSON shape of a car owner's name as three optional parts, first_name, second_name and
 * third_name, nested under the owner field of a detailed plate description.
 */
using System;
using Framework;
using Newtonsoft.Json;

namespace PlateRecognition.Server.Rest.JsonObjects
{
#pragma warning disable 1591 // disable warning about non specified _description fields
    [Serializable]
    [JsonDto]
    internal class CarOwnerDescription
    {
        [JsonProperty("first_name")] public string? OwnerFirstName { get; set; }
        [JsonProperty("second_name")] public string? OwnerSecondName { get; set; }
        [JsonProperty("third_name")] public string? OwnerThirdName { get; set; }
    }
}
