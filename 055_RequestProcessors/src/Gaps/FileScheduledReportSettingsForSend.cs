using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace RequestProcessors
{
    public class FileScheduledReportSettingsForSend
    {
        public Guid AnalystId { get; set; }
        public string FilePath { get; set; }
    }
}
