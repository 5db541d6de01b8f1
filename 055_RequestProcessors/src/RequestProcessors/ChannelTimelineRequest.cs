/*
 * JSON shapes for a channel's recorded time ranges: one channel ID, keyed "cameraid", and a list
 * of from/to pairs in Unix seconds.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RequestProcessors
{
    internal class ChannelRangesDto
    {
        [JsonProperty(PropertyName = "cameraid")]
        public Guid ChannelId { get; set; }

        /// <summary>
        /// The list is created empty here and has no setter, so serializing a DTO with no ranges
        /// added writes an empty array rather than null.
        /// </summary>
        [JsonProperty(PropertyName = "ranges")]
        public List<TimeRangeDto> Ranges { get; } = new List<TimeRangeDto>();
    }

    internal class TimeRangeDto
    {
        [JsonProperty(PropertyName = "from")]
        public long StartRangeUnixTimeSeconds { get; set; }
        [JsonProperty(PropertyName = "to")]
        public long EndRangeUnixTimeSeconds { get; set; }
    }
}
