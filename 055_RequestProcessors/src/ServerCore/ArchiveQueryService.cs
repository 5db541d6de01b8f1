using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>Gives the request processors the event search of the server's archive.</summary>
    public class ArchiveQueryService
    {
        public ArchiveEventFinder GetArchive() => new ArchiveEventFinder(ServerCoreAccessor.GetArchiveService);

        public ArchiveEventFinder GetServerPurpose() => GetArchive();
    }
}
