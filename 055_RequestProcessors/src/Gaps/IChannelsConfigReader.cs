using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public interface IChannelsConfigReader
    {
        bool SecChannels { get; set; }
        bool ConfigExists { get; set; }
    }
}
