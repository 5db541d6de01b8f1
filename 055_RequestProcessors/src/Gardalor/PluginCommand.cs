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

namespace Gardalor
{
    [Serializable]
    public class PluginCommand
    {
        public byte[] ObjectBytes { get; set; }
        public Guid ClientId { get; set; }
        public Guid PluginId { get; set; }
        public List<Guid> ChannelIds { get; set; } = new List<Guid>();
    }
}
