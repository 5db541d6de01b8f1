using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageException : Exception
    {
        public ConfigStorageException()
        {
        }

        public ConfigStorageException(string message) : base(message)
        {
        }

        public ConfigStorageException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
