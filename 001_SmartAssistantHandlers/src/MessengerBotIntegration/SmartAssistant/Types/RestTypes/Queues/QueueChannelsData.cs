/*
 * Models queue counts per channel: a queue_channels list of channels, each with an id, a name and
 * zones, and each zone with an id, a name and a count. These types carry Serializable but not
 * ApiContract.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes.Queues
{
    [Serializable]

    public class QueueChannelsData { 
        [JsonProperty("queue_channels")]
        public List<QueueChannelData> Channels { get; set; }
    }

    [Serializable]

    public class QueueChannelData { 
        [JsonProperty("id")]
        public Guid Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("zones")]
        public IEnumerable<QueueZoneData> Zones { get; set;  }
    }

    [Serializable]

    public class QueueZoneData { 
        [JsonProperty("id")]
        public Guid Id{ get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Count is an int, so it stays 0 when the key is missing.
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }       
    }
}
