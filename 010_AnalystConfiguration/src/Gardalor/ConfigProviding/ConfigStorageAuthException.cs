using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageAuthException : Gardalor.ConfigProviding.ConfigStorageException
    {
        public ConfigStorageAuthException()
        {
        }

        public ConfigStorageAuthException(string message) : base(message)
        {
        }

        public ConfigStorageAuthException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageAuthException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
