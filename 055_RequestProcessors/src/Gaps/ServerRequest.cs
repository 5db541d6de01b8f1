using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using Gardalor;

namespace ServerCore
{
    /// <summary>
    /// Base of the requests of the binary client protocol: every request carries its caller's credentials.
    /// </summary>
    [Serializable]
    public class ServerRequest
    {
        public Guid ChannelId { get; set; }
        public AuthInfo AuthInfo { get; set; }
    }
}
