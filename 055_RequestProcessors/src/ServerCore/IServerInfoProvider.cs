using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
namespace ServerCore
{
    /// <summary>Describes this server: its basic info, and the extended info for a client name.</summary>
    public interface IServerInfoProvider
    {
        ServerInfo GetServerInfo();
        ServerInfoEx CreateServerInfoEx(string clientIp);
    }
}
