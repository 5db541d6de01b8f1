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
    /// <summary>A user's session on the server's archive: what it holds of a channel.</summary>
    public class ArchiveUserSession
    {
        public ArchiveUserSession(AuthInfo authInfo)
        {
            AuthInfo = authInfo;
        }

        public AuthInfo AuthInfo { get; }

        /// <summary>The channel's recorded video fragments within the interval (at most max).</summary>
        public List<VideoFragment> GetOriginalFragments(Guid channelId, DateTime from, DateTime to, int max, AuthInfo authInfo) =>
            new List<VideoFragment>(RequestProcessors.ArchiveFragmentReader.FindArchiveFragments(channelId, from, to, max, Gardalor.NewArchive.ArchiveTypes.Video)
                                    ?? new VideoFragment[0]);
    }
}
