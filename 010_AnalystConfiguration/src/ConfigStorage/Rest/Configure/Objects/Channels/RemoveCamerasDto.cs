/*
 * Request body listing the camera ids to remove.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using ConfigStorage.Rest.Configure.Objects.Channels.Scenarios;
using Newtonsoft.Json;

namespace ConfigStorage.Rest.Configure.Objects.Channels
{
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    public class RemoveCamerasDto
    {
        /// <summary>
        /// Required.Always makes Json.NET reject a body that omits CamerasIds or sets it to null;
        /// an empty list passes.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<Guid> CamerasIds { get; set; }
    }
}
