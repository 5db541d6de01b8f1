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
    public class ServerRequestException : Exception
    {
        public ServerRequestException() { }
        public ServerRequestException(string message) : base(message) { }
        public ServerRequestException(string message, Exception inner) : base(message, inner) { }
    }
}
