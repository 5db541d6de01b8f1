using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageServerAlreadyExistsException : Exception
    {
        public ConfigStorageServerAlreadyExistsException()
        {
        }

        public ConfigStorageServerAlreadyExistsException(string message) : base(message)
        {
        }

        public ConfigStorageServerAlreadyExistsException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageServerAlreadyExistsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
