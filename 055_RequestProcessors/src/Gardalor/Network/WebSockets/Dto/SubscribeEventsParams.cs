/*
 * Event subscription parameters naming a camera and an EventFormat. Unlike most types here, it
 * carries only [Serializable], not [ClientData].
 */
using System;
using Gardalor.BaseSource;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    internal class SubscribeEventsParams
    {
        [JsonProperty(PropertyName = "cameraId")]
        public Guid CameraId { get; set; }
        [JsonProperty(PropertyName = "eventFormat")]
        public EventFormat EventFormat { get; set; }
    }
}
