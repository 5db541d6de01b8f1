using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ConfigStorageCreationException : Exception
    {
        public ConfigStorageCreationException()
        {
        }

        public ConfigStorageCreationException(string message) : base(message)
        {
        }

        public ConfigStorageCreationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageCreationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
