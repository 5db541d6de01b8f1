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
        public bool ChannelIds { get; set; }
        public object ArchiveType { get; set; }
        public object FromTime { get; set; }
        public bool ToTime { get; set; }
    }
}
