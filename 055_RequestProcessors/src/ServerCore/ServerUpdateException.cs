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
    public class ServerUpdateException : Exception
    {
        public ServerUpdateException() { }
        public ServerUpdateException(string message) : base(message) { }
        public ServerUpdateException(string message, Exception inner) : base(message, inner) { }
        protected ServerUpdateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
