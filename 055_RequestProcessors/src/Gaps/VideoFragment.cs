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
    public class VideoFragment
    {
        public VideoFragmentLink begLink { get; set; }
        public VideoFragmentLink endLink { get; set; }
    }
}

namespace RequestProcessors
{
    /// <summary>One end of a video fragment: the channel and the frame's time.</summary>
    [Serializable]
    public class VideoFragmentLink
    {
        public Guid srcid { get; set; }
        public DateTimeOffset timestmp { get; set; }
    }
}
