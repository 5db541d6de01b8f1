using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageConfigurationSaveException : Gardalor.ConfigProviding.ConfigStorageException
    {
        public ConfigStorageConfigurationSaveException()
        {
        }

        public ConfigStorageConfigurationSaveException(string message) : base(message)
        {
        }

        public ConfigStorageConfigurationSaveException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>The exception as it comes back over the request protocol.</summary>
        protected ConfigStorageConfigurationSaveException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

    }
}
