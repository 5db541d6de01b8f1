using System;
using System.Collections.Generic;

namespace Gardalor.Util.TaskUtility
{
    [Serializable]

    public class ConfigStorageInactiveException : Gardalor.ConfigProviding.ConfigStorageException
    {
        public ConfigStorageInactiveException()
        {
        }

        public ConfigStorageInactiveException(string message) : base(message)
        {
        }

        public ConfigStorageInactiveException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageInactiveException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
