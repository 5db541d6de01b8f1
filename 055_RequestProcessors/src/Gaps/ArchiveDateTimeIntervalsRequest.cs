using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class ArchiveDateTimeIntervalsRequest : ServerRequest
    {
        public List<Guid> ChannelIds { get; set; } = new List<Guid>();
        public ArchiveTypes ArchiveType { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
    }
}
