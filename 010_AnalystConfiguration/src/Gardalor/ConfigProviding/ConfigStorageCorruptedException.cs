using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageCorruptedException : Gardalor.ConfigProviding.ConfigStorageException
    {
        public ConfigStorageCorruptedException()
        {
        }

        public ConfigStorageCorruptedException(string message) : base(message)
        {
        }

        public ConfigStorageCorruptedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageCorruptedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
