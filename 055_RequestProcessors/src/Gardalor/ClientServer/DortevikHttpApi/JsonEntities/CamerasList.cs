/*
 * Wraps the channel list in a JSON object whose only key is "cameras"; each entry is a
 * RealTimeChannelWithStatusInfo.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Gardalor.ClientServer.DortevikHttpApi.JsonEntities
{
    internal class CamerasList
    {
        [JsonProperty(PropertyName = "cameras")]
        public IEnumerable<RealTimeChannelWithStatusInfo> Cameras { get; set; }
    }
}
