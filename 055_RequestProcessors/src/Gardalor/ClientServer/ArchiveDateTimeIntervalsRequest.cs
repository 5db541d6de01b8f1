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
        public ArchiveDateTimeIntervalsRequest()
        {
        }

        /// <summary>As the client asks a server for the archive intervals of channels (053 ArchiveIntervalLoader).</summary>
        public ArchiveDateTimeIntervalsRequest(ServerUrls serverUrls, List<Guid> channelIds, DateTime fromTime, DateTime toTime, ArchiveTypes archiveType, AuthInfo authInfo) : base(serverUrls, authInfo)
        {
            ChannelIds = channelIds;
            FromTime = fromTime;
            ToTime = toTime;
            ArchiveType = archiveType;
        }

        public List<Guid> ChannelIds { get; set; } = new List<Guid>();
        public ArchiveTypes ArchiveType { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
    }
}
