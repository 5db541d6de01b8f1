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
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class GenerateSystemEventsRequest : ServerRequest
    {
        public GenerateSystemEventsRequest()
        {
        }

        /// <summary>As the client sends its system events to a server (053 SystemEventSender).</summary>
        public GenerateSystemEventsRequest(ServerUrls serverUrls, AuthInfo authInfo, Gardalor.RealTimeFrameProviding.CoreEvent[] coreEvents) : base(serverUrls, authInfo)
        {
            CoreEvents = new List<Gardalor.RealTimeFrameProviding.CoreEvent>(coreEvents);
        }

        /// <summary>The client session that raised the events.</summary>
        public Guid UserSessionId { get; set; }

        public List<Gardalor.RealTimeFrameProviding.CoreEvent> CoreEvents { get; set; } = new List<Gardalor.RealTimeFrameProviding.CoreEvent>();
    }
}
