/*
 * Exception type for ServerCore that adds nothing to GardalorException. Its four constructors pass
 * their arguments straight to the base, and the protected one supports serialization.
 */
using System;
using System.Runtime.Serialization;
using Gardalor;
using PluginContracts;

namespace ServerCore
{
    [Serializable, Gardalor.Common.SerializationMarker]
    public class ServerCoreException : GardalorException
    {
        public ServerCoreException()
        {
        }

        public ServerCoreException(string message) : base(message)
        {
        }

        public ServerCoreException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ServerCoreException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
