using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;

namespace Logging
{
    /// <summary>An event raised by a plug-in's analyst on the video analytics server (its type id), as it comes back to the archive server.</summary>
    [Serializable]
    public class ExternalEventInitiator : EventInitiator
    {
        public ExternalEventInitiator(Guid externalPluginId)
            : base(EventInitiatorTypes.ExternalEvent, externalPluginId)
        {
            ExternalPluginId = externalPluginId;
        }

        public Guid ExternalPluginId { get; }

        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter) => new Gardalor.Common.TextCollection(ExternalPluginId.ToString());
    }
}
