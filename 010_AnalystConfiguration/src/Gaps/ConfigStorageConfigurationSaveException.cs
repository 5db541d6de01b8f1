using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageConfigurationSaveException : Exception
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

    }
}
