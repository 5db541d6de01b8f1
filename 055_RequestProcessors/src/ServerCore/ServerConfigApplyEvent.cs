using System;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>The server settings were applied, from the given client host.</summary>
    [Serializable]
    public class ServerConfigApplyEvent : RawEvent
    {
        public ServerConfigApplyEvent(string clientHost)
        {
            ClientHost = clientHost;
        }

        public string ClientHost { get; }
    }
}
