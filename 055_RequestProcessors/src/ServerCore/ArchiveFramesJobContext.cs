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
    /// <summary>The output of a frames receiver: 026's archive job context (its status messages, capacity).</summary>
    public class ArchiveFramesJobContext : ArchiveFrameReaders.ArchiveJobContext
    {
        public ArchiveFramesJobContext(int capacity)
            : base(capacity)
        {
        }
    }
}
