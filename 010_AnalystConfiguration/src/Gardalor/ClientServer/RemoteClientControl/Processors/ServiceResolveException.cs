using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class ServiceResolveException : Exception
    {
        public ServiceResolveException()
        {
        }

        public ServiceResolveException(string message) : base(message)
        {
        }

        public ServiceResolveException(string message, Exception innerException) : base(message, innerException)
        {
        }

    }
}
