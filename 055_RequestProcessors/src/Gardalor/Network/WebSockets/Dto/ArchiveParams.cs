/*
 * Carries three JSON values, under the keys isForward, speed and startTimeUtc: a direction flag, a
 * float speed and a UTC start time.
 */
using System;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [ClientData]
    [Serializable]
    class ArchiveParams
    {
        [Newtonsoft.Json.JsonProperty("isForward")]
        public bool IsForward { get; set; }

        [Newtonsoft.Json.JsonProperty("speed")]
        public float Speed { get; set; }

        [Newtonsoft.Json.JsonProperty("startTimeUtc")]
        public DateTime StartTimeUtc { get; set; }
    }
}
