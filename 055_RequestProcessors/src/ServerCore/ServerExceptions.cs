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
    /// <summary>The request's credentials are wrong.</summary>
    [Serializable]
    public class IncorrectLoginOrPasswordException : Exception
    {
        public IncorrectLoginOrPasswordException() : base("Incorrect login or password") { }
        public IncorrectLoginOrPasswordException(string message) : base(message) { }
    }

    /// <summary>The signed-in user may not make this request (the message names the request).</summary>
    [Serializable]
    public class ServerAccessDeniedException : Exception
    {
        public ServerAccessDeniedException(string requestName) : base("Access denied: " + requestName) { }
        protected ServerAccessDeniedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>The request could not be carried out; the message says why.</summary>
    [Serializable]
    public class ServerRequestErrorException : Exception
    {
        public ServerRequestErrorException(string message) : base(message) { }
        public ServerRequestErrorException(string message, Exception inner) : base(message, inner) { }
        protected ServerRequestErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>The channel's PTZ manipulator cannot be used now.</summary>
    [Serializable]
    public class ManipulatorUnavailableException : Exception
    {
        public ManipulatorUnavailableException() : base("The manipulator is unavailable") { }
    }
}
