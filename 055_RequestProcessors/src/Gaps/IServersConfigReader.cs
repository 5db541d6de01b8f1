using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
namespace Gardalor.Config
{
    /// <summary>Gives the servers config (null while none can be read).</summary>
    public interface IServersConfigReader
    {
        ServersConfig GetConfig();
    }
}
