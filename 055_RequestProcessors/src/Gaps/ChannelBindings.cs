using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace ServerCore
{
    /// <summary>
    /// Where a channel lives (its server, its analytics server) and which user groups may not see it
    /// live or in the archive.
    /// </summary>
    [Serializable]
    public class ChannelBindings
    {
        public Guid ServerId { get; set; }
        public Guid VideoAnalyticsServerId { get; set; }
        public HashSet<Guid> RealTimeForbiddenGroups { get; set; } = new HashSet<Guid>();
        public HashSet<Guid> ArchiveForbiddenGroups { get; set; } = new HashSet<Guid>();

        public bool IsUseRemoteVideoAnalyticsServer() => VideoAnalyticsServerId != Guid.Empty;
        public bool IsRealTimeForbidden(UserGroup group) => group == null || RealTimeForbiddenGroups.Contains(group.Id);
        public bool IsArchiveForbidden(UserGroup group) => group == null || ArchiveForbiddenGroups.Contains(group.Id);
    }
}
