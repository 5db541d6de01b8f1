/*
 * Base JSON shape for client commands: a request id and a command type, read from camelCase
 * property names.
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
