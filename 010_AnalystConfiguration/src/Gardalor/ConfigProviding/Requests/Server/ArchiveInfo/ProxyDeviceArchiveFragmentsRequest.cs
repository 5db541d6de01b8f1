using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class ProxyDeviceArchiveFragmentsRequest : Gardalor.ClientServer.ServerRequest
    {
        public Guid ChannelId { get; set; }
    }
}
