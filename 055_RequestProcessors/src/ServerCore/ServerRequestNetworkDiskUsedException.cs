using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    [Serializable]
    public class ServerRequestNetworkDiskUsedException : Exception
    {
        public ServerRequestNetworkDiskUsedException() { }
        public ServerRequestNetworkDiskUsedException(string message) : base(message) { }
        public ServerRequestNetworkDiskUsedException(string message, Exception inner) : base(message, inner) { }
    }
}
