/*
 * Client command that ends an event subscription, with its parameters under "parameters"; it
 * carries no [ClientData] attribute.
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer.WebSockets;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    internal class UnsubscribeEventsCommand : BaseClientCommand
    {
        [JsonProperty(PropertyName = "parameters")]
        public UnsubscribeEventsParams UnsubscribeEventsParams { get; set; }
    }
}
