using System;
using Newtonsoft.Json;

namespace Gardalor.ClientServer
{
    /// <summary>A command the push server sends to a push channel agent.</summary>
    public enum PushCommand
    {
        Error,
        Configuration,
        Connect,
        Redirect,
        Authenticate
    }

    /// <summary>What the agent reports to the push server about its link.</summary>
    public enum ConnectionState
    {
        AwaitingCommand,
        AwaitingStreams
    }

    /// <summary>A push server's request for a stream; it comes as JSON text.</summary>
    [Serializable]
    public class PushRequest
    {
        public Guid Id { get; set; }

        public static explicit operator PushRequest(string json) => JsonConvert.DeserializeObject<PushRequest>(json);
    }
}
