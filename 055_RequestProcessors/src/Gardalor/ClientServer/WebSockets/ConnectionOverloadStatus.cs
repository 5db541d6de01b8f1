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
using ServerCore;
namespace Gardalor.ClientServer.WebSockets
{
    /// <summary>Load state of a client's WebSocket connection.</summary>
    public enum ConnectionOverloadStatus
    {
        Normal = 0,
        Overload = 1,
        Overloaded = 2,
    }
}
