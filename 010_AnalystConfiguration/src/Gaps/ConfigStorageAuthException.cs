using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ConfigStorageAuthException : Exception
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

    }
}
