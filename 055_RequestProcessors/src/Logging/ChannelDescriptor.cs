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
    /// <summary>A channel as the request layer names it: its id and name.</summary>
    public class ChannelDescriptor
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
