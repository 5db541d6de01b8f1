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

    }
}
