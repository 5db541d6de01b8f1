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

namespace ServerCore
{
    public class ArchiveSearchNotification : IFrameSearchResult
    {
        /// <summary>The frame the search found (null with a notice of the search's end).</summary>
        public FrameRef FoundFrame { get; set; }
        public FrameRef Frame => FoundFrame;

        public bool IsSearchFinished { get; set; }
        public DateTime? EndOfStreamDateTimeUTC { get; set; }
        public DateTime? CompletedAt { get; set; }
    }
}
