using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace Gardalor.Config
{
    /// <summary>The servers of the system and the server each channel is bound to.</summary>
    [Serializable]
    public class ServersConfig
    {
        public Dictionary<Guid, ChannelBindings> ChannelBindings { get; set; } = new Dictionary<Guid, ChannelBindings>();
        public List<SecServer> Servers { get; set; } = new List<SecServer>();
    }
}
