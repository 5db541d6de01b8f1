/*
 * Names the subscription to end; the property RequestId maps to the JSON key
 * "requestIdToUnsubscribe".
 */
using System;
using Gardalor.BaseSource;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    internal class UnsubscribeEventsParams
    {
        [JsonProperty(PropertyName = "requestIdToUnsubscribe")]
        public Guid RequestId { get; set; }
    }
}
