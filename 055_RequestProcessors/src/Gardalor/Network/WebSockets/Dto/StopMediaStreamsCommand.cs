/*
 * Client command that stops media streams; the ids to stop arrive in StopMediaStreamParams under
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
    internal class StopMediaStreamsCommand : BaseClientCommand
    {
        [JsonProperty(PropertyName = "parameters")]
        public StopMediaStreamParams StopMediaStreamParams { get; set; }
    }
}
