/*
 * Common JSON shape of every incoming command: a request id that responses echo back, and the
 * command type.
 */
using System;
using System.Text.Json.Serialization;

namespace ArchiveEpisodesAgent.WebSockets
{
    [Serializable]
    public class BaseClientCommand
    {
        [JsonPropertyName("requestId")]
        public Guid RequestId { get; set; }

        [JsonPropertyName("commandType")]
        public CommandType CommandType { get; set; }
    }
}
