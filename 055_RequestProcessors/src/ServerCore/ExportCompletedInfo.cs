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
    /// <summary>A finished export job: its id and the files written.</summary>
    public class ExportCompletedInfo
    {
        public ExportCompletedInfo(Guid jobId, IList<string> files)
        {
            JobId = jobId;
            Files = files;
        }

        public Guid JobId { get; }
        public IList<string> Files { get; }
    }
}
