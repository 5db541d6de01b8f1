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
    public class ServerUpdateStateException : Exception
    {
        public ServerUpdateStateException() { }
        public ServerUpdateStateException(string message) : base(message) { }
        public ServerUpdateStateException(string message, Exception inner) : base(message, inner) { }
        protected ServerUpdateStateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
