using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class ProxyRequest : Gardalor.ClientServer.ServerRequest
    {
        public Guid ChannelId { get; set; }
        public bool IsVideo { get; set; }
        public AnalystConfiguration.ChannelStreamTypes StreamType { get; set; }
    }
}
