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
    /// <summary>The analysts' sessions of the server's channels, as the part that runs the analysts gives them (none without it).</summary>
    public class AnalyticsSessionProvider
    {
        private readonly Func<IEnumerable<AnalyticsSession>> _sessions;

        public AnalyticsSessionProvider()
            : this(() => new AnalyticsSession[0])
        {
        }

        public AnalyticsSessionProvider(Func<IEnumerable<AnalyticsSession>> sessions)
        {
            _sessions = sessions;
        }

        public IEnumerable<AnalyticsSession> GetSessions() => _sessions();
    }
}
