using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
    [Serializable]

    public class ProxyDeviceArchiveFragmentsRequest
    {
        // <gen>
        public AuthInfo AuthInfo { get; set; }
        public Guid ChannelId { get; set; }
        // </gen>
    }
}
