/*
 * Video stream parameters: a free-form stream type string and a StreamFormat enum.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer.WebSockets;
using Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class VideoStreamParams
    {
        [JsonProperty(PropertyName = "streamType")]
        public string StreamType { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum as its member name instead of its number, so
        /// renaming a StreamFormat member changes the value on the wire.
        /// </summary>
        [JsonProperty(PropertyName = "streamFormat")]
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamFormat StreamFormat { get; set; }
    }
}
