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
    /// <summary>A channel event a client has the server raise on the event's channel.</summary>
    [Serializable]
    public class GenerateEventCommand : ChannelCommand
    {
        public CoreEvent Event { get; set; }

        public GenerateEventCommand() { }

        public GenerateEventCommand(CoreEvent coreEvent)
        {
            Event = coreEvent;
            ChannelIds.Add(coreEvent.ChannelId);
        }
    }
}
