using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageServerHasForbiddenCamerasException : Exception
    {
        public ConfigStorageServerHasForbiddenCamerasException()
        {
        }

        public ConfigStorageServerHasForbiddenCamerasException(string message) : base(message)
        {
        }

        public ConfigStorageServerHasForbiddenCamerasException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageServerHasForbiddenCamerasException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
