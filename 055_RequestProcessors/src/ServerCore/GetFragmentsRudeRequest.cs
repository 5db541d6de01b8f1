using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class GetFragmentsRudeRequest : ServerRequest
    {
        public DateTime QueryTimeUtc { get; set; }
        public System.Guid ChannelId { get; set; }
        public ArchiveTypes ArchiveType { get; set; }
        public MediaTypes MediaType { get; set; }
    }
}
