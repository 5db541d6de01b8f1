/*
 * A client command whose event subscription parameters arrive under the JSON key parameters.
 */
using System;
using Gardalor.ClientServer.WebSockets;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    class SubscribeEventsCommand : BaseClientCommand
    {
        [Newtonsoft.Json.JsonProperty("parameters")]
        public SubscribeEventsParams SubscribeEventsParams { get; set; }
    }
}
