using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
namespace Logging
{
    /// <summary>Kind of client program on a connection.</summary>
    public enum ClientType
    {
        few = 0,
        Console = 1,
        VideowallConsole = 2,
        ConsoleWeb = 3,
        CoreWeb = 4,
        RemoteViewer = 5,
        SentryEye = 6,
        Mobile = 7,
    }
}
