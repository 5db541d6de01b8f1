/*
 * Success parameters that also carry an event's name and its data object, written as eventName and
 * event alongside whatever SuccessParams adds.
 */
using Gardalor.ClientServer.WebSockets;
using Gardalor.Events.Dto;

namespace Gardalor.Network.WebSockets.Dto
{
    [System.Serializable]
    public class EventResponseParams : SuccessParams
    {
        [Newtonsoft.Json.JsonProperty("eventName")]
        public string EventName { get; set; }

        [Newtonsoft.Json.JsonProperty("event")]
        public EventDtoBase Event { get; set; }
    }
}
