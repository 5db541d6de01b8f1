/*
 * Describes one real-time channel in the JSON of the HTTP API: an id, a channel number and a
 * status, written under the short names id, channel and status.
 */
using System;
using System.Xml.Serialization;
using Gardalor.Config;
using Gardalor.Monitoring;
using Gardalor.Processing.Common;
using Gardalor.RealTimeFrameProviding;
using Newtonsoft.Json;

namespace Gardalor.ClientServer.DortevikHttpApi
{
    class RealTimeChannelWithStatusInfo
    {
        [JsonProperty(PropertyName = "id")]
        public Guid ChannelId { get; set; }

        [JsonProperty(PropertyName = "channel")]
        public int ChannelNumber { get; set; }

        /// <summary>
        /// The status is written as the enum member's name, not its integer value.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty(PropertyName = "status")]
        public ChannelStatus ChannelStatus { get; set; }
    }
}
