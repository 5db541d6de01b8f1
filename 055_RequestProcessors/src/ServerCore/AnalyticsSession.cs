using System.Linq;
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
    /// <summary>The analysts running on one channel of the server.</summary>
    public class AnalyticsSession
    {
        private readonly List<object> _analysts;

        public AnalyticsSession(Guid channelId, IEnumerable<object> analysts, Func<Guid, object, object> command = null)
        {
            ChannelId = channelId;
            _analysts = analysts.ToList();
            Command = command;
        }

        /// <summary>Hands a plug-in command (plug-in id, command) to that analyst on the channel; null when it takes none.</summary>
        public Func<Guid, object, object> Command { get; }

        public static int ShrinkedFramesCount { get; set; }

        public Guid ChannelId { get; }

        /// <summary>The channel's analyst objects.</summary>
        public IEnumerable<object> GetAnalysts() => _analysts;
    }
}
