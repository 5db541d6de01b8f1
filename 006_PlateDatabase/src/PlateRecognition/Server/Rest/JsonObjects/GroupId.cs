/*
 * Group reference sent as an object that holds only its Guid under id.
 */
using Framework;
using Newtonsoft.Json;
using System;

namespace PlateRecognition.Server.Rest.JsonObjects
{
    [Serializable]
    [JsonDto]
    internal class GroupId
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }
    }
}
