/*
 * Client command that starts a media stream, with its StartMediaStreamParams under the JSON key
 * "parameters".
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer.WebSockets;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class StartMediaStreamCommand : BaseClientCommand
    {
        [JsonProperty(PropertyName = "parameters")]
        public StartMediaStreamParams StartMediaStreamParams { get; set; }
    }
}
